/*
 * Runs the player's riding phase on Belnono as a state. In sets up the ride, Execute runs each
 * frame, FixedExecute runs each physics step, and Out undoes the setup. Each frame, Execute turns
 * input into either a discrete lean step (tap mode) or a tilt target (analog mode), and lets
 * Belnono push the lean one way from time to time. UpdateLean then moves mf_CurrentLean between 0
 * and 1 from these values. Holding the lean at either end for the fall-off buffer switches to the
 * fall state. On tutorial levels a step machine first walks the player through one right
 * correction and one left correction before normal riding begins.
 */
using UnityEngine;

/// <summary>
/// Riding state: the player sits on Belnono and keeps mf_CurrentLean away from 0 and 1, with digital
/// (tap) and analog (tilt) modes and an optional guided tutorial.
/// </summary>
public class ChaseBelnonoMCState_RideBelnono : State
{
	const bool _easyRiding = false;
	
	/// <summary>
	/// Difficulty grows linearly with ride time, by 0.1 per second from the 1.0 start, so it
	/// reaches 2.0 after 10 seconds; in tap mode it divides Belnono's lean-change interval.
	/// </summary>
	public const float kf_DifficultyIncreasePerSecond = 0.100f;
	public const float kf_DifficultyDecreasePerRide = 0.25f;
	public const float kf_StartDifficulty = 1.0f;
	
	private ChaseBelnonoMCControl	mo_Control;
	private ChaseBelnonoMC		    mo_ControlledObject;
	private Timer					mo_StateTimer;
	/// <summary>
	/// The tap-mode lean runs over integer steps -3..3; UpdateLean maps step s to a target lean of
	/// 0.5 + 0.5 * s / 3, so 3 gives 1.0, 1 gives about 0.667 and -3 gives 0.
	/// </summary>
	private const int ki_NumLeanStates = 3;
	private const float kf_MinTimeForLeanChangeDigital = 0.5f;
    private const float kf_MaxTimeForLeanChangeDigital = 1.0f;
	private const float kf_TimeForFirstLeanDigital = 1.5f;	
	private const float kf_TimeOnFarAngleBeforeFallOffDigital = 1.0f;
	/// <summary>
	/// Extra seconds added to the fall-off timer on a frame when a tap pushes the lean further into
	/// the edge it already sits on.
	/// </summary>
	private const float kf_BadInputTimePenaly = 0.25f;

	private const float kf_MinTimeForLeanChangeAnalog = 2.0f;
    private const float kf_MaxTimeForLeanChangeAnalog = 2.5f;
    private const float kf_TimeForFirstLeanAnalog = 1.5f;
    /// <summary>
    /// Analog tilt readings are clamped to ±0.65 and divided by it, so a tilt of 0.65 or more
    /// counts as full lean; a reading of 0.325 becomes 0.5, which is a target lean of 0.75.
    /// </summary>
    private const float kf_MaxLeanReadoutValue = 0.65f;

    /// <summary>
    /// On tutorial levels this replaces the mode's first-lean delay, giving the player three
    /// seconds before the guided steps start.
    /// </summary>
    private const float kf_TimeForFirstLeanTutorial = 3.0f;

    /// <summary>
    /// Recomputed each Execute from mo_TimeRiding and set back to kf_StartDifficulty in In.
    /// </summary>
    public float mf_CurrentDifficulty = 0.0f;
    public Chrono mo_TimeRiding = null;
    /// <summary>
    /// Counts time spent at an edge of the lean. Execute restarts it to the full buffer on every
    /// frame the lean is off the edge, so only an unbroken stay at the edge can make it finish.
    /// </summary>
    private Timer mo_AboutToFallOffTimer;
    /// <summary>
    /// Tutorial steps, advanced by Execute. ke_Done means no tutorial, and from ke_GoodJob onward
    /// the normal input and fall-off checks run as well.
    /// </summary>
    private enum eRideTutorialState
    {
        ke_Start,
        ke_StartLeanRight,
        ke_LeaningRight,
        ke_WaitForTapLeft,
        ke_StartLeanLeft,
        ke_LeaningLeft,
        ke_WaitForTapRight,
        ke_GoodJob,
        ke_WaitForEnd,
        ke_Done,
        ke_Count,
    }
    /// <summary>
    /// Time the lean must spend inside the 0.22..0.77 band during ke_GoodJob, started in In from
    /// the configured duration.
    /// </summary>
    private Timer mo_TutorialGoodJobTimer;

