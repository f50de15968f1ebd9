/*
 * Runs a timed slide. In resets the timer, reinitializes the spline physics, adds a forward
 * impulse and switches the animation, collider and sound to sliding. Execute tries its transition
 * mask first, then counts down the slide and changes to the run state when the slide ends;
 * otherwise it runs the same per-frame update as running. Out clears the slide animation and
 * restores the normal collider, whether the slide ended on time or through a transition.
 */
using UnityEngine;

public class ChaseBelnonoMCState_Slide : State
{
    private ChaseBelnonoMCControl	mo_Control;
	private ChaseBelnonoMC		    mo_ControlledObject;
	private Timer					mo_StateTimer;
	private Vector3					mv3_TempStartPosition;
    
    public void Start()
    {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
        
		// The duration is read from data once here; In only resets the timer to it.
		mo_StateTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SlideTime);
    }

    public override bool In()
    {
		mo_StateTimer.Reset();
		mo_ControlledObject.SplineFollowerPhysic.Init();
		// An impulse along the normalized forward vector, scaled by the forward jump force, starts
		// the slide with a burst of speed.
		mo_ControlledObject.po_RigidBody.AddForce(mo_ControlledObject.GetTransform_Forward().normalized * mo_ControlledObject.pf_JumpForceForward, ForceMode.Impulse);
		mo_ControlledObject.po_Animator.SetBool("Slide", true);
		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Slide);
		mo_ControlledObject.po_SoundBank.Play("Slide");
		return false;
    }

    public override bool Execute()
    {
		if (GetSM().ExecuteTransitions(0xFEC7u))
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
		mo_ControlledObject.po_Animator.SetBool("Slide", false);
		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Normal);
    }
}
