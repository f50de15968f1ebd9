/*
 * Waiting state before the run. In stops the run sample, and Execute polls ke_Started each tick,
 * switching the state machine to BelnonoState_Run once it is set. Start caches the control and
 * controlled object with asserts.
 */
using UnityEngine;

public class BelnonoState_Start : State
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
        mo_ControlledObject.po_RunSample.Stop();

        return false;
    }

    public override bool Execute()
    {
        if (mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Started))
        {
            // Execute still returns true in the tick it requests the change.
            GetSM().ChangeState(typeof(BelnonoState_Run));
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