	public float mf_CurrentLean = 0.0f; //Zero being left, one being right, .5 is the default "center"
	private Timer mo_LeanChangeTimer;
    /// <summary>
    /// Seconds allowed at an edge before falling, derived from the selected difficulty in In.
    /// </summary>
    private float mf_TimeOnFarAngleBeforeFallOff = 0.0f;
	private eRideTutorialState me_RideTutorialState = eRideTutorialState.ke_Start;
	/// <summary>
	/// In tap mode, the rate per second at which the lean moves toward its step target; in analog
	/// mode, a signed drift added each frame, whose sign gives Belnono's push direction.
	/// </summary>
	private float mf_BelnonoLeanSpeed = 0;
	private float mf_StateTime = 2.0f;
	private int mi_CurrentLeanState = 0; //-ki_NumLeanStates to ki_NumLeanStates
	/// <summary>
	/// The setter clamps to -3..3, so step changes in Execute such as += mi_NumLeansForBelnono
	/// cannot leave the step range.
	/// </summary>
	private int pi_CurrentLeanState
	{
		get { return mi_CurrentLeanState; }
		set { mi_CurrentLeanState = Mathf.Clamp(value, -ki_NumLeanStates, ki_NumLeanStates); }
	}
	/// <summary>
	/// Steps Belnono adds to the current side at each tap-mode lean change; Start and the tap
	/// branch of In set it to 1.
	/// </summary>
	private int mi_NumLeansForBelnono = 0;
	private bool mb_BelnonoLeanDirection = false; //true left, false right.
	/// <summary>
	/// Analog tilt target in -1..1 after scaling by kf_MaxLeanReadoutValue; 0 means no tilt.
	/// </summary>
	private float mf_CharacterTargetLean;
	/// <summary>
	/// Bounds for each randomly chosen Belnono lean speed. In interpolates them from data by
	/// difficulty, or replaces both with the tutorial speed.
	/// </summary>
	private float mf_BelnonoLeanSpeedMin = 0;
	private float mf_BelnonoLeanSpeedMax = 0;
    
