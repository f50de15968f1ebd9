using UnityEngine;

/// <summary>
/// Sidestep state: the character keeps running while the control plays its strafe offset
/// (ChaseBelnonoMCControl.FixedUpdateRun), and it returns to Run once StrafeTime has passed.
/// </summary>
public class ChaseBelnonoMCState_Strafe : State
{
    private ChaseBelnonoMCControl	mo_Control;
	private ChaseBelnonoMC		    mo_ControlledObject;
	private Timer					mo_StateTimer;

    public void Start()
    {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

		mo_StateTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeTime);
    }

    public override bool In()
    {
		mo_StateTimer.Reset();
		mo_ControlledObject.SplineFollowerPhysic.Init();
		return false;
    }

    public override bool Execute()
    {
		// Run's mask without the strafe bit, so a sidestep cannot restart itself.
		if (GetSM().ExecuteTransitions(0xFEF7u))
			return false;
		mo_StateTimer.Update(Time.deltaTime);
		if (mo_StateTimer.IsDone())
		{
			GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));
			return false;
		}
		mo_Control.UpdateRun();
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
