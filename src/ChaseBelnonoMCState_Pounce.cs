/*
 * Moves the runner kinematically toward the Belnono in the XZ plane on each LateExecute and builds
 * its height from two easing curves. In records the start height and the full 3D distance to the
 * Belnono's snap point, disables the rigidbody follower and sets ke_Pouncing. Progress is the
 * share of that distance already covered in XZ. Out re-anchors the spline position, moves the run
 * speed toward its minimum and undoes the entry changes.
 */
using UnityEngine;

/// <summary>
/// Pounce state: a kinematic arc in XZ toward the companion, handed to RideBelnono at 95% of the
/// distance.
/// </summary>
public class ChaseBelnonoMCState_Pounce : State {

    private const float kf_PercentDistanceToTravelBeforeEnd = 0.95f;

    /// <summary>
    /// Step passed to MoveToTargetValue in Out when pulling RunSpeed toward the minimum run speed.
    /// </summary>
    private const float kf_SpeedLoss = 3.5f;
    
    /// <summary>
    /// Lowers the apex used for the second half of the arc and raises the landing height above the
    /// snap point.
    /// </summary>
    private const float kf_LandYOffset = 0.5f;

    /// <summary>
    /// Multiplier on the Belnono's RunSpeed; e.g. a Belnono at 10 units per second is chased at 15
    /// in XZ.
    /// </summary>
    private const float kf_PounceSpeedPercent = 1.5f;

    /// <summary>
    /// Height added above the starting Y to form the top of the arc.
    /// </summary>
    private const float kf_PounceHeight = 1f;

    private ChaseBelnonoMCControl mo_Control = null;
    private ChaseBelnonoMC mo_ControlledObject = null;

    private Timer mo_StateTimer = null;

    private float mf_PounceDistance = 0f;

    private float mf_StartY = 0f;

    private float mf_StateTime = 0.5f;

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
       
        mo_ControlledObject.po_Animator.SetBool("Jump", true);

        mo_ControlledObject.SetKinematic(true);

        mo_ControlledObject.po_RigidBodyFollower.enabled = false;

        mf_StartY = mo_ControlledObject.GetPosition().y;
        
        mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing);

        // Measured in 3D to the snap point, while LateExecute measures XZ distance to the
        // Belnono's own position; the two need not match, and the clamp keeps the percent between
        // 0 and 1.
        mf_PounceDistance = (mo_ControlledObject.GetPosition() - mo_Control.po_Belnono.CharacterSnapPosition.position).magnitude;

        return false;
	}

    public override void LateExecute()
    {
        mo_StateTimer.Update(Time.deltaTime);

        // Movement happens here in LateExecute; FixedExecute does nothing in this state.
        Vector3 lv3_Pos = VectorTools.MoveToward_XZ(mo_ControlledObject.GetPosition(), mo_Control.po_Belnono.GetPosition(), Time.deltaTime * kf_PounceSpeedPercent * mo_Control.po_Belnono.RunSpeed);

        float lf_Distance = VectorTools.Vector3ToXZVector2(lv3_Pos - mo_Control.po_Belnono.GetPosition()).magnitude;
        // e.g. a pounce distance of 4 with 1 left gives a percent of 0.75.
        float lf_Percent = Mathf.Clamp(1f - (lf_Distance / mf_PounceDistance), 0f, 1f);

        // Up to half way, height eases between the start Y and the start Y plus kf_PounceHeight;
        // past half way it eases from the snap point's Y plus kf_LandYOffset with the apex minus
        // kf_LandYOffset, both fed 1 minus the percent.
        if (lf_Percent <= 0.5f)
        {
            lv3_Pos.y = Equations.EaseOutQuad(1f - lf_Percent, mf_StartY, mf_StartY + kf_PounceHeight, 0.5f);
        }
        else if (1f - lf_Percent < 0.5f)
        {
            lv3_Pos.y = Equations.EaseOutQuad(1f - lf_Percent, mo_Control.po_Belnono.CharacterSnapPosition.position.y + kf_LandYOffset, mf_StartY + kf_PounceHeight - kf_LandYOffset, 0.5f);
        }

        mo_ControlledObject.SetPosition(lv3_Pos);

        if (lf_Percent > kf_PercentDistanceToTravelBeforeEnd)
        {
            GetSM().ChangeState(typeof(ChaseBelnonoMCState_RideBelnono));

            return;
        }
    }

    public override void FixedExecute()
    {

    }

    // Use for any cleanup
    public override void Out()
    {
        // Spline progress is re-anchored at the runner's landing position plus
        // NearestPositionAddDistance, so spline following resumes from where the pounce ended.
        mo_Control.SplineFollowerData.SetNearestPosition(mo_ControlledObject.GetPosition(), ChaseBelnonoMC_Data.Instance.NearestPositionAddDistance);

        mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed, ChaseBelnonoMC_Data.Instance.MinRunSpeedPercent * mo_ControlledObject.TopSpeed, kf_SpeedLoss);


        mo_ControlledObject.po_Animator.SetBool("Jump", false);

        mo_ControlledObject.SetKinematic(false);

        mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing);

        mo_ControlledObject.po_RigidBodyFollower.enabled = true;
    }
}
