/*
 * Runs the end-of-chase sequence for the runner, with two branches chosen by the control's ke_Win
 * flag. On a win, the runner is pinned each frame to the Belnono's snap point while its lean eases
 * toward 0.5, and an ending sound plays once the animator reports DoneBreaking. Otherwise
 * FixedExecute derives mf_PercentToEnd from the distance left on the spline, and that one value
 * slows the run speed and fades the run sound's volume and pitch until the runner stops. In
 * records the speed, volume and pitch that Out restores, and In and Out toggle the Restart bool on
 * both animators.
 */
using UnityEngine;

public class ChaseBelnonoMCState_End : State {

    /// <summary>
    /// RideLean change per second while easing toward 0.5 on a win.
    /// </summary>
    private const float kf_LeanAdjustSpeed = 1f;

    /// <summary>
    /// Run speed reached when mf_PercentToEnd is 1 on the losing path.
    /// </summary>
    private const float kf_MinSpeed = 4.5f;

    /// <summary>
    /// Subtracted from the spline's full length, so braking measures distance to a point 2.5 short
    /// of the end.
    /// </summary>
    private const float kf_DistanceBeforeEndTolerance = 2.5f;

    private ChaseBelnonoMCControl mo_Control = null;
    private ChaseBelnonoMC mo_ControlledObject = null;

    private float mf_StartRunSpeed = 0f;
    private float mf_StartRunSoundVolume = 0f;
    private float mf_StartRunSoundPitch = 1f;
    private float mf_PercentToEnd = 0f;
    /// <summary>
    /// Latches once the percent passes 0.99 and is cleared only by In, so the runner stays stopped
    /// even if the percent later dips.
    /// </summary>
    private bool mb_DoneBreaking = false;
    private bool mb_HasPlayedEndingSound = false;

