/*
 * Hurt state: on entry it resets its 0.75-second timer, restarts spline follower physics and moves
 * RunSpeed toward 13. It adds an urchin only if the hit was an urchin. Each frame it may leave for
 * Death or Jump, and it returns to Idle once the timer is done. Until then it keeps lane changes,
 * urchin removal and spline following running.
 */
using UnityEngine;

public class ToxicityChallengeMCState_Hurt : State
{
	private ToxicityChallengeMCControl mo_Control;

	private ToxicityChallengeMC mo_ControlledObject;

	private Timer mo_StateTimer;

	private float mf_StateTime = 0.75f;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, $"{DebugTools.GetHierarchy(base.gameObject)} has no mo_Control for state {GetStateName()}\n");
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, $"{DebugTools.GetHierarchy(base.gameObject)} has no mo_ControlledObject for state {GetStateName()}\n");
		mo_StateTimer = new Timer(mf_StateTime);
	}

	public override bool In()
	{
		mo_StateTimer.Reset();
		mo_ControlledObject.SplineFollowerPhysic.Init();
		// Passes 13 as the target and 7 as the step in one call on entry, not once per frame.
		mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, 13f, 7f);
		if (mo_ControlledObject.po_EventReceiver.CheckEvent(ToxicityChallengeMCEventList.eEvents.ke_HitUrchin))
		{
			mo_Control.AddUrchin();
		}
		return false;
	}

	public override bool Execute()
	{
		// The Death and Jump transitions are checked first. If one fires, the rest is skipped for
		// the state being left.
		if (GetSM().ExecuteTransitions((uint)(ToxicityChallengeMCControl.eTransitions.ke_Death | ToxicityChallengeMCControl.eTransitions.ke_Jump)))
		{
			return false;
		}
		mo_StateTimer.Update(Time.deltaTime);
		if (mo_StateTimer.IsDone())
		{
			// Execution goes on after ChangeState, so this frame still runs the lane change,
			// urchin removal and the spline update.
			GetSM().ChangeState(typeof(ToxicityChallengeMCState_Idle));
		}
		mo_Control.UpdateLaneChange();
		mo_Control.UpdateRemoveUrchin();
		mo_ControlledObject.SplineFollowerPhysic.Update(ToxicityChallengeMC.kf_FollowNodeDistance);
		return true;
	}

	public override void FixedExecute()
	{
		mo_Control.FixedUpdateRun();
	}

	public override void Out()
	{
	}
}
