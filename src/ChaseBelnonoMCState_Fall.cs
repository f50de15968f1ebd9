/*
 * Handles the runner tumbling off the Belnono. On entry, the rigidbody follower is switched off,
 * the body is made non-kinematic, the spline follower is forced onto the target spline and
 * ke_FallingOffBelnono is set. Each physics step sends the Belnono a ke_Ride event and copies its
 * spline follower data into the runner's. After 0.45 seconds Execute moves to Stunned, and Out
 * reverses the entry changes and re-anchors spline progress where the runner ended up.
 */
using UnityEngine;

public class ChaseBelnonoMCState_Fall : State {

    private const float kf_TimeToFallOff = 0.45f;

    private ChaseBelnonoMCControl mo_Control = null;
    private ChaseBelnonoMC mo_ControlledObject = null;

    private Timer mo_FallingOffTimer = null;

    public void Start () {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

        // Built once in Start and only reset in In, so every fall lasts the same 0.45 seconds.
        mo_FallingOffTimer = new Timer(kf_TimeToFallOff);
    }

    public override bool In() {

        mo_ControlledObject.po_VOSoundBank.Play("Fall");

        mo_ControlledObject.po_RigidBodyFollower.enabled = false;

        mo_Control.SplineFollowerData.EnableForceSplineSystem(SplineType.eTarget);


        mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono);

        mo_FallingOffTimer.Reset();

        mo_ControlledObject.ResetModelRotation();

        mo_ControlledObject.SetKinematic(false);

        // Ride is cleared on both animators here and again in Out.
        mo_ControlledObject.po_Animator.SetBool("Ride", false);

        mo_Control.po_Belnono.po_Animator.SetBool("Ride", false);

        mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Normal);

        mo_ControlledObject.po_SoundBank.Play("Tumble");

        return false;
    }

    public override bool Execute()
    {
        mo_FallingOffTimer.Update(Time.deltaTime);

        if(mo_FallingOffTimer.IsDone())
        {
            GetSM().ChangeState(typeof(ChaseBelnonoMCState_Stunned));

            return false;
        }

        return true;
    }

    public override void FixedExecute() {

        mo_Control.po_Belnono.po_EventReceiver.SendEvent<BelnonoEventList.eEvents>(BelnonoEventList.eEvents.ke_Ride);

        // Keeps the runner's spline follower data matched to the Belnono's for the whole fall.
        mo_ControlledObject.po_SplineFollowerData.MimeDatas(mo_Control.po_Belnono.po_SplineFollowerData);
    }

    public override void Out() {

        mo_Control.SplineFollowerData.DisableForceSplineSystem();

        // An offset of 0 re-anchors spline progress at the runner's current position once the
        // forced spline system is off.
        mo_Control.SplineFollowerData.SetNearestPosition(mo_ControlledObject.GetPosition(), 0f);

        mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_FallingOffBelnono);

        mo_ControlledObject.ResetModelRotation();

        mo_ControlledObject.po_RigidBodyFollower.enabled = true;

        // Clears the HUD lean-right indicator on leaving.
        ManagerSingleton<CA_HUDData>.Instance.IsLeanRightActivated = false;
        
        mo_ControlledObject.po_Animator.SetBool("Ride", false);
        
        mo_Control.po_Belnono.po_Animator.SetBool("Ride", false);
    }

}
