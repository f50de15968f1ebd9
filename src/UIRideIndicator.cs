using UnityEngine;

/// <summary>
/// HUD gauge of the ride lean: the needle points straight up at 0.5 and tilts toward the side the
/// rider leans, up to MaxAngle at 0 (left) and 1 (right).
/// </summary>
public class UIRideIndicator : MonoBehaviour
{
	public Transform Needle;
	public float MaxAngle = 60f;

	public void UpdateValue(float value)
	{
		// A positive z angle turns counter-clockwise, i.e. to the left on screen.
		Needle.localRotation = Quaternion.Euler(0f, 0f, (0.5f - value) * 2f * MaxAngle);
	}
}
