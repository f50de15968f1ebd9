using UnityEngine;

/// <summary>
/// Lying on the track after falling off Belnono: the character has lost control, stands still on
/// the spline for kf_StateTime, then runs again.
/// </summary>
public class ChaseBelnonoMCState_Stunned : State
{
    private const float kf_StateTime = 1.5f;

    private ChaseBelnonoMCControl mo_Control = null;
    private ChaseBelnonoMC mo_ControlledObject = null;

    private Timer mo_StateTimer = null;

    public void Start()
    {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

        mo_StateTimer = new Timer(kf_StateTime);
    }

    public override bool In()
    {
        mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Stunned);

        mo_StateTimer.Reset();

        mo_ControlledObject.RunSpeed = 0f;

        mo_ControlledObject.SplineFollowerPhysic.Init();

        return false;
    }

    public override bool Execute()
    {
        mo_ControlledObject.po_Animator.SetFloat("Moving Speed", 0f);

        mo_StateTimer.Update(Time.deltaTime);

        mo_ControlledObject.SplineFollowerPhysic.Update(ChaseBelnonoMC_Data.Instance.FollowNodeDistance);

        if (mo_StateTimer.IsDone())
        {
            GetSM().ChangeState(typeof(ChaseBelnonoMCState_Run));

            return false;
        }

        return true;
    }

    public override void FixedExecute()
    {
        // Held at zero speed, so the follower keeps the body on the spline without moving it on.
        mo_ControlledObject.RunSpeed = 0f;

        mo_ControlledObject.SplineFollowerPhysic.FixedExecute(ChaseBelnonoMC_Data.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody);
    }

    public override void Out()
    {
        mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Stunned);
    }
}
