/*
 * Drives the player character in the Belnono chase run. It is a StateMachine subclass that maps
 * transition IDs to states, adds score each frame based on distance to Belnono, and runs timed
 * powerups and a post-hit hurt window. Awake builds every timer from ChaseBelnonoMC_Data and stops
 * it. AttachToControlledObject links the character that all checks, events and physics go through;
 * Start also reads it, so it must be set first. Each unpaused frame Update refreshes the pounce
 * button, score and hurt state, FixedUpdate advances the powerup timers, and LateUpdate flushes
 * the custom messages. A timer that is not done means its effect is active, and pe_CurrentPowerup
 * records the most recently collected powerup.
 */
using System;
using UnityEngine;

public class ChaseBelnonoMCControl : StateMachine
{
	/// <summary>
	/// UpdateHurt turns on the invulnerability effect when the 4.2 s hurt timer passes this mark,
	/// so the effect shows for the last 4.2 - 2.2 = 2 seconds, the span named by
	/// kf_PostHurtInvulnerabilityTime.
	/// </summary>
	public const float kf_TimeAfterHurtToStartInvulnerability = 2.2f;
	public const float kf_PostHurtInvulnerabilityTime = 2f;
	/// <summary>
	/// OnHitCoin multiplies a coin's value by this while the cap multiplier timer runs, so a coin
	/// worth 3 adds 6.
	/// </summary>
	private const int ki_CapMulipierAmount = 2;
	/// <summary>
	/// Number of coins CollectPowerupBigCap adds; the cap multiplier does not apply to it.
	/// </summary>
	private const int ki_BigCapValue = 5;
	
	public ChaseBelnonoMC mo_ControlledObject;
	
	private CustomMessageManager mo_CustomMessageManager;
	/// <summary>
	/// Both messages are built on mo_CustomMessageManager, which LateUpdate updates once per
	/// unpaused frame. They are exposed as TargetPosition and LeanForce.
	/// </summary>
	private CustomMessage<Vector3> mo_FollowTarget;
	private CustomMessage<float> mo_LeanForce;
	
	[SerializeField]
	private Belnono mo_Belnono;
	
	/// <summary>
	/// The character counts as hurt while this timer is not done; Hurt restarts it and StopHurt
	/// ends it.
	/// </summary>
	private Timer mo_HurtTimer;
	
	[SerializeField]
	private Material mo_HurtMaterial;
	
	/// <summary>
	/// Stored here and exposed only through pb_RideModeAnalog and pf_AccelerometerXPercent; no
	/// method in this class reads them.
	/// </summary>
	private bool mb_RideModeAnalog = false;
	private float mf_AccelerometerXPercent = 0f;
	
	/// <summary>
	/// Restarted by a strafe event in UpdateRun; while it runs, FixedUpdateRun derives
	/// mf_TangentialOffset from its progress.
	/// </summary>
	private Timer mo_StrafeTimer;
	
	/// <summary>
	/// Sideways offset passed to the spline follower each fixed tick. It is recomputed from zero
	/// every FixedUpdateRun and is negative for a left strafe.
	/// </summary>
	private float mf_TangentialOffset = 0f;
	private bool mb_StrafeLeft = false;
	
	/// <summary>
	/// A powerup is active exactly while its timer is not done. Collecting one restarts its timer
	/// with a duration taken from ChaseBelnonoMC_Data.
	/// </summary>
	private Timer mo_SpeedBoostTimer;
	private Timer mo_CapMagnetTimer;
	private Timer mo_InvulnerabilityTimer;
	private Timer mo_CapMultiplierTimer;
	
	/// <summary>
	/// Scales only the distance score in UpdateScore; 1 leaves it unchanged. Coin score is not
	/// scaled by it.
	/// </summary>
	private float mf_ScoreMultiplier = 1f;
	
	[SerializeField]
	private ParticlePrefabDictionary _particleDictionaryPrefab;
	/// <summary>
	/// Instance built from the prefab in Awake and parented to this transform; Start gives it the
	/// character's particle snap points.
	/// </summary>
	private ParticlePrefabDictionary _particleDictionary;
	
	/// <summary>
	/// When true, CheckRideBelnono lets the RideBelnono transition fire.
	/// </summary>
	public bool mb_HackRideBelnono;
	
	/// <summary>
	/// Indices into mo_StatusFlags. Several checks read ke_EndTransition and ke_EndSequence
	/// together to stop scoring and hits once the run is ending.
	/// </summary>
	public enum eStatusFlags 
	{
		ke_RidingBelnono 		= 0,	// is this character riding belnono
		ke_FallingOffBelnono 	= 1,	// Is this character currently falling off belnono
		ke_Pouncing 			= 2,	// Is this character currently pouncing on belnono
		ke_EndTransition		= 3,	// Are we transitioning between the run state and the end state
		ke_EndSequence 			= 4,	// We are transitioning into the end and performing some moments before the level ends
		ke_Win					= 5,	// Should be valid at the end only. If ke_EndSequence is valid, did we win or fail to win?
		ke_CannotFallOffBelnono	= 6,	// If by any reason this guy should not fall off Belnono, it is because of this flag.
		ke_Stunned				= 7,	// Basically, player has lost control (movement and inputs)
		ke_Started				= 8,	// Has the run started?
		
