/*
 * Turns the object in the XY plane through a cycle of target angles, each with its own speed in
 * degrees per second and a wait once it is reached. Each frame either advances the wait timer or
 * moves the angle of transform.up toward the current target. On reaching the target it snaps
 * there, moves to the next index (wrapping to the start) and starts the wait. The three arrays are
 * read with the same index, so each must be at least as long as mtf_Angles.
 */
using UnityEngine;

public class Rotator_Clamped :Rotator
{
    private int mi_CurrentTargetAngleIndex;
    public float[] mtf_Angles;
    public float[] mtf_Speeds;
    public float[] mtf_WaitTimes;
    private Timer mo_WaitTimer = new Timer();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Update()
    {
        // While paused, neither the rotation nor the wait timer advances.
        if (GameFlowManager.IsPaused())
        {
            return;
        }

        if (!mo_WaitTimer.IsDone())
        {
            mo_WaitTimer.Update(Time.deltaTime);
        }
        else
        {
            float lf_TargetAngle = VectorTools.ClampAngle_0_360(mtf_Angles[mi_CurrentTargetAngleIndex]);
            float lf_CurrentAngle = VectorTools.GetAbsoluteAngle_XY(this.GetTransform().up);
            float lf_Speed = mtf_Speeds[mi_CurrentTargetAngleIndex];
            float lf_WaitTimes = mtf_WaitTimes[mi_CurrentTargetAngleIndex];

            float lf_NewAngle = 0;

            if (lf_Speed > 0)
            {
                // A positive speed turns toward larger angles. A target below the current angle is
                // raised by 360 so the turn goes forward; for example, current 350 and target 10
                // becomes a target of 370.
                if (lf_TargetAngle < lf_CurrentAngle)
                {
                    lf_TargetAngle = lf_TargetAngle + 360;
                }

                lf_NewAngle = lf_CurrentAngle + (lf_Speed * Time.deltaTime);

                if (lf_NewAngle > lf_TargetAngle)
                {
                    lf_NewAngle = lf_TargetAngle;

                    ++mi_CurrentTargetAngleIndex;
                    mi_CurrentTargetAngleIndex %= mtf_Angles.Length;

                    mo_WaitTimer.Start(lf_WaitTimes);
                }
            }
            else
            {
                // A zero or negative speed lands here, and the current angle is raised instead:
                // current 10 with target 350 becomes 370 and then falls toward 350. A speed of
                // zero never passes the target, so the index never advances.
                if (lf_TargetAngle > lf_CurrentAngle)
                {
                    lf_CurrentAngle = lf_CurrentAngle + 360;
                }

                lf_NewAngle = lf_CurrentAngle + (lf_Speed * Time.deltaTime);

                if (lf_NewAngle < lf_TargetAngle)
                {
                    lf_NewAngle = lf_TargetAngle;

                    ++mi_CurrentTargetAngleIndex;
                    mi_CurrentTargetAngleIndex %= mtf_Angles.Length;

                    mo_WaitTimer.Start(lf_WaitTimes);
                }
            }

            // Brings the angle back through ClampAngle_0_360 after the 360 lift, just as the
            // target was at the start.
            lf_NewAngle = VectorTools.ClampAngle_0_360(lf_NewAngle);

            Vector3 lo_NewUp = VectorTools.GetXYVector3(Mathf.Deg2Rad * lf_NewAngle, 1.0f);

            this.GetTransform().up = lo_NewUp.normalized;
        }
    }
    protected override void FixedUpdate()
    {
        if (GameFlowManager.IsPaused())
        {
            return;
        }
    }
}
