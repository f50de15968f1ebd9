/*
 * Death state: slows the character's RunSpeed toward 0 at 5 units per second and calls
 * EndGame(false) once its 0.75-second timer is done. Start must run before In, since In resets the
 * timer that Start creates.
 */
using UnityEngine;

public class ToxicityChallengeMCState_Death : State
{
	private const float kf_Deceleration = 5f;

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
		return false;
	}

	public override bool Execute()
	{
		// No transitions are checked here, unlike Hurt and Idle.
		mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, 0f, kf_Deceleration * Time.deltaTime);
		mo_StateTimer.Update(Time.deltaTime);
		if (mo_StateTimer.IsDone())
		{
			ManagerSingleton<GameManager>.Instance.EndGame(false);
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
