/*
 * Drives the dodge by hand. In re-seats the spline follower, makes the body kinematic and raises
 * the speed. FixedExecute advances the timer, sets the height from an ease curve and steps toward
 * a point further along the spline. Execute leaves once the timer is done, and Out restores
 * physics, the run sound and the Jump flag.
 */
using UnityEngine;

/// <summary>
/// Jump over an obstacle. Belnono is moved by hand along a fixed 0.75 s arc, then hands over to
/// Idle.
/// </summary>
public class BelnonoState_DodgeObstacle : State
{
	public const float kf_MinDodgeSpeed = 15.0f;

	BelnonoControl mo_Control;
	Belnono mo_ControlledObject;

	private Timer mo_StateTimer;
	/// <summary>
	/// Read only when Start builds the timer, so later changes have no effect.
	/// </summary>
	private float mf_StateTime = 0.75f;

	private Vector3 mv3_TempStartPosition;

	private float mf_TempJumpHeight = 3.0f;

	private Vector3 mv3_PreviousPosition;
	private Vector3 mv3_NextPosition;

	//========================================================================================

	public void Start()
	{
		mo_Control = GetComponent<BelnonoControl>();
		DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

		mo_StateTimer = new Timer(mf_StateTime);
	}

	//========================================================================================

	override public bool In()
	{
		mo_ControlledObject.po_Animator.SetBool("Jump", true);
		mo_ControlledObject.po_BelnonoSoundBank.Play("Squeel");
		mo_ControlledObject.po_RunSample.Stop();
		mo_StateTimer.Reset();
		mo_ControlledObject.SetKinematic(true);
		// Re-seats the spline follower at Belnono's current position before FixedExecute reads
		// points from it.
		mo_Control.po_SplineFollowerData.SetNearestPosition(mo_ControlledObject.GetPosition(), 0.0f);
		mv3_TempStartPosition = mo_ControlledObject.GetPosition();
		// A dodge never slows Belnono: 7.5 becomes 15, and 20 stays 20.
		mo_ControlledObject.RunSpeed = Mathf.Max(mo_ControlledObject.RunSpeed, kf_MinDodgeSpeed);
		return false;
	}

	override public bool Execute()
	{
		// The timer only advances in FixedExecute, so the dodge lasts 0.75 s of fixed steps.
		if(mo_StateTimer.IsDone())
		{
			GetSM().ChangeState(typeof(BelnonoState_Idle));
			Vector3 lv3_Position = mo_ControlledObject.GetPosition();
			// Puts Belnono back at the start height so the jump ends level.
			lv3_Position.y = mv3_TempStartPosition.y;
			mo_ControlledObject.SetPosition(lv3_Position);
			return false;
		}
		return true;
	}

	override public void FixedExecute()
	{
		mo_StateTimer.Update(Time.fixedDeltaTime);

		// Stays at the start height once the timer is done.
		float lf_yAxisOffset = mv3_TempStartPosition.y;
		if(!mo_StateTimer.IsDone())
		{
			// Percent left falls from 1 to 0. In the first half the eased input goes from 0 to
			// 0.5, and in the second half back from 0.5 to 0, so the arc is symmetric. At 25%
			// elapsed (0.75 left) and at 75% elapsed (0.25 left) the input is 0.25 both times.
			if(mo_StateTimer.GetPercentTimeLeft() > 0.5f)
			{
				lf_yAxisOffset = Equations.EaseOutQuad(1.0f - mo_StateTimer.GetPercentTimeLeft(), mv3_TempStartPosition.y, mf_TempJumpHeight, 0.5f);
			}
			else
			{
				lf_yAxisOffset = Equations.EaseOutQuad(mo_StateTimer.GetPercentTimeLeft(), mv3_TempStartPosition.y, mf_TempJumpHeight, 0.5f);
			}
		}

		// get position on world
		Vector3 lv3_NextSplinePosition = mo_Control.po_SplineFollowerData.GetNextPosition(mo_ControlledObject.RunSpeed * Time.fixedDeltaTime * 2.0f);
		// The target is sampled two steps of travel ahead, but Belnono moves one step toward it in
		// the XZ plane. At RunSpeed 15 and 0.02 s steps, that is 0.6 ahead and 0.3 moved.
		Vector3 lv3_DirectionToNextPosition = lv3_NextSplinePosition - mo_ControlledObject.GetPosition();
		lv3_DirectionToNextPosition.y = 0;
		Vector3 ld3_Distance = lv3_DirectionToNextPosition.normalized * mo_ControlledObject.RunSpeed * Time.fixedDeltaTime;

		// apply position
		Vector3 ld3_SplinePosition = mo_ControlledObject.GetPosition() + ld3_Distance;
		// Height comes from the arc, not from the spline point.
		ld3_SplinePosition.y = lf_yAxisOffset;
		mo_ControlledObject.SetPosition(ld3_SplinePosition);
	}

	override public void Out()
	{
		// Undoes the kinematic mode and the run-sound stop set by In.
		mo_ControlledObject.SetKinematic(false);
		mo_ControlledObject.po_RunSample.Play();
		mo_ControlledObject.po_Animator.SetBool("Jump", false);
	}
}