    public void Start()
    {
        // Cache the controller and rider once; every other method here uses them without null
        // checks.
        mo_Control = GetComponent<ChaseBelnonoMCControl>();
        DebugTools.Assert(mo_Control != null, string.Format("{0} has no mo_Control for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
        mo_ControlledObject = mo_Control.ControlledObject;
        DebugTools.Assert(mo_ControlledObject != null, string.Format("{0} has no mo_ControlledObject for state {1}\n", DebugTools.GetHierarchy(gameObject), GetStateName()));
             
		mi_NumLeansForBelnono = 1;
        mi_CurrentLeanState = 0;
        mf_BelnonoLeanSpeed = 0;
        mf_CurrentLean = 0;
        mb_BelnonoLeanDirection = false;
        mf_CharacterTargetLean = 0.0f;
        me_RideTutorialState = eRideTutorialState.ke_Start;
        // Start allocates the timers and the chrono once; In restarts them on each ride, so they
        // must exist before the first In.
        mo_StateTimer = new Timer(mf_StateTime);
        
        mo_AboutToFallOffTimer = new Timer();

        mo_TimeRiding = new Chrono();
        mo_LeanChangeTimer = new Timer();

        mo_TutorialGoodJobTimer = new Timer();
    }

    public override bool In()
    {
        // Entering the ride cancels a speed boost and the hurt reaction, and pauses powerups; Out
        // resumes powerups, so In and Out must stay paired.
        mo_Control.EndSpeedBoost();
        
        mo_ControlledObject.po_VOSoundBank.Play("Ride");
        mo_Control.StopHurt();
        mo_Control.PausePowerups(true);
        mo_StateTimer.Reset();
        mo_AboutToFallOffTimer.Reset();
        // The rider becomes kinematic, and its rigid-body follower is disabled below, because
        // Execute snaps it to Belnono's seat each frame; Out restores both.
        mo_ControlledObject.SetKinematic(true);
		mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono);
		// Forces the spline follower onto the target spline while riding; Out disables this and
		// resyncs the follower.
		mo_Control.SplineFollowerData.EnableForceSplineSystem(SplineType.eTarget);
		mo_ControlledObject.po_Animator.SetBool("Ride", true);
		mo_Control.po_Belnono.po_Animator.SetBool("Ride", true);// need this on the countdown
		mo_Control.po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_RideStart);
        mo_ControlledObject.pi_NumTimesRideBelnono++;
		// Difficulty starts at 1.0 and the ride chrono restarts from zero on every ride.
		mf_CurrentDifficulty = kf_StartDifficulty;
        mo_TimeRiding.Reset();
        mo_TimeRiding.Start();

		mo_ControlledObject.po_RigidBodyFollower.enabled = false;
        pi_CurrentLeanState = 0;
        // The lean starts centered; step 0 maps to the same 0.5 in tap mode.
        mf_CurrentLean = 0.5f;
        mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);

        // The offset is 1 minus the clamped percent of (SelectedDifficulty - 1) over
        // 0..DifficultyForMinimumFallOffBuffer - 1, and it sizes the fall-off buffer below. For
        // example, a percent of 0.25 gives an offset of 0.75, which is a 0.75 s buffer in tap
        // mode.
        float lf_LevelOffset = 1.0f - Tools.ToClampedPercent(GameManager.SelectedDifficulty - 1, 0, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyForMinimumFallOffBuffer - 1);

        // The first lean change waits a fixed time so the player settles before Belnono starts
        // leaning.
        if ( this.mo_Control.pb_RideModeAnalog == true )
        {
            mo_LeanChangeTimer.Start( kf_TimeForFirstLeanAnalog );

            mf_BelnonoLeanSpeed = 0.0f;
            mf_CharacterTargetLean = 0.0f;
            // In analog mode the buffer is interpolated by the offset between the configured
            // minimum and maximum fall-off buffers.
            mf_TimeOnFarAngleBeforeFallOff = Tools.PercentToRange(lf_LevelOffset, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.MinimumFallOffBuffer, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.MaximumFallOffBuffer);

            // The selected difficulty is placed as a percent between two configured difficulty
            // levels, and that percent interpolates both the minimum and maximum lean speed.
            var lf_BelnonoLeanSpeedLevelPercent = Tools.ToClampedPercent(GameManager.SelectedDifficulty, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMinLeanAdjustSpeedAnalog, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMaxLeanAdjustSpeedAnalog);
            mf_BelnonoLeanSpeedMin = Tools.PercentToRange(lf_BelnonoLeanSpeedLevelPercent, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMinDiffAnalog, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMaxDiffAnalog);
            mf_BelnonoLeanSpeedMax = Tools.PercentToRange(lf_BelnonoLeanSpeedLevelPercent, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMinDiffAnalog, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMaxDiffAnalog);
        }
        else
        {
            mo_LeanChangeTimer.Start( kf_TimeForFirstLeanDigital );
            // The tap-mode buffer is the 1 s base scaled by the offset, e.g. 0.5 s at an offset of
            // 0.5.
            mf_TimeOnFarAngleBeforeFallOff = kf_TimeOnFarAngleBeforeFallOffDigital * lf_LevelOffset;
            mi_NumLeansForBelnono = 1;

            var lf_BelnonoLeanSpeedLevelPercent = Tools.ToClampedPercent(GameManager.SelectedDifficulty, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMinLeanAdjustSpeedDigital, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.LevelDiffForMaxLeanAdjustSpeedDigital);
            mf_BelnonoLeanSpeedMin = Tools.PercentToRange(lf_BelnonoLeanSpeedLevelPercent, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMinDiffDigital, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMinLeanSpeedAtMaxDiffDigital);
            mf_BelnonoLeanSpeedMax = Tools.PercentToRange(lf_BelnonoLeanSpeedLevelPercent, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMinDiffDigital, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoMaxLeanSpeedAtMaxDiffDigital);
        }

