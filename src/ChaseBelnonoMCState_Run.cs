/*
 * Runs the normal running state. In re-applies the current position, reinitializes the
 * spline-following physics and starts the run sound. Execute first tries the transitions in its
 * mask and runs the controller's per-frame run update only when none fires. FixedExecute runs the
 * physics-step update, and Out stops the run sound.
 */
using UnityEngine;

public class ChaseBelnonoMCState_Run : State
{
    private ChaseBelnonoMCControl	mo_Control;
	private ChaseBelnonoMC		    mo_ControlledObject;
    
    public void Start()
    {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
    }

    public override bool In()
    {
        mo_ControlledObject.SetPosition(mo_ControlledObject.GetPosition());
        
		mo_ControlledObject.SplineFollowerPhysic.Init();
        
		mo_ControlledObject.po_RunSample.Play();
        
		return false;
    }
	
    public override bool Execute()
    {
		if (GetSM().ExecuteTransitions(0xFEFFu))
            return false;
		mo_Control.UpdateRun();
        
        return true;
    }

    public override void FixedExecute()
    {
        mo_Control.FixedUpdateRun();
    }

    public override void Out()
    {
		mo_ControlledObject.po_RunSample.Stop();
    }
}