		keCount
	};
	
	/// <summary>
	/// Each value is a single bit. ke_All is 65535, all 16 low bits set, but
	/// CheckAndExecuteTransition matches only single values, so a combined mask returns false
	/// there.
	/// </summary>
	public enum eTransitions
	{
		ke_Death		= 1 << 0,		// Can I fall off Belnono?
		ke_End			= 1 << 1,		// Has the player reached the end?
		ke_HitObstacle  = 1 << 2,		// Has the player hit an obstacle?
		ke_Strafe		= 1 << 3,		// Has the player Strafed?
		ke_Jump			= 1 << 4,		// Has the player Jumped?
		ke_Slide		= 1 << 5,		// Has the player Slided?
		ke_Pounce		= 1 << 6,		// Has the player attempted pounce?
		ke_RideBelnono	= 1 << 7,		// Is the player riding Belnono?
		ke_Run			= 1 << 8,		// Pretty basic. Is the player allowed to just run?
		ke_All			= 65535,		// A total of 16 transitions
	};
	
	private Flags<eStatusFlags> mo_StatusFlags = new Flags<eStatusFlags>();
	
	/// <summary>
	/// Most recently collected powerup. Each End method clears it only if it still names that
	/// method's own type, so an expiring older powerup does not wipe a newer one.
	/// </summary>
	private CollectableType me_CurrentPowerup = CollectableType.None;
	
	public ParticlePrefabDictionary ParticleDictionaryPrefab
	{
		get { return _particleDictionaryPrefab; }
	}
	
	public ParticlePrefabDictionary ParticleDictionary
	{
		get { return _particleDictionary; }
		protected set { _particleDictionary = value; }
	}
	
	/// <summary>
	/// Each timer is stopped right after creation, so no hurt window or powerup is active until
	/// something resets it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// 4.2 s hurt window; with kf_TimeAfterHurtToStartInvulnerability this gives 2.2 s without
		// the effect and 2 s with it.
		mo_HurtTimer = new Timer(4.2f);
		mo_HurtTimer.Stop();

		DebugTools.Assert(mo_HurtMaterial != null, string.Format("ChaseBelnonoMC {0} has no mo_HurtMaterial\n", DebugTools.GetHierarchy(gameObject)));
		