		// Armed here so the first fall-off check starts with a full buffer.
		mo_AboutToFallOffTimer.Start(mf_TimeOnFarAngleBeforeFallOff);

		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Ride);
        mo_ControlledObject.SetShadowActive(false);

        // Tutorial levels use one fixed lean speed, a longer first delay and the cannot-fall-off
        // flag; other levels skip the tutorial by starting at ke_Done.
        if (((ChaseBelnonoGameManager)(ManagerSingleton<GameManager>.Instance)).IsTutorialLevel)
        {
            mf_BelnonoLeanSpeedMin = mo_Control.pb_RideModeAnalog ? AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialAnalog : AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialDigital;
            mf_BelnonoLeanSpeedMax = mf_BelnonoLeanSpeedMin;
            mo_LeanChangeTimer.Start(kf_TimeForFirstLeanTutorial);
            mo_Control.StatusFlags.SetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_CannotFallOffBelnono);
            me_RideTutorialState = eRideTutorialState.ke_Start;
        }
        else
        {
            me_RideTutorialState = eRideTutorialState.ke_Done;
        }
        // Initial speed; on tutorial levels min equals max, so this is exactly the tutorial speed.
        mf_BelnonoLeanSpeed = UnityEngine.Random.Range(mf_BelnonoLeanSpeedMin, mf_BelnonoLeanSpeedMax);
        ManagerSingleton<CA_HUDData>.Instance.IsRidingTime = true;
        // Started on every ride, although only the ke_GoodJob step updates it.
        mo_TutorialGoodJobTimer.Start(AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.TutorialGoodJobRequiredTimeInCenter);
        return false;
    }

    public override bool Execute()
    {
        // End transition
		if (mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition))
        {
            // During the end sequence the lean eases back to the 0.5 center, and the player stays
            // snapped to Belnono's seat.
            mf_CurrentLean = Tools.MoveToTargetValue(mf_CurrentLean, 0.5f, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanRecenterSpeedEndSequence * Time.deltaTime);
            mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);
			mo_ControlledObject.SetPosition(mo_Control.po_Belnono.CharacterSnapPosition.position);
			mo_ControlledObject.SetRotation(mo_Control.po_Belnono.CharacterSnapPosition.rotation);

            // When the end transition fires, both characters switch to their win animations and
            // powerups stop; until then the lean keeps recentering each frame.
            if (mo_Control.ExecuteTransitions((uint)ChaseBelnonoMCControl.eTransitions.ke_End))
            {
                //We need to tell the chaseObject to play the win animation here.
                mo_ControlledObject.po_Animator.SetBool("Win", true);
                mo_Control.po_Belnono.po_Animator.SetBool("Win", true);
                mo_Control.StopPowerups();
                return false;
            }
            return true;
        }
        // The tutorial step machine runs before normal input. Before ke_GoodJob it is the only
        // thing that changes the lean target, because the input and fall-off blocks below skip the
        // earlier steps.
        if(me_RideTutorialState != eRideTutorialState.ke_Done)
        {
            switch (me_RideTutorialState)
            {
                case eRideTutorialState.ke_Start:
                    // Holds the tutorial speed while waiting out the first-lean delay set in In.
                    mf_BelnonoLeanSpeed = mo_Control.pb_RideModeAnalog ? AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialAnalog : AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.BelnonoLeanSpeedTutorialDigital;
                    mo_LeanChangeTimer.Update(Time.deltaTime);
                    if (mo_LeanChangeTimer.IsDone())
                    {
                        me_RideTutorialState = eRideTutorialState.ke_StartLeanRight;
                    }
                    break;
                case eRideTutorialState.ke_StartLeanRight:
                    // Analog mode gets a positive drift that pushes right; tap mode moves one step
                    // right, to a target of about 0.667.
                    if (mo_Control.pb_RideModeAnalog)
                        mf_BelnonoLeanSpeed = mf_BelnonoLeanSpeedMin;
                    else
                        pi_CurrentLeanState++;
                    me_RideTutorialState = eRideTutorialState.ke_LeaningRight;
                    break;
                case eRideTutorialState.ke_LeaningRight:
                    // Once the lean passes this point, the tutorial prompts the player to correct
                    // to the left.
                    if (mf_CurrentLean >= 0.6656667f)
                    {
                        CA_TutorialManager.Instance.StartTapingLeft();
                        me_RideTutorialState = eRideTutorialState.ke_WaitForTapLeft;
                        break;
                    }
                    break;
                case eRideTutorialState.ke_WaitForTapLeft:
                    // Only the correction the prompt asks for is read: a left tap returns the step
                    // to 0 (target 0.5), and a tilt sets the analog target.
                    if (mo_Control.pb_RideModeAnalog)
                    {
                        mf_CharacterTargetLean = Mathf.Clamp(mo_Control.pf_AccelerometerXPercent, -kf_MaxLeanReadoutValue, kf_MaxLeanReadoutValue);
                        mf_CharacterTargetLean /= kf_MaxLeanReadoutValue;
                    }
                    else if (mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft))
                    {
                        pi_CurrentLeanState = 0;
                    }
                    // Reaching center by either path moves on to the left-lean step.
                    if (mf_CurrentLean <= 0.5f)
                        me_RideTutorialState = eRideTutorialState.ke_StartLeanLeft;
                    break;
                case eRideTutorialState.ke_StartLeanLeft:
                    // Mirrors ke_StartLeanRight with a negative drift, or one step left.
                    if (mo_Control.pb_RideModeAnalog)
                        mf_BelnonoLeanSpeed = -mf_BelnonoLeanSpeedMin;
                    else
                        pi_CurrentLeanState--;
                    me_RideTutorialState = eRideTutorialState.ke_LeaningLeft;
                    break;
                case eRideTutorialState.ke_LeaningLeft:
                    if (mf_CurrentLean <= 0.3343333f)
                    {
                        me_RideTutorialState = eRideTutorialState.ke_WaitForTapRight;
                        CA_TutorialManager.Instance.StartTapingRight();
                    }
                    break;
                // Mirrors ke_WaitForTapLeft with a right tap. Reaching center sets the drift to
                // the rightward minimum speed, hides the prompts and starts the hold-in-center
                // check.
                case eRideTutorialState.ke_WaitForTapRight:
                    if (mo_Control.pb_RideModeAnalog)
                    {
                        mf_CharacterTargetLean = Mathf.Clamp(mo_Control.pf_AccelerometerXPercent, -kf_MaxLeanReadoutValue, kf_MaxLeanReadoutValue);
                        mf_CharacterTargetLean /= kf_MaxLeanReadoutValue;
                    }
                    else if (mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight))
                    {
                        pi_CurrentLeanState = 0;
                    }
                    if (mf_CurrentLean >= 0.5f)
                    {
                        me_RideTutorialState = eRideTutorialState.ke_GoodJob;
                        mf_BelnonoLeanSpeed = mf_BelnonoLeanSpeedMin;
                        CA_TutorialManager.Instance.HideAllWindow();
                    }
                    break;
                case eRideTutorialState.ke_GoodJob:
                    // The timer advances only while the lean is inside 0.22..0.77; outside it
                    // pauses but is not reset.
                    if (mf_CurrentLean >= 0.22f &&
                        mf_CurrentLean <= 0.77f)
                    {
                        // The HUD good-job flag follows whether the lean is inside the band on
                        // this frame.
                        ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = true;
                        mo_TutorialGoodJobTimer.Update(Time.deltaTime);
                        if (mo_TutorialGoodJobTimer.IsDone())
                        {
                            // After the hold, the tutorial hands over to normal riding and
                            // activates the ride timer; ke_WaitForEnd does nothing further inside
                            // the switch.
                            me_RideTutorialState = eRideTutorialState.ke_WaitForEnd;
                            CA_TutorialManager.Instance.StartRiding();
                            ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = false;
                            ((ChaseBelnonoGameManager)(ManagerSingleton<GameManager>.Instance)).IsRideTimerActive = true;
                        }
                    }
                    else
                    {
                        ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = false;
                    }
                    break;
                case eRideTutorialState.ke_WaitForEnd:
                    break;
            }
        }

        // Update the difficulty.
        mo_TimeRiding.Update(Time.deltaTime);
        // Example: 4 seconds of riding gives 1 + 4 * 0.1 = 1.4.
        mf_CurrentDifficulty = kf_StartDifficulty + (mo_TimeRiding.GetTime() * kf_DifficultyIncreasePerSecond);

        // Holds this frame's signed step change from a tap, so the fall-off check can tell whether
        // the tap pushed into the edge; it stays 0 in analog mode and when there is no tap.
        int li_InputValue = 0;
        // Store input in current time frame.
		if (me_RideTutorialState == eRideTutorialState.ke_WaitForEnd || me_RideTutorialState == eRideTutorialState.ke_Done || me_RideTutorialState == eRideTutorialState.ke_GoodJob)
		{
		    if (mo_Control.pb_RideModeAnalog)
		    {
		        mf_CharacterTargetLean = Mathf.Clamp(mo_Control.pf_AccelerometerXPercent, -kf_MaxLeanReadoutValue, kf_MaxLeanReadoutValue);
                mf_CharacterTargetLean /= kf_MaxLeanReadoutValue;
			}
            else
            {
                // A right tap usually moves two steps right. At -2 or -3 the move is random
                // instead: at -3, Random.Range(1, 4) gives 1, 2 or 3, landing on -2, -1 or 0.
                // Right is checked first, so a left tap on the same frame is not read.
                if (mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight))
                {
                    li_InputValue = 1;

                    if (pi_CurrentLeanState < -1)
                        li_InputValue = UnityEngine.Random.Range(1, -pi_CurrentLeanState + 1);
                    else
                        li_InputValue *= 2;

                    pi_CurrentLeanState = Mathf.Min(pi_CurrentLeanState + li_InputValue, ki_NumLeanStates);
                }
                else if (mo_ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft))
                {
                    // Mirrors the right tap: two steps left, or at 2 or 3 a random move; at 3,
                    // Random.Range(-3, 0) gives -3, -2 or -1, landing on 0, 1 or 2.
                    li_InputValue = -1;

                    if (pi_CurrentLeanState > 1)
                        li_InputValue = UnityEngine.Random.Range(-pi_CurrentLeanState, 0);
                    else
                        li_InputValue *= 2;

                    pi_CurrentLeanState = Mathf.Max(pi_CurrentLeanState + li_InputValue, -ki_NumLeanStates);
                }
            }
		}


        
        if (me_RideTutorialState == eRideTutorialState.ke_Done || 
            me_RideTutorialState == eRideTutorialState.ke_WaitForEnd ||
            me_RideTutorialState == eRideTutorialState.ke_GoodJob)
        {
            // eval for fall off.
            if (mf_CurrentLean >= 0.9999f || mf_CurrentLean <= 0.0001f)
            {
                float timeToAdd = 0.0f;
                if (mo_Control.pb_RideModeAnalog == false)
                {
                    // if you aren't trying to move it away from the max angle, penalize the player
                    if ((mf_CurrentLean >= 0.9999f && li_InputValue > 0) ||
                        (mf_CurrentLean <= 0.0001f && li_InputValue < 0))
                    {
                        timeToAdd = kf_BadInputTimePenaly; // penalize this player for not moving off the angle
                    }
                }

                // While the cannot-fall-off flag is set, the timer is restarted before each
                // update, so time at the edge does not build up across frames.
                if (mo_Control.StatusFlags.GetFlag(ChaseBelnonoMCControl.eStatusFlags.ke_CannotFallOffBelnono) == true)
                    mo_AboutToFallOffTimer.Start(mf_TimeOnFarAngleBeforeFallOff);

                // Example: a 0.5 s buffer lasts about 31 frames at 0.016 s each, but two taps into
                // the edge add 0.25 s each and use it up on their own.
                mo_AboutToFallOffTimer.Update(Time.deltaTime + timeToAdd);
                if (mo_AboutToFallOffTimer.IsDone())
                {
                    GetSM().ChangeState(typeof(ChaseBelnonoMCState_Fall));
                }
            }
            else
            {
                // Belnono's lean changes only count down while the lean is away from the edges.
                mo_LeanChangeTimer.Update(Time.deltaTime);
                if (mo_LeanChangeTimer.IsDone())
                {
                    if (mo_Control.pb_RideModeAnalog)
                    {
                        // Analog mode picks a new interval of 2.0..2.5 s and a new random speed.
                        // The push direction flips at each change, and direction true negates the
                        // speed so Belnono pushes left.
                        mo_LeanChangeTimer.Start(UnityEngine.Random.Range(kf_MinTimeForLeanChangeAnalog, kf_MaxTimeForLeanChangeAnalog));
                        mf_BelnonoLeanSpeed = UnityEngine.Random.Range(mf_BelnonoLeanSpeedMin, mf_BelnonoLeanSpeedMax);
                        mb_BelnonoLeanDirection = !mb_BelnonoLeanDirection;
                        if (mb_BelnonoLeanDirection)
                            mf_BelnonoLeanSpeed *= -1.0f;
                    }
                    else
                    {
						// Tap mode picks an interval of 0.5..1.0 s divided by the difficulty, e.g.
						// 0.25..0.5 s at difficulty 2.
						mo_LeanChangeTimer.Start(UnityEngine.Random.Range(kf_MinTimeForLeanChangeDigital, kf_MaxTimeForLeanChangeDigital) * (1.0f / mf_CurrentDifficulty));
	                    mf_BelnonoLeanSpeed = UnityEngine.Random.Range(mf_BelnonoLeanSpeedMin, mf_BelnonoLeanSpeedMax);
	                    // Belnono pushes further in the current lean direction; from center it
	                    // picks a random side.
	                    if (pi_CurrentLeanState > 0)
	                        pi_CurrentLeanState += mi_NumLeansForBelnono;
	                    else if (pi_CurrentLeanState < 0)
	                        pi_CurrentLeanState -= mi_NumLeansForBelnono;
	                    else
	                        pi_CurrentLeanState = Tools.RandomSign();
                    }
                }
                // Any frame spent away from the edges refills the fall-off buffer.
                mo_AboutToFallOffTimer.Start(mf_TimeOnFarAngleBeforeFallOff);
            }
        }

        // Lean based on the state.
		UpdateLean();
		// The HUD indicator shows the lean after this frame's update, and the rider is snapped to
		// the seat after the lean moves.
		ManagerSingleton<CA_HUDData>.Instance.RideIndicatorFactor = mf_CurrentLean;

		mo_ControlledObject.SetPosition(mo_Control.po_Belnono.CharacterSnapPosition.position);
		mo_ControlledObject.SetRotation(mo_Control.po_Belnono.CharacterSnapPosition.rotation);
		return true;
	}
	
	public override void FixedExecute()
	{
		// Each physics step tells Belnono the ride continues and passes Belnono's spline-follower
		// data to the rider's follower through MimeDatas.
		mo_Control.po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_Ride);
		mo_ControlledObject.po_SplineFollowerData.MimeDatas(mo_Control.po_Belnono.po_SplineFollowerData);
    }

    /// <summary>
    /// Moves mf_CurrentLean once per frame from the input set in Execute. It runs after the
    /// fall-off check, so that check sees the previous frame's lean.
    /// </summary>
    private void UpdateLean()
    {
        if (mo_Control.pb_RideModeAnalog)
        {
            
            const float lf_InterpolateSpeed = 2.0f;

            // The pull toward the tilt target (mapped from -1..1 onto the 0..1 lean) scales with
            // the tilt and with Belnono's speed, while Belnono's drift is added unconditionally
            // after it.
            float lf_LeanSpeedToAdd = mf_CharacterTargetLean * mf_BelnonoLeanSpeed * lf_InterpolateSpeed;
            // Example: a full right tilt (target 1) at speed 0.3 moves the lean toward 1.0 at 0.6
            // per second, and the drift then adds 0.3 per second more.
            mf_CurrentLean = Tools.MoveToTargetValue(mf_CurrentLean, 0.5f + 0.5f * mf_CharacterTargetLean, lf_LeanSpeedToAdd * Time.deltaTime);
			mf_CurrentLean += mf_BelnonoLeanSpeed * Time.deltaTime;
			mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);
        }
        else
        {
            // Example: step -2 gives 0.5 + 0.5 * (-2 / 3), about 0.167, and the lean moves toward
            // it at mf_BelnonoLeanSpeed per second.
            float lf_TargetLean = 0.5f + 0.5f * ((float)pi_CurrentLeanState / (float)ki_NumLeanStates);

            mf_CurrentLean = Tools.MoveToTargetValue(mf_CurrentLean, lf_TargetLean, mf_BelnonoLeanSpeed * Time.deltaTime);
			mo_ControlledObject.po_Animator.SetFloat("RideLean", mf_CurrentLean);

            if (((ChaseBelnonoGameManager)(ManagerSingleton<GameManager>.Instance)).IsTutorialLevel)
            {
                // Tutorial hints light the side opposite the lean: past 0.7 asks for a left lean,
                // and below 0.3 asks for a right lean.
                ManagerSingleton<CA_HUDData>.Instance.IsLeanLeftActivated = mf_CurrentLean > 0.7f;
                ManagerSingleton<CA_HUDData>.Instance.IsLeanRightActivated = mf_CurrentLean < 0.3f;
            }
        }
    }

    public override void Out()
    {
        // Out undoes In: powerups resume, forced spline following stops, and the HUD flags,
        // physics, animation bools, collider, riding flag and shadow return to their running
        // values.
        mo_Control.PausePowerups(false);
        mo_Control.SplineFollowerData.DisableForceSplineSystem();
		// This resyncs the spline follower to where the player gets off, because forced spline
		// following kept it on Belnono's track.
		mo_Control.SplineFollowerData.SetNearestPosition(mo_ControlledObject.GetPosition(), 0);   // Set spline position to getting off at your current position
        mo_ControlledObject.ResetModelRotation();
        ManagerSingleton<CA_HUDData>.Instance.IsLeanLeftActivated = false;
        ManagerSingleton<CA_HUDData>.Instance.IsLeanRightActivated = false;
        ManagerSingleton<CA_HUDData>.Instance.IsGoodJobActivated = false;
        mo_ControlledObject.po_RigidBodyFollower.enabled = true;
        ManagerSingleton<CA_HUDData>.Instance.IsRidingTime = false;
        mo_ControlledObject.ResetModelRotation();
        mo_ControlledObject.SetKinematic(false);
        mo_ControlledObject.po_Animator.SetBool("Ride", false);
		mo_Control.po_Belnono.po_Animator.SetBool("Ride", false);
		mo_ControlledObject.SetColliderType(ChaseBelnonoMC.eColliderType.ke_Normal);
		mo_Control.StatusFlags.ClearFlag(ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono);
        mo_ControlledObject.SetShadowActive(true);
		mo_Control.po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_RideStop);
    }
}