    public void Start () {
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, DebugTools.GetHierarchy(gameObject) + " has no mo_Control for state " + GetStateName() + "\n");

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, DebugTools.GetHierarchy(gameObject) + " has no mo_ControlledObject for state " + GetStateName() + "\n");
    }

    public override bool In()
    {
        mo_ControlledObject.po_Animator.SetBool("Restart", false);
        mo_Control.po_Belnono.po_Animator.SetBool("Restart", false);

        mb_HasPlayedEndingSound = false;

        // These start values are the fixed endpoints of the later Lerp calls, so each frame
        // interpolates from them rather than from already reduced values.
        mf_StartRunSpeed = mo_ControlledObject.RunSpeed;
        mf_PercentToEnd = 0f;
        mb_DoneBreaking = false;

        mf_StartRunSoundVolume = mo_ControlledObject.po_RunSample.Volume;
        mf_StartRunSoundPitch = mo_ControlledObject.po_RunSample.Source.pitch;


        if (mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Win))
        {
            // The winning path plays the brake sound and never starts the run sample, which is why
            // Out stops the sample only on a loss.
            mo_ControlledObject.SnapShadow(true);

            mo_ControlledObject.po_SoundBank.Play("Brake");
        }
        else
        {
            mo_ControlledObject.po_RunSample.Play();
        }

        return false;
    }

    public override bool Execute()
    {
        if (mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Win))
        {
            float lf_Lean = mo_ControlledObject.po_Animator.GetFloat("RideLean");
            lf_Lean = Tools.MoveToTargetValue(lf_Lean, 0.5f, kf_LeanAdjustSpeed * Time.deltaTime);
            mo_ControlledObject.po_Animator.SetFloat("RideLean", lf_Lean);

            // Position and rotation are copied from the Belnono's snap transform every frame, so
            // on a win the runner rides along instead of being moved by the spline.
            mo_ControlledObject.SetPosition(mo_Control.po_Belnono.CharacterSnapPosition.position);
            mo_ControlledObject.SetRotation(mo_Control.po_Belnono.CharacterSnapPosition.rotation);

            // The flag makes the ending sound play once, even though DoneBreaking stays true for
            // many frames.
            if (mo_Control.ControlledObject.po_Animator.GetBool("DoneBreaking") && !mb_HasPlayedEndingSound)
            {
                mo_ControlledObject.po_SoundBank.Play("Ending");
                mb_HasPlayedEndingSound = true;
            }
        }
        else
        {
            if (mb_DoneBreaking)
            {
                mo_ControlledObject.po_Animator.SetFloat("Moving Speed", mo_ControlledObject.TopSpeed);
                mo_Control.ControlledObject.po_Animator.SetBool("DoneBreaking", true);
                mo_ControlledObject.po_RunSample.Stop();
            }
            else
            {
                mo_ControlledObject.po_Animator.SetFloat("Moving Speed", mo_ControlledObject.RunSpeed);

                // Volume falls linearly to 0 and pitch to 0.5; e.g. a start volume of 0.8 and
                // pitch of 1 at percent 0.25 give 0.6 and 0.875.
                mo_ControlledObject.po_RunSample.Volume = Mathf.Lerp(mf_StartRunSoundVolume, 0f, mf_PercentToEnd);
                mo_ControlledObject.po_RunSample.Source.pitch = Mathf.Lerp(mf_StartRunSoundPitch, 0.5f, mf_PercentToEnd);
            }
        }

        return true;
    }

    public override void FixedExecute()
    {
        if (!mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Win))
        {
            // Distance left is the max spline distance minus 2.5 minus the current spline
            // distance; it becomes a clamped percent between the manager's end-fail end-breaking
            // and start-breaking distances and is then inverted, so mf_PercentToEnd rises as the
            // runner nears the end.
            mf_PercentToEnd = 1f - Tools.ToClampedPercent(mo_Control.SplineFollowerData.GetSpline().GetMaxSplineDistance() - kf_DistanceBeforeEndTolerance - mo_Control.SplineFollowerData.SplineDistance, (ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).EndFailSequenceEndBreakingDistance, (ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).EndSequenceStartBreakingDistance);

            // e.g. a start speed of 10 at percent 0.5 gives Lerp(10, 4.5, 0.5) = 7.25.
            mo_ControlledObject.RunSpeed = Mathf.Lerp(mf_StartRunSpeed, kf_MinSpeed, mf_PercentToEnd);

            if (mf_PercentToEnd > 0.99f || mb_DoneBreaking)
            {
                mb_DoneBreaking = true;
                mo_ControlledObject.RunSpeed = 0;

                // Once stopped, the spline physics step no longer runs and the body is set
                // kinematic.
                mo_ControlledObject.SetKinematic(true);
            }
            else
            {
                mo_ControlledObject.SplineFollowerPhysic.FixedExecute(ChaseBelnonoMC_Data.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody);
            }
        }
    }

    public override void LateExecute()
    {
        base.LateExecute();
        // The shadow is re-aimed after the frame's updates in both branches.
        mo_ControlledObject.ShadowPointDown();
    }

    public override void Out()
    {
        // Restores the volume and pitch captured in In, undoing the fade.
        mo_ControlledObject.po_RunSample.Volume = mf_StartRunSoundVolume;
        mo_ControlledObject.po_RunSample.Source.pitch = mf_StartRunSoundPitch;

        mo_Control.ControlledObject.po_Animator.SetBool("DoneBreaking", false);
        mo_ControlledObject.po_Animator.SetBool("Win", false);
        mo_Control.po_Belnono.po_Animator.SetBool("Win", false);

        // Restart is set true on leaving and cleared again by In, so both animators see it only
        // while this state is not active.
        mo_ControlledObject.po_Animator.SetBool("Restart", true);
        mo_Control.po_Belnono.po_Animator.SetBool("Restart", true);

        mo_ControlledObject.SnapShadow(false);

        if (!mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Win))
        {
            mo_ControlledObject.po_RunSample.Stop();
        }
    }

}
