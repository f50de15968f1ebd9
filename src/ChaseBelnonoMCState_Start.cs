/*
 * Holds the player idle until the controller's started flag is set, then changes to the run state;
 * it does no physics work. The intro voice line is played in Out, so it sounds when the state is
 * left rather than when it is entered.
 */
using UnityEngine;

public class ChaseBelnonoMCState_Start : State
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
        return false;
    }

    public override bool Execute()
    {
		// The flag is checked every frame, and Execute returns true even on the frame the change
		// is requested.
		if (mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Started))
		{
			GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));
		}
		return true;
    }

    public override void FixedExecute()
    {
	}

    public override void Out()
    {
		mo_ControlledObject.po_VOSoundBank.Play("Intro");
    }
}
