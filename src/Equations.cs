/// <summary>
/// Robert Penner's easing equations: t is the time, b the start value, c the change and d the
/// duration. At t = 0 they give b and at t = d they give b + c; t is not clamped.
/// </summary>
public static class Equations
{
	public static float EaseNone(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}

	/// <summary>
	/// Decelerating: fast at the start, flat at t = d (and back toward b beyond it).
	/// </summary>
	public static float EaseOutQuad(float t, float b, float c, float d)
	{
		t /= d;
		return -c * t * (t - 2f) + b;
	}

	/// <summary>
	/// Accelerates over the first half and decelerates over the second.
	/// </summary>
	public static float EaseInOutQuad(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f)
		{
			return c / 2f * t * t + b;
		}
		t -= 1f;
		return -c / 2f * (t * (t - 2f) - 1f) + b;
	}
}
