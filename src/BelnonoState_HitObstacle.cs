/*
 * Plays a stumble. In makes Belnono kinematic and cuts RunSpeed, FixedExecute places it along the
 * spline with SetPosition_XZ, and Execute counts frame time before changing to Run. Out makes the
 * body non-kinematic again.
 */
using UnityEngine;

/// <summary>
/// Stumble: speed is cut once on entry, Belnono follows the spline for 1.25 s, then runs again.
/// </summary>
public class BelnonoState_HitObstacle : State
{
	const float kf_SpeedLoss = 10.0f;

	BelnonoControl mo_Control;
	Belnono mo_ControlledObject;

	private Timer mo_StateTimer;
	private float mf_StateTime = 1.25f;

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
		mo_StateTimer.Reset();
		mo_ControlledObject.SetKinematic(true);

		// Moves by at most 10 toward MinRunSpeedPercent × TopSpeed. With 0.4 and a TopSpeed of 20
		// the floor is 8, so 15 drops to 8 and 20 drops to 10.
		mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, AssetBundleJSONDataLoader<Belnono_Data>.Instance.MinRunSpeedPercent * mo_ControlledObject.TopSpeed, kf_SpeedLoss);

		return false;
	}

	override public bool Execute()
	{
		// Unlike the dodge, this timer counts frame time in Execute.
		mo_StateTimer.Update(Time.deltaTime);
		if(mo_StateTimer.IsDone())
		{
			GetSM().ChangeState(typeof(BelnonoState_Run));
			return false;
		}
		return true;
	}

	override public void FixedExecute()
	{
		// Travel per fixed step is RunSpeed × fixed delta: 8 × 0.02 = 0.16.
		Vector3 ld3_NextPosition = mo_Control.po_SplineFollowerData.GetNextPosition(mo_ControlledObject.RunSpeed * Time.fixedDeltaTime);
		mo_ControlledObject.SetPosition_XZ(ld3_NextPosition);
	}

	override public void Out()
	{
		mo_ControlledObject.SetKinematic(false);
	}
}
