/*
 * Idle state: it does no work of its own and waits for any transition under the ke_All mask; Hurt
 * returns here when its timer runs out.
 */
using UnityEngine;

public class ToxicityChallengeMCState_Idle : State
{
	private ToxicityChallengeMCControl mo_Control;

	private ToxicityChallengeMC mo_ControlledObject;

	public void Start()
	{
		mo_Control = GetComponent<ToxicityChallengeMCControl>();
		DebugTools.Assert(mo_Control != null, $"{DebugTools.GetHierarchy(base.gameObject)} has no mo_Control for state {GetStateName()}\n");
		mo_ControlledObject = mo_Control.ControlledObject;
		DebugTools.Assert(mo_ControlledObject != null, $"{DebugTools.GetHierarchy(base.gameObject)} has no mo_ControlledObject for state {GetStateName()}\n");
	}

	public override bool In()
	{
		return false;
	}

	/// <summary>
	/// Returns false on a frame where a transition fired and true otherwise, the same convention
	/// Hurt uses.
	/// </summary>
	public override bool Execute()
	{
		// Uses the ke_All mask, against Hurt's Death and Jump only, so far more transitions can
		// leave Idle.
		if (GetSM().ExecuteTransitions((uint)ToxicityChallengeMCControl.eTransitions.ke_All))
		{
			return false;
		}
		return true;
	}

	public override void FixedExecute()
	{
	}

	public override void Out()
	{
	}
}
