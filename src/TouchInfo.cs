using UnityEngine;

/// <summary>
/// One finger (or the mouse in the editor) from the frame it goes down to the frame it is released.
/// The InputController updates it once a frame; the queries describe that frame. Positions are in
/// screen pixels.
/// </summary>
public abstract class TouchInfo
{
	/// <summary>
	/// A swipe is a stroke of at least kf_SwipeMinDistance screen widths whose every frame moves at
	/// kf_SwipeMinSpeed screen widths per second or more; a slower frame starts a new stroke. Only
	/// the first swipe of a touch is reported.
	/// </summary>
	public const float kf_SwipeMinDistance = 0.08f;
	public const float kf_SwipeMinSpeed = 1.0f;

	private bool mb_Started;
	private bool mb_Pressed;
	private bool mb_Released;
	private bool mb_Swiped;
	private bool mb_WasSwiped;
	private Vector2 mv2_Position;
	private Vector2 mv2_DeltaPos;
	private Vector2 mv2_StrokeStart;
	private Vector2 mv2_SwipeDirection;
	private float mf_Time;

	protected abstract bool Released();

	protected abstract bool Disappeared();

	protected abstract Vector2 Position();

	public abstract int GetId();

	/// <summary>
	/// Reads this frame's state. Returns false once the touch is over: it was released on the
	/// previous frame, or its finger is gone.
	/// </summary>
	internal bool UpdateTouch()
	{
		if (mb_Released || Disappeared())
		{
			return false;
		}
		Vector2 lv2_Position = Position();
		// Real time, so swipes are still read while the game is paused.
		float lf_Time = Time.realtimeSinceStartup;
		mb_Pressed = !mb_Started;
		mv2_DeltaPos = mb_Started ? lv2_Position - mv2_Position : Vector2.zero;
		mb_WasSwiped |= mb_Swiped;
		mb_Swiped = false;
		float lf_Elapsed = lf_Time - mf_Time;
		bool lb_Fast = lf_Elapsed > 0f && mv2_DeltaPos.magnitude >= kf_SwipeMinSpeed * Screen.width * lf_Elapsed;
		if (!lb_Fast)
		{
			mv2_StrokeStart = lv2_Position;
		}
		else if (!mb_WasSwiped && (lv2_Position - mv2_StrokeStart).magnitude >= kf_SwipeMinDistance * Screen.width)
		{
			mb_Swiped = true;
			mv2_SwipeDirection = (lv2_Position - mv2_StrokeStart).normalized;
		}
		mv2_Position = lv2_Position;
		mf_Time = lf_Time;
		mb_Started = true;
		mb_Released = Released();
		return true;
	}

	public Vector2 GetPosition()
	{
		return mv2_Position;
	}

	/// <summary>
	/// Movement since the previous frame, in pixels.
	/// </summary>
	public Vector2 GetDeltaPos()
	{
		return mv2_DeltaPos;
	}

	/// <summary>
	/// Unit direction of the swipe (x right, y up), or zero before any swipe.
	/// </summary>
	public Vector2 GetSwipeDirection()
	{
		return mv2_SwipeDirection;
	}

	/// <summary>
	/// True on the frame the touch went down.
	/// </summary>
	public bool IsPressed()
	{
		return mb_Pressed;
	}

	/// <summary>
	/// True on the frame the touch was released.
	/// </summary>
	public bool IsReleased()
	{
		return mb_Released;
	}

	/// <summary>
	/// True on the frame the swipe was recognised.
	/// </summary>
	public bool IsSwiped()
	{
		return mb_Swiped;
	}

	/// <summary>
	/// True on the frames after the one where the swipe was recognised.
	/// </summary>
	public bool WasSwiped()
	{
		return mb_WasSwiped;
	}

	/// <summary>
	/// A tap is a release of a touch that never swiped.
	/// </summary>
	public bool IsTapped()
	{
		return mb_Released && !mb_Swiped && !mb_WasSwiped;
	}
}
