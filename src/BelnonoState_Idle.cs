/*
 * A state that does nothing on its own. Start caches the control component and its controlled
 * object, asserting that both exist. Each Execute only tries every transition in ke_All.
 */
using UnityEngine;

public class BelnonoState_Idle : State
{
    private BelnonoControl mo_Control;
    private Belnono mo_ControlledObject;

    public void Start()
    {
        mo_Control = GetComponent<BelnonoControl>();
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
        // Returns false in the tick a transition fires and true otherwise.
        if (GetSM().ExecuteTransitions(
          (int)BelnonoControl.eTransitions.ke_All))
            return false;

        return true;
    }

    public override void FixedExecute()
    {
    }

    public override void Out()
    {
    }
}
