/*
 * Drives the Belnono's running speed along its spline while the main character chases it. Each
 * fixed tick, FixedExecute refreshes the pounce-range flag and picks a target speed, either from
 * special cases (failed end transition, off-screen or near-MC requests) or from UpdateNormalSpeed.
 * It then hands RunSpeed to the spline follower and raises or clears ke_CanPounce.
 * UpdateNormalSpeed and FixedExecute share hysteresis flags, previous-tick copies and a grab
 * timer, and RandomizeSpeedBoostDistances re-rolls the boost start and stop distances. Execute
 * runs transitions, ride effects and the per-frame spline update, while In and Out reset the
 * shared flags.
 */
using UnityEngine;

public class BelnonoState_Run : State
{
    private BelnonoControl mo_Control;
    private Belnono mo_ControlledObject;
    /// <summary>
    /// Floor for the target speed in the pounce-range branch, so a slow or stopped main character
    /// does not drag the Belnono down to near zero.
    /// </summary>
    private const float kf_MinSpeedWhileMatchingCharacterSpeedInPounceRange = 5.0f;

    /// <summary>
    /// The boost-distance flag turns on below the start distance, and both it and an ongoing boost
    /// turn off at the stop distance; RandomizeSpeedBoostDistances re-rolls both.
    /// </summary>
    private float mf_DistanceForStartSpeedBoost;
    private float mf_DistanceForStopSpeedBoost;

    /// <summary>
    /// Grab time is read once in Start. The timer advances only in the pounce-range branch of
    /// UpdateNormalSpeed, and ke_CanPounce is raised only while it is not done.
    /// </summary>
    private float mf_GrabTime;
    private Timer mo_GrabTimer;

    /// <summary>
    /// Current-tick flags; the pounce and boost-distance ones use hysteresis, switching on below
    /// one distance and off at another.
    /// </summary>
    private bool mb_IsInPounceDistance;    
    private bool mb_IsInSpeedBoostDistance;
    private bool mb_IsPerformingSpeedBoost;

    /// <summary>
    /// Previous-tick copies used to detect edges, such as the first boost tick or first entry into
    /// pounce range.
    /// </summary>
    private bool mb_WasInPounceDistance;
    private bool mb_WasPerformingSpeedBoost;

    /// <summary>
    /// mb_StartSpeedBoost is set by the pounce or top-speed branch and consumed by the boost branch
    /// on a later tick; mb_WasUncatchable lets FixedExecute notice a change of ke_Uncatchable.
    /// </summary>
    private bool mb_StartSpeedBoost;
    private bool mb_WasUncatchable;

    private const float kDistanceForTutorialOffScreen = 30.0f;
    private const float kDistanceNeededNearMC = 8.0f;
    private const float kMaximalSpeedToReachMC = 8.0f;
    private const float kMaximalSpeedOffScreen = 30.0f;

    /// <summary>
    /// Boost distances while ke_Uncatchable is set: the start is rolled between 6 and 10, and the
    /// stop is fixed at 16.
    /// </summary>
    public const float kf_SpeedBoostMinDistanceUncatchable = 6.0f;
    public const float kf_SpeedBoostMaxDistanceUncatchable = 10.0f;
    public const float kf_SpeedBoostStopDistanceUncatchable = 16.0f;


