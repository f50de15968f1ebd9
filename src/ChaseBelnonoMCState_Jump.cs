/*
 * Jump state for the runner. In applies one impulse made of a forward force and an upward force
 * and starts the Jump animation. Each frame Execute first tries the pounce and slide transitions.
 * It returns to Run once at least 0.25 seconds have passed and the runner is grounded; until then
 * it runs the control's normal run update and fixed run update.
 */
using UnityEngine;

public class ChaseBelnonoMCState_Jump : State {

    private ChaseBelnonoMCControl mo_Control = null;
    private ChaseBelnonoMC mo_ControlledObject = null;

    private Timer mo_StateTimer = null;

    private Vector3 mv3_TempStartPosition;

    /// <summary>
    /// Minimum airtime; the grounded check cannot end the jump before this, even on the first
    /// frames after takeoff while still touching the ground.
    /// </summary>
    private float mf_StateTime = 0.25f;

    public void Start () {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

        mo_StateTimer = new Timer(mf_StateTime);
    }

	// Use this for initialization
	public override bool In () {
        mo_StateTimer.Reset();

        mo_ControlledObject.SplineFollowerPhysic.Init();

        // The forward direction is normalized, so pf_JumpForceForward alone sets the size of the
        // forward impulse.
        mo_ControlledObject.po_RigidBody.AddForce(mo_ControlledObject.GetTransform_Forward().normalized * mo_ControlledObject.pf_JumpForceForward + Vector3.up * mo_ControlledObject.pf_JumpForceUp, ForceMode.Impulse);

        mo_ControlledObject.po_Animator.SetBool("Jump", true);
        mo_ControlledObject.po_SoundBank.Play("Jump");
		return false;
	}

	// Update is called once per frame
    public override bool Execute(){

        if(GetSM().ExecuteTransitions((uint)ChaseBelnonoMCControl.eTransitions.ke_Pounce))
        {
            // A pounce sets Ride true on the runner's animator before leaving; Out still clears
            // Jump.
            mo_ControlledObject.po_Animator.SetBool("Ride", true);

            return false;
        }

        if(GetSM().ExecuteTransitions((uint)ChaseBelnonoMCControl.eTransitions.ke_Slide))
        {
            return false;
        }

        mo_StateTimer.Update(Time.deltaTime);

        if(mo_StateTimer.IsDone() && mo_ControlledObject.IsGrounded())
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

    // Use for any cleanup
    public override void Out () {
        mo_ControlledObject.po_Animator.SetBool("Jump", false);
	}
}
