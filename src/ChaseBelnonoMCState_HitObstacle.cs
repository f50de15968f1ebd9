/*
 * Makes the runner react to hitting an obstacle. Entry plays the impact sound and particles, ends
 * any speed boost, sets ke_Stunned and calls Hurt. A two second timer shapes the run speed in
 * FixedExecute, and once it is done Execute returns to the Run state. Out then clears the Hit
 * animation, the HUD tap prompt and the stunned flag.
 */
using UnityEngine;

public class ChaseBelnonoMCState_HitObstacle : State
{
    /// <summary>
    /// Fractions of the state timer: speed is held until 0.1, falls until 0.4, then stays zero.
    /// </summary>
    private const float kf_StartTimePercent = 0.1f;
    private const float kf_StopTimePercent = 0.4f;
    private const int ki_NumTapsToRecover = 3;

    private ChaseBelnonoMCControl mo_Control = null;
    private ChaseBelnonoMC mo_ControlledObject = null;

    private Timer mo_StateTimer = null;

    private float mf_OriginalRunSpeed = 0f;

    /// <summary>
    /// Read only in Start to build the timer, so later changes do not affect the timer.
    /// </summary>
    private float mf_StateTime = 2f;

    public void Start () {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");

        mo_StateTimer = new Timer(mf_StateTime);
    }

	public override bool In() {
        mo_ControlledObject.po_SoundBank.Play("Impact");

        mo_Control.ParticleDictionary.Play("Smack");

        mo_Control.EndSpeedBoost();

        mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Stunned);

        mo_StateTimer.Reset();
        // Speed at impact is the starting point of the slowdown curve.
        mf_OriginalRunSpeed = mo_ControlledObject.RunSpeed;

        mo_Control.SplineFollowerData.SetNearestPosition(mo_ControlledObject.GetPosition(), 0f);

        mo_ControlledObject.po_Animator.SetBool("Hit", true);

        mo_Control.Hurt();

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

    public override void FixedExecute() {

        if (mo_StateTimer.GetPercentTimeElapsed() < kf_StartTimePercent)
        {
            mo_ControlledObject.RunSpeed = mf_OriginalRunSpeed;
        }

        // Between 10% and 40% of the 2 seconds (0.2 s to 0.8 s), speed lerps from the impact speed
        // down to that speed minus SpeedPercentLossPerObstacle times TopSpeed, floored at 0; e.g.
        // impact 10, loss 0.2 and top speed 20 give a target of 6, and at 25% speed is 8. Before
        // 10% the factor is negative, which Mathf.Lerp clamps to 0, so speed stays at impact
        // speed.
        if (mo_StateTimer.GetPercentTimeElapsed() < kf_StopTimePercent)
        {
            mo_ControlledObject.RunSpeed = Mathf.Lerp(mf_OriginalRunSpeed, Mathf.Max(mf_OriginalRunSpeed - ChaseBelnonoMC_Data.Instance.SpeedPercentLossPerObstacle * mo_ControlledObject.TopSpeed, 0f), (mo_StateTimer.GetPercentTimeElapsed() - kf_StartTimePercent) / (kf_StopTimePercent - kf_StartTimePercent));
        }
        else
        {
            // From 0.8 s until the state ends, the runner stands still.
            mo_ControlledObject.RunSpeed = 0f;
        }

        mo_ControlledObject.SplineFollowerPhysic.FixedExecute(ChaseBelnonoMC_Data.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody);
    }

	public override void Out() {

        mo_ControlledObject.po_Animator.SetBool("Hit", false);

        ManagerSingleton<CA_HUDData>.Instance.IsTapActivated = false;

        mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Stunned);
	}

}
