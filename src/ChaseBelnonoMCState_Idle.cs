/*
 * Idle state for the runner that does nothing on entry, in physics steps or on exit; each frame it
 * only asks the state machine to run the ke_Run transition.
 */
using UnityEngine;

public class ChaseBelnonoMCState_Idle : State {

    private ChaseBelnonoMCControl mo_Control = null;
    private ChaseBelnonoMC mo_ControlledObject = null;

    public void Start () {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");
    }

	// Use this for initialization
	public override bool In ()
    {
		return false;
	}

    // Update is called once per frame
    public override bool Execute()
    {
        // Like the other states, Execute returns false right after a transition fires and true
        // otherwise.
        if(GetSM().ExecuteTransitions((uint)ChaseBelnonoMCControl.eTransitions.ke_Run))
        {
            return false;
        }
        
        return true;
    }

    public override void FixedExecute()
    {
    }

    // Use for any cleanup
    public override void Out()
    {
    }
}