		mo_StrafeTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeTime);
		mo_StrafeTimer.Stop();
		
		mo_SpeedBoostTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostTime);
		mo_SpeedBoostTimer.Stop();

		mo_CapMagnetTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.CapMagnetTime);
		mo_CapMagnetTimer.Stop();
		
		mo_InvulnerabilityTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.InvulnerabilityTime);
		mo_InvulnerabilityTimer.Stop();
		
		mo_CapMultiplierTimer = new Timer(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.CapMultiplierTime);
		mo_CapMultiplierTimer.Stop();
		
		// Both inputs are off here, so the computed state matches the initial false and no
		// particle call is made. This matters because ParticleDictionary is only created a few
		// lines below.
		UpdateInvulnerabilityEffectState();
		
		DebugTools.Assert(ParticleDictionaryPrefab != null, string.Format(" {0} has no ParticleDictionaryPrefab\n", DebugTools.GetHierarchy(gameObject)));
		
		ParticleDictionary = Tools.CreateAndAttachToObject(ParticleDictionaryPrefab, transform);
		
		// The manager is created before the two messages because their constructors take it.
		mo_CustomMessageManager = new CustomMessageManager();
		mo_FollowTarget = new CustomMessage<Vector3>(mo_CustomMessageManager);
		mo_LeanForce = new CustomMessage<float>(mo_CustomMessageManager);
	}

	protected override void Start()
	{
		base.Start();
		
		// Reads ControlledObject, so the controlled character must already be set when Start runs.
		ParticleDictionary.SetSnapPoints(ControlledObject.po_ParticleSnapPoints.GeneratedDictionary);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public ChaseBelnonoMC ControlledObject
	{
		get { return mo_ControlledObject; }
	}
	
	/// <summary>
	/// The handlers are removed from the previous character before switching, so one object never
	/// holds two subscriptions and the old one stops feeding coins and collectables here.
	/// </summary>
	public void AttachToControlledObject(ChaseBelnonoMC ao_ControlledObject)
	{
		if(mo_ControlledObject != null)
		{
			mo_ControlledObject.OnHitCoin -= OnHitCoin;
			mo_ControlledObject.OnHitCollectable -= OnHitCollectable;
		}
		mo_ControlledObject = ao_ControlledObject;
		// Parents this control under the new character's transform.
		Tools.AttachObjectToTarget(transform, ao_ControlledObject.transform);
		
		if(mo_ControlledObject != null)
		{
			mo_ControlledObject.OnHitCoin += OnHitCoin;
			mo_ControlledObject.OnHitCollectable += OnHitCollectable;
		}
	}
	
	public CustomMessage<Vector3> TargetPosition
	{
		get { return mo_FollowTarget; }
	}

	public CustomMessage<float> LeanForce
	{
		get { return mo_LeanForce; }
	}

	public Belnono po_Belnono
	{
		get { return mo_Belnono; }
		set { mo_Belnono = value; }
	}

	public Flags<eStatusFlags> StatusFlags
	{ 
		get { return mo_StatusFlags; }
	}

	public float pf_ScoreMultiplier
	{
		get { return mf_ScoreMultiplier; }
		set { mf_ScoreMultiplier = value; }
	}

	private Timer po_HurtTimer
	{
		get { return mo_HurtTimer; }
		set { mo_HurtTimer = value; }
	}
	
	public Material po_HurtMaterial
	{
		get { return mo_HurtMaterial; }
	}

	public bool pb_RideModeAnalog
	{
		get { return mb_RideModeAnalog; }
		set { mb_RideModeAnalog = value; }
	}
	public float pf_AccelerometerXPercent
	{
		get { return mf_AccelerometerXPercent; }
		set { mf_AccelerometerXPercent = value; }
	}

	public CollectableType pe_CurrentPowerup
	{
		get { return me_CurrentPowerup; }
		protected set { me_CurrentPowerup = value; }
	}
	
	private Timer po_SpeedBoostTimer
	{
		get { return mo_SpeedBoostTimer; }
		set { mo_SpeedBoostTimer = value; }
	}
	private Timer po_CapMagnetTimer
	{
		get { return mo_CapMagnetTimer; }
		set { mo_CapMagnetTimer = value; }
	}
	private Timer po_InvulnerabilityTimer
	{
		get { return mo_InvulnerabilityTimer; }
		set { mo_InvulnerabilityTimer = value; }
	}
	private Timer po_CapMultiplierTimer
	{
		get { return mo_CapMultiplierTimer; }
		set { mo_CapMultiplierTimer = value; }
	}

	protected override void Update()
	{
		base.Update();
		
		// The base update still runs while paused, but pounce, score and hurt logic are frozen.
		if(GameFlowManager.IsPaused())
			return;

		UpdatePounceButtonState();

		// Distance score stops once the end transition or end sequence begins.
		if(!StatusFlags.GetFlag(eStatusFlags.ke_EndSequence) && !StatusFlags.GetFlag(eStatusFlags.ke_EndTransition))
		{
			UpdateScore(Time.deltaTime);
		}

		if(IsHurt())
		{
			UpdateHurt(Time.deltaTime);
		}
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if(GameFlowManager.IsPaused())
			return;
		
		FixedUpdatePowerups();
	}
	
	protected override void LateUpdate()
	{
		base.LateUpdate();
		
		if(GameFlowManager.IsPaused())
			return;
		
		// Run in LateUpdate so the messages are flushed after this frame's Update logic has set
		// them.
		mo_CustomMessageManager.Update();
	}
	
	//--------------------------------------
	// Universa Transitions
	//--------------------------------------
	
	public override bool CheckAndExecuteTransition(int au16_TransitionID)
	{
		// Matches one transition bit at a time; any value not listed, including masks with several
		// bits, falls through to false.
		switch(au16_TransitionID)
		{
		case (int)eTransitions.ke_Death: 		return CheckAndExecuteTransition_Death();
		case (int)eTransitions.ke_End: 			return CheckAndExecuteTransition_End();
		case (int)eTransitions.ke_HitObstacle: 	return CheckAndExecuteTransition_HitObstacle();
		case (int)eTransitions.ke_Jump: 		return CheckAndExecuteTransition_Jump();
		case (int)eTransitions.ke_Slide: 		return CheckAndExecuteTransition_Slide();
		case (int)eTransitions.ke_Strafe: 		return CheckAndExecuteTransition_Strafe();
		case (int)eTransitions.ke_Pounce: 		return CheckAndExecuteTransition_Pounce();
		case (int)eTransitions.ke_RideBelnono: 	return CheckAndExecuteTransition_RideBelnono();
		case (int)eTransitions.ke_Run: 			return CheckAndExecuteTransition_Run();
		}
		
		return false;
	}
	
	public bool CheckDeath()
	{
		return false;
	}
	public virtual bool CheckAndExecuteTransition_Death()
	{
		if(CheckDeath())
		{
		}
		
		return false;
	}

	public bool CheckEnd()
	{
		// The End transition follows ke_EndSequence, so whoever sets that flag sends the machine
		// to ChaseBelnonoMCState_End on the next check.
		return StatusFlags.GetFlag(eStatusFlags.ke_EndSequence);
	}
	public virtual bool CheckAndExecuteTransition_End()
	{
		if(CheckEnd())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_End));
		}
		return false;
	}

	public bool CheckHitObstacle()
	{
		// A hit is ignored while the run is ending, while already hurt, or while the
		// invulnerability powerup runs. Because of the IsHurt term, the whole 4.2 s hurt window
		// also prevents a second hit.
		return !StatusFlags.GetFlag(eStatusFlags.ke_EndTransition) && !StatusFlags.GetFlag(eStatusFlags.ke_EndSequence) && ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_Hit) && !IsHurt() && !IsPowerupActiveInvulnerability();
	}
	public virtual bool CheckAndExecuteTransition_HitObstacle()
	{
		if(CheckHitObstacle())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_HitObstacle));
		}
		return false;
	}
	
	public bool CheckJump()
	{
		return ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_Jump);
	}
	public virtual bool CheckAndExecuteTransition_Jump()
	{
		if(CheckJump())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_Jump));
		}
		return false;
	}
	
	public bool CheckSlide()
	{
		return ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_Slide);
	}
	public virtual bool CheckAndExecuteTransition_Slide()
	{
		if(CheckSlide())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_Slide));
		}
		return false;
	}
	
	public bool CheckStrafe()
	{
		return false;
	}
	public virtual bool CheckAndExecuteTransition_Strafe()
	{
		if(CheckStrafe())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_Strafe));
		}
		return false;
	}
	
	public bool CheckPounce()
	{
		// Unlike the other checks, the tap event is read from the character itself rather than
		// from its event receiver.
		return CanPounce() && ControlledObject.CheckEvent(ChaseBelnonoMC.eEvents.ke_BelnonoTapped);
	}
	public virtual bool CheckAndExecuteTransition_Pounce()
	{
		if(CheckPounce())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_Pounce));
		}
		return false;
	}
	
	public bool CheckRideBelnono()
	{
		return mb_HackRideBelnono;
	}
	public virtual bool CheckAndExecuteTransition_RideBelnono()
	{
		if(CheckRideBelnono())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_RideBelnono));
		}
		return false;
	}
	
	public bool CheckRun()
	{
		// Run becomes allowed as soon as the character has spline follower data.
		return (SplineFollowerData != null);
	}
	public virtual bool CheckAndExecuteTransition_Run()
	{
		if(CheckRun())
		{
			return ChangeState(typeof(ChaseBelnonoMCState_Run));
		}
		return false;
	}
	
	public float GetDistanceToBelnono()
	{
		// Straight-line distance in world space, with no projection onto the spline.
		return (po_Belnono.GetPosition() - ControlledObject.GetPosition()).magnitude;
	}

	public SplineFollowerData SplineFollowerData
	{
		get { return ControlledObject.po_SplineFollowerData; }
	}
	
	public void UpdatePounceButtonState()
	{
		// Updated every unpaused frame so the HUD pounce button tracks CanPounce.
		ManagerSingleton<CA_HUDData>.Instance.IsPounceActivated = CanPounce();
	}
	
	public bool CanPounce()
	{
		// Pounce needs Belnono to allow it, the character not riding, stunned or falling off, and
		// the game manager in a playable phase. The cast assumes the GameManager singleton is a
		// ChaseBelnonoGameManager.
		return po_Belnono.StatusFlags.GetFlag(Belnono.eStatusFlags.ke_CanPounce) &&
			   !StatusFlags.GetFlag(eStatusFlags.ke_RidingBelnono) &&
			   !StatusFlags.GetFlag(eStatusFlags.ke_Stunned) &&
			   !StatusFlags.GetFlag(eStatusFlags.ke_FallingOffBelnono) &&
			   ((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsInPlayableGamePhase();
	}
	
	//--------------------------------------
	// Hurt State
	//--------------------------------------

	public void StopHurt()
	{
		mo_HurtTimer.Stop();
	}
	
	public void Hurt()
	{
		// Restarting the timer opens a fresh 4.2 s hurt window even if one is already running.
		mo_HurtTimer.Reset();
	}
	
	public void UpdateHurt(float af_DeltaTime)
	{
		if(!mo_HurtTimer.IsDone())
		{
			// Elapsed time is read before the update so the code can tell whether the 2.2 s mark
			// is crossed during this frame. For example, 2.18 s plus a delta of 0.03 s gives 2.21
			// s, so the effect turns on once.
			float lf_TimeElapsed = mo_HurtTimer.GetTimeElapsed();
			mo_HurtTimer.Update(af_DeltaTime);
			
			if(lf_TimeElapsed < kf_TimeAfterHurtToStartInvulnerability &&
			   mo_HurtTimer.GetTimeElapsed() > kf_TimeAfterHurtToStartInvulnerability)
			{
				mb_HurtEffectOn = true;
				UpdateInvulnerabilityEffectState();
			}
			
			// When the window ends, the hurt flag drops. The effect still stays on if the
			// invulnerability powerup timer is running, because UpdateInvulnerabilityEffectState
			// also checks that timer.
			if(mo_HurtTimer.IsDone())
			{
				mb_HurtEffectOn = false;
				UpdateInvulnerabilityEffectState();
			}
		}
	}
	
	public bool IsHurt()
	{
		return !mo_HurtTimer.IsDone();
	}

	//--------------------------------------
	// Update run
	//--------------------------------------
	
	public void UpdateScore(float af_DeltaTime)
	{
		// No distance score is earned outside the playable phase or in tutorial levels.
		if(((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsInPlayableGamePhase() && !((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel)
		{
			float lf_distanceScalar = Tools.ToClampedPercent(GetDistanceToBelnono(), AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForMaxScore, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.DistanceFromBelnonoForMinScore);
			// Squaring and subtracting from 1 bends the curve. A clamped percent of 0 gives 1, 0.5
			// gives 0.75 and 1 gives 0, so the scalar falls slowly at first and steeply toward the
			// far end.
			lf_distanceScalar = 1 - lf_distanceScalar*lf_distanceScalar;
			// Both terms are per-second rates: the constant rate plus a value placed in the
			// Min..Max range by the scalar. The line below turns the rate into points by
			// multiplying by delta time and the score multiplier.
			float lf_ScoreToAdd = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.ConstantScorePerSecond + Tools.PercentToRange(lf_distanceScalar, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MinScorePerSecond, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MaxScorePerSecond);
			GameData.Instance.AddDistanceScore(pf_ScoreMultiplier * lf_ScoreToAdd * af_DeltaTime);
		}
	}
	
	public void UpdateRun()
	{
		mo_ControlledObject.po_Animator.SetFloat("Moving Speed",mo_ControlledObject.RunSpeed);

		// Either strafe event restarts the strafe timer. The direction comes from the left event,
		// so if both fire in one frame, left wins.
		if(ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft) || ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeRight))
		{
			mo_StrafeTimer.Reset();
			mb_StrafeLeft = ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft);
		}
		
		if(ControlledObject.po_EventReceiver.CheckEvent(ChaseBelnonoMCEventList.eEvents.ke_CollisionWithBelnono))
		{
			// Touching Belnono sends Belnono a speed boost event.
			po_Belnono.po_EventReceiver.SendEvent(BelnonoEventList.eEvents.ke_SpeedBoost);
		}
	}
	
	/// <summary>
	/// The strafe offset has three phases over the strafe timer. It eases during the first
	/// StrafeInTimePercent of the time, holds at StrafeDistance in the middle, and eases again
	/// while the time left is under StrafeOutTimePercent. The result is negated for a left strafe.
	/// </summary>
	public void FixedUpdateRun()
	{
		mf_TangentialOffset = 0;
		if(!mo_StrafeTimer.IsDone())
		{
			if(mo_StrafeTimer.GetPercentTimeElapsed() <= AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeInTimePercent)
			{
				mf_TangentialOffset = Equations.EaseOutQuad(1 - mo_StrafeTimer.GetPercentTimeElapsed(), 0, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeDistance, 1 - AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeInTimePercent);
			}
			else if(mo_StrafeTimer.GetPercentTimeLeft() < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeOutTimePercent)
			{
				mf_TangentialOffset = Equations.EaseOutQuad(mo_StrafeTimer.GetPercentTimeLeft(), 0, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeDistance, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeOutTimePercent);
			}
			else
			{
				mf_TangentialOffset = AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.StrafeDistance;
			}
			
			if(mb_StrafeLeft)
			{
				mf_TangentialOffset *= -1;
			}
			
			// The timer advances after the offset is computed, so the first tick of a strafe uses
			// zero elapsed time.
			mo_StrafeTimer.Update(Time.fixedDeltaTime);
		}
		else
		{
			mf_TangentialOffset = 0;
		}
		
		
		// RunSpeed moves toward TopSpeed by at most acceleration times the fixed delta each tick.
		// The stored value never includes the boost, so the boost cannot compound from tick to
		// tick.
		ControlledObject.RunSpeed = Tools.MoveToTargetValue(ControlledObject.RunSpeed, ControlledObject.TopSpeed, ControlledObject.GetAcceleration()*Time.fixedDeltaTime);
		
		float lf_ExtraSpeedMultiplier = 1;
		if(IsPowerupActiveSpeedBoost())
		{
			// The boost only scales the speed passed to the spline follower below, not RunSpeed
			// itself.
			lf_ExtraSpeedMultiplier = GetSpeedBoostMultiplier();
		}
		mo_ControlledObject.SplineFollowerPhysic.FixedExecute(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.FollowNodeDistance, mo_ControlledObject.RunSpeed*lf_ExtraSpeedMultiplier, mo_ControlledObject.po_RigidBody, true, mf_TangentialOffset);
	}

	private void OnHitCoin(Coin coin)
	{
		// The coin value is cast to int before the multiplier, so any fraction is dropped first.
		int li_Value = (int)coin.Value;
		if(IsPowerupActiveCapMultiplier())
		{
			li_Value*=ki_CapMulipierAmount;
		}
		
		GameData.Instance.AddCoins(li_Value);
		if(!((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel)
		{
			// The flat per-coin score ignores both the cap multiplier and pf_ScoreMultiplier, and
			// is skipped in tutorial levels.
			GameData.Instance.AddScore(AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.CoinScoreDuringRun);
		}
		coin.Collect();
	}
	
	private void OnHitCollectable(Collectable collectable)
	{
		// Matching is on the exact runtime type, so a subclass of a powerup type matches no
		// branch. Every collectable is still collected at the end, even if no branch handled it.
		if(collectable.GetType() == typeof(PowerupSpeedBoost))
		{
			Debug.Log("CollectPowerupSpeedBoost\n");
			CollectPowerupSpeedBoost((PowerupSpeedBoost)collectable);
		}
		else if(collectable.GetType() == typeof(PowerupInvulnerability))
		{
			Debug.Log("PowerupInvulnerability\n");
			CollectPowerupInvulnerability((PowerupInvulnerability)collectable);
		}
		else if(collectable.GetType() == typeof(PowerupCapMultiplier))
		{
			Debug.Log("PowerupCapMultiplier\n");
			CollectPowerupCapMultiplier((PowerupCapMultiplier)collectable);
		}
		else if(collectable.GetType() == typeof(PowerupCapMagnet))
		{
			Debug.Log("PowerupCapMagnet\n");
			CollectPowerupCapMagnet((PowerupCapMagnet)collectable);
		}
		else if(collectable.GetType() == typeof(PowerupTimeBonus))
		{
			Debug.Log("PowerupTimeBonus\n");
			CollectPowerupTimeBonus((PowerupTimeBonus)collectable);
		}
		else if(collectable.GetType() == typeof(PowerupBigCap))
		{
			Debug.Log("PowerupBigCap\n");
			CollectPowerupBigCap((PowerupBigCap)collectable);
		}
		
		collectable.Collect();
	}
	
	public void FixedUpdatePowerups()
	{
		// No powerup timer advances while the character rides Belnono, so all powerups are held in
		// place for the ride.
		if(!StatusFlags.GetFlag(eStatusFlags.ke_RidingBelnono))
		{
			// Speed boost and magnet are updated only while running, so their End methods run
			// once, on the tick they expire. The invulnerability and multiplier timers below are
			// updated every tick, and their End methods run on every tick where they are done.
			if(!po_SpeedBoostTimer.IsDone())
			{
				po_SpeedBoostTimer.Update(Time.fixedDeltaTime);
				if(po_SpeedBoostTimer.IsDone())
				{
					EndSpeedBoost();
				}
			}
			if(!po_CapMagnetTimer.IsDone())
			{
				po_CapMagnetTimer.Update(Time.fixedDeltaTime);
				if(po_CapMagnetTimer.IsDone())
				{
					EndPowerupCapMagnet();
				}
			}
			po_InvulnerabilityTimer.Update(Time.fixedDeltaTime);
			if(po_InvulnerabilityTimer.IsDone())
			{
				EndPowerupInvulnerability();
			}
			po_CapMultiplierTimer.Update(Time.fixedDeltaTime);
			if(po_CapMultiplierTimer.IsDone())
			{
				EndPowerupCapMultiplier();
			}
		}
	}
	
	/// <summary>
	/// Sets the HUD pause flag and switches the visuals of active powerups. The timers themselves
	/// are not touched here, and the speed boost is not included.
	/// </summary>
	public void PausePowerups(bool pause)
	{
		ManagerSingleton<CA_HUDData>.Instance.IsPowerupPaused = pause;
		
		if(IsPowerupActiveInvulnerability())
		{
			PausePowerupInvulnerability(pause);
		}
		if(IsPowerupActiveCapMultiplier())
		{
			PausePowerupCapMultiplier(pause);
		}
		if(IsPowerupActiveCapMagnet())
		{
			PausePowerupCapMagnet(pause);
		}
	}
	
	/// <summary>
	/// Ends invulnerability, cap multiplier and magnet. The speed boost is left running, and
	/// IsAnyPowerupActive likewise ignores it.
	/// </summary>
	public void StopPowerups()
	{
		if(IsPowerupActiveInvulnerability())
		{
			EndPowerupInvulnerability();
		}
		if(IsPowerupActiveCapMultiplier())
		{
			EndPowerupCapMultiplier();
		}
		if(IsPowerupActiveCapMagnet())
		{
			EndPowerupCapMagnet();
		}
	}
	
	public bool IsAnyPowerupActive()
	{
		return IsPowerupActiveInvulnerability() || IsPowerupActiveCapMultiplier() || IsPowerupActiveCapMagnet();
	}
	
	/// <summary>
	/// Only one powerup is reported, checked in the order speed boost, invulnerability, cap
	/// multiplier, magnet. The result is 0 when none is active.
	/// </summary>
	public float GetPercentPowerupLeft()
	{
		float lf_Return = 0;
		if(IsPowerupActiveSpeedBoost())
		{
			lf_Return = po_SpeedBoostTimer.GetPercentTimeLeft();
		}
		else if(IsPowerupActiveInvulnerability())
		{
			lf_Return = po_InvulnerabilityTimer.GetPercentTimeLeft();
		}
		else if(IsPowerupActiveCapMultiplier())
		{
			lf_Return = po_CapMultiplierTimer.GetPercentTimeLeft();
		}
		else if(IsPowerupActiveCapMagnet())
		{
			lf_Return = po_CapMagnetTimer.GetPercentTimeLeft();
		}
		return lf_Return;
	}
	
	//--------------------------------------
	// Speed Boost Powerup
	//--------------------------------------

	public void CollectPowerupSpeedBoost(PowerupSpeedBoost ao_Powerup)
	{
		mo_SpeedBoostTimer.Reset();
		ControlledObject.po_SoundBank.Play("PowerupSpeedBoost");
		ParticleDictionary.Play("SpeedBoost");

		// Replaces whatever powerup was current, even one whose timer still runs.
		pe_CurrentPowerup = CollectableType.SpeedBoost;
	}
	
	public void HackSpeedBoost()
	{
		// The powerup argument is not read by CollectPowerupSpeedBoost, so null is accepted.
		CollectPowerupSpeedBoost(null);
	}
	
	/// <summary>
	/// The multiplier eases up from 1 during the first SpeedBoostInTimePercent of the boost, holds
	/// at 1 + SpeedBoostSpeedMultiplier, and eases back over the last SpeedBoostOutTimePercent.
	/// With SpeedBoostSpeedMultiplier 0.5, the hold phase runs at 1.5 times RunSpeed.
	/// </summary>
	public float GetSpeedBoostMultiplier()
	{
		float lf_Multiplier = 1;
		if(po_SpeedBoostTimer.GetPercentTimeElapsed() <= AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostInTimePercent)
		{
			lf_Multiplier = Equations.EaseOutQuad(1 - po_SpeedBoostTimer.GetPercentTimeElapsed(), 1, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostSpeedMultiplier, 1 - AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostInTimePercent);
		}
		else if(po_SpeedBoostTimer.GetPercentTimeLeft() < AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostOutTimePercent)
		{
			lf_Multiplier = Equations.EaseOutQuad(po_SpeedBoostTimer.GetPercentTimeLeft(), 1, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostSpeedMultiplier, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostOutTimePercent);
		}
		else
		{
			lf_Multiplier = 1 + AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.SpeedBoostSpeedMultiplier;
		}
		return lf_Multiplier;
	}
	
	public bool IsPowerupActiveSpeedBoost()
	{
		return !po_SpeedBoostTimer.IsDone();
	}
	
	public void EndSpeedBoost()
	{
		po_SpeedBoostTimer.Stop();

		ParticleDictionary.Stop("SpeedBoost");

		if(pe_CurrentPowerup == CollectableType.SpeedBoost)
		{
			pe_CurrentPowerup = CollectableType.None;
		}
	}

	//--------------------------------------
	// Invulnerability Powerup
	//--------------------------------------

	public void HackInvulnerability()
	{
		CollectPowerupInvulnerability(null);
	}

	public void CollectPowerupInvulnerability(PowerupInvulnerability ao_Powerup)
	{
		po_InvulnerabilityTimer.Reset();		
		// The loop started here is stopped by EndPowerupInvulnerability or by pausing.
		ControlledObject.po_SoundBank.PlayLoop("PowerupInvulnerability");

		pe_CurrentPowerup = CollectableType.Invulnerability;
		UpdateInvulnerabilityEffectState();
	}
	
	public void EndPowerupInvulnerability()
	{
		po_InvulnerabilityTimer.Stop();
		ControlledObject.po_SoundBank.Stop("PowerupInvulnerability");

		if( pe_CurrentPowerup == CollectableType.Invulnerability)
		{
			pe_CurrentPowerup = CollectableType.None;
		}
		// Re-evaluates the effect rather than stopping it, so a hurt window still in its last 2 s
		// keeps the particles on.
		UpdateInvulnerabilityEffectState();
	}
	
	public bool IsPowerupActiveInvulnerability()
	{
		return !po_InvulnerabilityTimer.IsDone();
	}

	/// <summary>
	/// mb_HurtEffectOn is set by UpdateHurt. mb_InvulnerabilityEffectActive remembers whether the
	/// Invulnerability particles were last played or stopped.
	/// </summary>
	private bool mb_HurtEffectOn = false;
	private bool mb_InvulnerabilityEffectActive = false;

	/// <summary>
	/// The effect is wanted while either the hurt effect or the invulnerability timer is on.
	/// Particles change only when that wanted state differs from the remembered one, so repeated
	/// calls do not replay them.
	/// </summary>
	private void UpdateInvulnerabilityEffectState()
	{
		bool lb_Active = mb_HurtEffectOn || !po_InvulnerabilityTimer.IsDone();
		
		if(lb_Active != mb_InvulnerabilityEffectActive)
		{
			if(lb_Active)
			{
				// Turn on:
				ParticleDictionary.Play("Invulnerability");
			}
			else
			{
				// Turn off:
				ParticleDictionary.Stop("Invulnerability");
			}
			
			mb_InvulnerabilityEffectActive = lb_Active;
		}
	}
	
	private void PausePowerupInvulnerability(bool pause)
	{
		// Plays or stops the sound and particles directly, without changing
		// mb_InvulnerabilityEffectActive.
		if(pause)
		{
			ControlledObject.po_SoundBank.Stop("PowerupInvulnerability");

			ParticleDictionary.Stop("Invulnerability");
		}
		else
		{
			ControlledObject.po_SoundBank.PlayLoop("PowerupInvulnerability");
			ParticleDictionary.Play("Invulnerability");
		}
	}

	//--------------------------------------
	// Cap Multiplier Powerup
	//--------------------------------------

	public void HackMultiplier()
	{
		CollectPowerupCapMultiplier(null);
	}

	public void CollectPowerupCapMultiplier(PowerupCapMultiplier ao_Powerup)
	{
		po_CapMultiplierTimer.Reset();
		ControlledObject.po_SoundBank.Play("PowerupCapMultiplier");

		pe_CurrentPowerup = CollectableType.CoinMultiplier;
	}
	
	public void EndPowerupCapMultiplier()
	{
		po_CapMultiplierTimer.Stop();
		if(pe_CurrentPowerup == CollectableType.CoinMultiplier)
		{
			pe_CurrentPowerup = CollectableType.None;
		}
	}
	
	public bool IsPowerupActiveCapMultiplier()
	{
		return !po_CapMultiplierTimer.IsDone();
	}
	
	private void PausePowerupCapMultiplier(bool pause)
	{
	}

	//--------------------------------------
	// Magnet Powerup
	//--------------------------------------

	public void HackMagnet()
	{
		CollectPowerupCapMagnet(null);
	}

	public void CollectPowerupCapMagnet(PowerupCapMagnet ao_Powerup)
	{
		po_CapMagnetTimer.Reset();
		// The character also receives the collect call, and EndPowerupCapMagnet passes the end on
		// to it.
		ControlledObject.CollectPowerupCapMagnet(ao_Powerup);

		pe_CurrentPowerup = CollectableType.Magnet;	
		ParticleDictionary.Play("CapMagnet");
		ControlledObject.po_SoundBank.Play("PowerupCapMagnet");
	}
	
	public void EndPowerupCapMagnet()
	{
		po_CapMagnetTimer.Stop();
		ControlledObject.EndPowerupCapMagnet();
		if(pe_CurrentPowerup == CollectableType.Magnet)
		{
			pe_CurrentPowerup = CollectableType.None;
		}
		ParticleDictionary.Stop("CapMagnet");
	}
	
	public bool IsPowerupActiveCapMagnet()
	{
		return !po_CapMagnetTimer.IsDone();
	}
	
	private void PausePowerupCapMagnet(bool pause)
	{
		if (pause)
		{
			ParticleDictionary.Stop("CapMagnet");
		}
		else
		{
			ParticleDictionary.Play("CapMagnet");
		}
	}

	//--------------------------------------
	// Time Bonus Collectable
	//--------------------------------------
	
	public void CollectPowerupTimeBonus(PowerupTimeBonus ao_Powerup)
	{
		ControlledObject.po_SoundBank.Play("PowerupTimeBonus");
		(ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).AddTime(ao_Powerup.TimeBonus);
	}
	
	//--------------------------------------
	// Big Cap Collectable
	//--------------------------------------
	
	public void CollectPowerupBigCap(PowerupBigCap ao_Powerup)
	{
		ControlledObject.po_SoundBank.Play("PowerupBigCap");
		// Adds five coins with no score. The cap multiplier does not apply, unlike in OnHitCoin.
		GameData.Instance.AddCoins(ki_BigCapValue);
	}

	public override void Reset()
	{
		base.Reset();

		// Resets the character, the current powerup and every status flag. The powerup and hurt
		// timers are left as they are.
		ControlledObject.Reset();
		pe_CurrentPowerup = CollectableType.None;
		StatusFlags.ClearAllFlags();
	}
}