    public void Start()
    {
        mo_Control = GetComponent<BelnonoControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));

        // Must come after mo_ControlledObject is cached, because the roll reads its ke_Uncatchable
        // flag.
        RandomizeSpeedBoostDistances();

        // The cast assumes the game manager singleton is a ChaseBelnonoGameManager.
        mf_GrabTime = ((ChaseBelnonoGameManager)ChaseBelnonoGameManager.Instance).GetArhieGrabTimer();

        mo_GrabTimer = new Timer(mf_GrabTime);
    }

    public override bool In()
    {
        mo_Control.SellariaAnimation.PlayAnim("Run");
        mo_ControlledObject.SplineFollowerPhysic.Init();

        mo_ControlledObject.SetKinematic(false);

        // Clears every hysteresis and edge flag so a new run starts outside pounce and boost
        // range. Because mb_WasUncatchable is false, an uncatchable Belnono re-rolls its distances
        // on the first fixed tick.
        mb_IsInPounceDistance = false;
        mb_IsInSpeedBoostDistance = false;
        mb_IsPerformingSpeedBoost = false;

        mb_WasInPounceDistance = false;
        mb_WasPerformingSpeedBoost = false;
        mb_StartSpeedBoost = false;

        mb_WasUncatchable = false;

        mo_ControlledObject.po_RunSample.Play();

        return false;
    }

    public override bool Execute()
    {
        // The transition into the run state is masked out, so this state cannot re-enter
        // itself.
        if (GetSM().ExecuteTransitions(
            (int)(BelnonoControl.eTransitions.ke_All &
            ~BelnonoControl.eTransitions.ke_Run)))
            return false;

        if (mo_Control.MainCharacterControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono))
        {

        }

        // Ride start plays the riding and landing particles plus the landing sound; ride stop only
        // ends the riding particles.
        if (mo_ControlledObject.po_EventReceiver.CheckEvent(BelnonoEventList.eEvents.ke_RideStart))
        {
            mo_Control.ParticleDictionary.Play("RidingBelnono");
            mo_Control.ParticleDictionary.Play("LandBelnono");
            mo_ControlledObject.po_BelnonoSoundBank.Play("LandReaction");
        }

        if (mo_ControlledObject.po_EventReceiver.CheckEvent(BelnonoEventList.eEvents.ke_RideStop))
        {
            mo_Control.ParticleDictionary.Stop("RidingBelnono");
        }

        // Per-frame spline update; the speed itself is applied in FixedExecute.
        mo_ControlledObject.SplineFollowerPhysic.Update(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance);

        return true;
    }

    private void UpdateNormalSpeed()
    {
        // Hysteresis: the flag is re-evaluated only inside the start distance or while already on.
        // With start 8 and stop 16: at 9 it stays off, at 7 it turns on, at 12 it stays on, and at
        // 16 it turns off.
        if (mb_IsInSpeedBoostDistance || mo_Control.GetDistanceFromMainCharacter() < mf_DistanceForStartSpeedBoost)
        {
            mb_IsInSpeedBoostDistance = mo_Control.GetDistanceFromMainCharacter() < mf_DistanceForStopSpeedBoost;
        }

        // Branches go in priority order: riding, too far, far enough to decelerate, boost, pounce
        // range, then top speed. The step passed is AccelerationPercent × TopSpeed ×
        // fixedDeltaTime, e.g. 0.5 × 20 × 0.02 = 0.2 per tick.
        if (mo_Control.MainCharacterControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono))
        {
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                    mo_ControlledObject.TopSpeed * AssetBundleJSONDataLoader<Belnono_Data>.Instance.TopSpeedPercentForRide,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);

            mo_Control.ParticleDictionary.Stop("SpeedBoost");
        }
        else if (mo_Control.GetDistanceFromMainCharacter() > (AssetBundleJSONDataLoader<Belnono_Data>.Instance.MaxDistanceBetweenCharacters))
        {
            // Beyond MaxDistanceBetweenCharacters the target speed is zero.
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                    0.0f,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);
        }
        else if (mo_Control.GetDistanceFromMainCharacter() > AssetBundleJSONDataLoader<Belnono_Data>.Instance.DistanceBetweenCharactersForDeceleration)
        {
            // Target is the main character's speed plus MatchCharacterSpeedOffset, but never under
            // MinRunSpeedPercent of TopSpeed; e.g. top 20, percent 0.3, MC speed 4 and offset 1
            // give max(6, 5) = 6.
            float lf_TargetSpeed = Mathf.Max(AssetBundleJSONDataLoader<Belnono_Data>.Instance.MinRunSpeedPercent * mo_ControlledObject.TopSpeed, mo_Control.MainCharacterControl.ControlledObject.RunSpeed + AssetBundleJSONDataLoader<Belnono_Data>.Instance.MatchCharacterSpeedOffset);
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                    lf_TargetSpeed,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);
        }
        else if (mb_StartSpeedBoost || mb_IsPerformingSpeedBoost || mo_ControlledObject.po_EventReceiver.CheckEvent(BelnonoEventList.eEvents.ke_SpeedBoost))
        {
            // Consumes the one-shot request; the boost then continues through
            // mb_IsPerformingSpeedBoost.
            mb_StartSpeedBoost = false;
            // Sound and particles start only on the first boost tick, since
            // mb_WasPerformingSpeedBoost holds the previous tick's value.
            if (!mb_WasPerformingSpeedBoost)
            {
                mo_ControlledObject.po_BelnonoSoundBank.Play("SpeedBoost");
                mo_Control.ParticleDictionary.Play("SpeedBoost");
            }

            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBurstSpeedPercent * mo_ControlledObject.TopSpeed,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBurstAccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);

            // The boost lasts until the distance reaches mf_DistanceForStopSpeedBoost, and then
            // its particles stop.
            mb_IsPerformingSpeedBoost = mo_Control.GetDistanceFromMainCharacter() < mf_DistanceForStopSpeedBoost;
            if (!mb_IsPerformingSpeedBoost)
            {
                mo_Control.ParticleDictionary.Stop("SpeedBoost");
            }
        }
        else if (!mo_Control.MainCharacterControl.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing)
                 && mb_IsInPounceDistance
                 && !mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable))
        {
            // Here mb_WasInPounceDistance still holds the pounce flag from before this tick's
            // refresh in FixedExecute, so this block runs on entry into pounce range.
            if (!mb_WasInPounceDistance)
            {
                RandomizeSpeedBoostDistances();
                mo_GrabTimer.Reset();
            }

            // E.g. MatchSpeedMultiplier 0.9, MC speed 10 and offset -1 give max(5, 8) = 8; at MC
            // speed 2 the result is max(5, 0.8) = 5.
            float lf_TargetSpeed = Mathf.Max(kf_MinSpeedWhileMatchingCharacterSpeedInPounceRange, AssetBundleJSONDataLoader<Belnono_Data>.Instance.MatchSpeedMultiplier * mo_Control.MainCharacterControl.ControlledObject.RunSpeed + AssetBundleJSONDataLoader<Belnono_Data>.Instance.MatchCharacterSpeedOffset);
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                    lf_TargetSpeed,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);
            // Once the timer is done, or the boost-distance flag is on, a boost is requested for
            // the next tick and the distances and timer start over.
            mo_GrabTimer.Update(Time.fixedDeltaTime);
            if (mo_GrabTimer.IsDone() || mb_IsInSpeedBoostDistance)
            {
                mb_StartSpeedBoost = true;
                RandomizeSpeedBoostDistances();
                mo_GrabTimer.Reset();
            }
        }
        else
        {
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                    mo_ControlledObject.TopSpeed,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);

            // An uncatchable Belnono at top speed also requests a boost once inside the boost
            // distance.
            if (mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable) && mb_IsInSpeedBoostDistance)
            {
                mb_StartSpeedBoost = true;
                RandomizeSpeedBoostDistances();
                mo_GrabTimer.Reset();
            }
        }
    }

    public override void FixedExecute()
    {
        // Snapshot of the pounce flag before it is refreshed below; UpdateNormalSpeed reads it to
        // detect entry into pounce range.
        mb_WasInPounceDistance = mb_IsInPounceDistance;

        // Same hysteresis as the boost distance: the flag turns on below
        // DistanceFromBelnonoForPounce and is kept while under DistanceFromBelnonoForPounceMax.
        if (mb_IsInPounceDistance || mo_Control.GetDistanceFromMainCharacter() < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForPounce)
        {
            mb_IsInPounceDistance = mo_Control.GetDistanceFromMainCharacter() < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForPounceMax;
        }

        // Uncatchable and catchable modes use different distance ranges, so the distances are
        // re-rolled whenever the flag changes.
        if (mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable) != mb_WasUncatchable)
        {
            RandomizeSpeedBoostDistances();
        }

        // Special cases take priority over UpdateNormalSpeed; a failed end transition moves toward
        // a fixed fraction of TopSpeed.
        if (mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_EndTransition)
            && !mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Win))
        {
            mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                    mo_ControlledObject.TopSpeed * Belnono.kPercentMCSpeedDuringFailEndTransition,
                                                                    AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);

        }
        else if (mo_ControlledObject.IsNeededOffScreen)
        {
            // Within 30 units the target is 30; farther away it is half the main character's
            // speed.
            if (mo_Control.GetDistanceFromMainCharacter() < kDistanceForTutorialOffScreen)
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                       kMaximalSpeedOffScreen,
                                                                       AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);
            }
            else
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                       mo_Control.MainCharacterControl.ControlledObject.RunSpeed / 2.0f,
                                                                       AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);
            }
        }
        else if (mo_ControlledObject.IsNeededNearMC)
        {
            // Within 8 units the target is half the main character's speed; farther away it is
            // zero.
            if (mo_Control.GetDistanceFromMainCharacter() < kDistanceNeededNearMC)
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                       mo_Control.MainCharacterControl.ControlledObject.RunSpeed / 2.0f,
                                                                       AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);
            }
            else
            {
                mo_ControlledObject.RunSpeed = Tools.MoveToTargetValue(mo_ControlledObject.RunSpeed,
                                                                       0.0f,
                                                                       AssetBundleJSONDataLoader<Belnono_Data>.Instance.AccelerationPercent * mo_ControlledObject.TopSpeed * Time.fixedDeltaTime);
            }

        }
        else
        {
            UpdateNormalSpeed();
        }

        // RunSpeed from whichever branch ran is handed to the spline follower only here, together
        // with the rigid body.
        mo_ControlledObject.SplineFollowerPhysic.FixedExecute(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed, mo_ControlledObject.po_RigidBody);

        mb_WasInPounceDistance = mb_IsInSpeedBoostDistance;
        // Previous-tick copies for the next call.
        mb_WasPerformingSpeedBoost = mb_IsPerformingSpeedBoost;
        mb_WasUncatchable = mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable);

        // ke_CanPounce is recomputed every tick and is set only inside pounce range, while
        // catchable and before the grab timer is done.
        if (!mo_GrabTimer.IsDone() && mb_IsInPounceDistance && !mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable))
        {
            mo_ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_CanPounce);
        }
        else
        {
            mo_ControlledObject.StatusFlags.ClearFlag(Belnono.eStatusFlags.ke_CanPounce);
        }
    }

    public override void Out()
    {
        // Stops effects and clears the flags and ke_CanPounce so none of them carry over into
        // another state.
        mo_Control.ParticleDictionary.Stop("RidingBelnono");
        mo_Control.ParticleDictionary.Stop("SpeedBoost");
        mb_IsInPounceDistance = false;
        mb_IsInSpeedBoostDistance = false;
        mb_IsPerformingSpeedBoost = false;

        mb_WasInPounceDistance = false;
        mb_WasPerformingSpeedBoost = false;
        mb_StartSpeedBoost = false;
        mo_ControlledObject.StatusFlags.ClearFlag(Belnono.eStatusFlags.ke_CanPounce);
    }

    public void RandomizeSpeedBoostDistances()
    {
        // Uncatchable mode uses the fixed constants; catchable mode scales by the pounce distance
        // and the difficulty.
        if (mo_ControlledObject.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_Uncatchable))
        {
            mf_DistanceForStartSpeedBoost = Random.Range(kf_SpeedBoostMinDistanceUncatchable, kf_SpeedBoostMaxDistanceUncatchable);
            mf_DistanceForStopSpeedBoost = kf_SpeedBoostStopDistanceUncatchable;
        }
        else
        {
            // Start is a random fraction of the pounce distance; e.g. fractions 0.5 to 0.8 of 10
            // give 5 to 8.
            mf_DistanceForStartSpeedBoost = Random.Range(AssetBundleJSONDataLoader<Belnono_Data>.Instance.MinPounceDistancePercentForSpeedBoost,
                                                         AssetBundleJSONDataLoader<Belnono_Data>.Instance.MaxPounceDistancePercentForSpeedBoost)
                                            * AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForPounce;


            // Difficulty runs 0 to 10 and is divided by the level count of 11, so the top level
            // gives 10/11; the float cast avoids integer division.
            float difficultyPercent = GameManager.SelectedDifficulty / (float)GameManager.kNumDifficulty;
            // Bounds lerp from the min-level to the max-level values; e.g. at-min 12, at-max 20
            // and difficulty 5 of 11 give 12 + 8 × 5/11 ≈ 15.6.
            float speedBoostMaxDistance = Mathf.Lerp(AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMaxDistanceAtMinLevel, AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMaxDistanceAtMaxLevel, difficultyPercent);
            float speedBoostMinDistance = Mathf.Lerp(AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMinDistanceAtMinLevel, AssetBundleJSONDataLoader<Belnono_Data>.Instance.SpeedBoostMinDistanceAtMaxLevel, difficultyPercent);

            // The stop distance is rolled between the two lerped bounds.
            mf_DistanceForStopSpeedBoost = Random.Range(speedBoostMinDistance, speedBoostMaxDistance);
        }
    }
}
