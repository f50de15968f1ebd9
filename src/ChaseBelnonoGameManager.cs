/*
 * Runs one round of the Belnono chase minigame: it builds the main character and Belnono on
 * generated track, moves them through a per-frame state machine from the start countdown to the
 * end screens, and scores the run. Awake creates the character, control and controller objects and
 * keeps them inactive. Start hooks the spawn callbacks and starts a coroutine that waits for the
 * TrackGenerator, calls Reinit to place both characters and start the timers, and then activates
 * everything; only then does Update run. During play, a game timer running out means a loss, and a
 * ride timer running out while riding means a win. Once the near-end flag is set, no more item
 * spawns are allowed. Tuning values are read per frame from the JSON difficulty table, indexed by
 * _difficultyLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChaseBelnonoGameManager : GameManager
{
	public const bool HackEasyRiding = false;
	public const bool HackStopRideTimer = false;
	public const bool HackStopGameTimer = false;
	public const bool HackBelnonoDoesNotSpeedBurstForHalfTheGame = false;

	/// <summary>
	/// Setting true also tells the TrackGenerator to disable its no-ending block; setting false
	/// only stores the flag. While it is true, both spawn request callbacks refuse every request.
	/// </summary>
	public bool IsNearEndGame
	{
		get
		{
			return _isNearEndGame;
		}
		set
		{
			if( value )
			{
				ManagerSingleton<TrackGenerator>.Instance.DisableNoEndingBlock();
			}
			
			_isNearEndGame = value;
		}
	}
	
	public bool IsTutorialLevel
	{
		get
		{
			return _isTutorialLevel;
		}
		set
		{
			_isTutorialLevel = value;
		}
	}

	/// <summary>
	/// Static, so the value is kept when this manager is destroyed and a level is reloaded;
	/// ConfirmEndTutorial reads it to choose where to go after the tutorial.
	/// </summary>
	public static bool IsTutorialFromMenu
	{
		get
		{
			return _isTutorialFromMenu;
		}
		set
		{
			_isTutorialFromMenu = value;
			Debug.Log( string.Format( "IsTutorialFromMenu {0}\n", _isTutorialFromMenu ) );
		}
	}

	private static bool _isTutorialFromMenu = false;
	
	/// <summary>
	/// The setter copies the value to the HUD data, so the HUD's ride timer display follows it.
	/// Reinit sets it to false for the tutorial level and to true otherwise.
	/// </summary>
	public bool IsRideTimerActive
	{
		get
		{
			return _isRideTimerActive;
		}
		set
		{
			_isRideTimerActive = value;
			ManagerSingleton<CA_HUDData>.Instance.IsRideTimerActive = _isRideTimerActive;
		}
	}
	
	public GameObject[] pto_VictoryGameObjects
	{
		get
		{
			return mto_VictoryGameObjects;
		}
	}
	
	public GameObject[] pto_LoseGameObjects
	{
		get
		{
			return mto_LoseGameObjects;
		}
	}
	
	public GameObject[] pto_EndGameGameObjects
	{
		get
		{
			return mto_EndGameGameObjects;
		}
	}

	/// <summary>
	/// Picks the win or fail distance from _win. That field is false until an end state sets it, so
	/// before the end a read returns the fail distance (35).
	/// </summary>
	public float EndSequenceStartBreakingDistance
	{
		get
		{
			return _win ? _endWinSequenceStartBreakingDistance : _endFailSequenceStartBreakingDistance;
		}
	}
	
	public float EndFailSequenceEndBreakingDistance
	{
		get
		{
			return _endFailSequenceEndBreakingDistance;
		}
	}
	
	/// <summary>
	/// Like the getters below, this indexes DifficultyLevels by _difficultyLevel. That field is
	/// only copied from SelectedDifficulty in Reinit, so a read before Reinit uses entry 0.
	/// </summary>
	public float GetObstacleSpawnPercent()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ObstacleSpawnPercent;
	}
	
	public float GetGameTime()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].GameTime;
	}
	
	/// <summary>
	/// Adds a random offset of up to TimeToRideBelnonoVariation to the base ride time, with a sign
	/// from Tools.RandomSign(). For example, with a base of 10, a drawn range value of 1.5 and a
	/// sign of -1, the result is 8.5. A new value is drawn on every call, and Reinit calls this
	/// once per run.
	/// </summary>
	public float GetTimeToRideBelnono()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].TimeToRideBelnono +
			Tools.RandomSign() * Random.Range( 0f, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].TimeToRideBelnonoVariation );
	}
	
	public float GetMainCharacterTopSpeed()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].MainCharacterTopSpeed;
	}
	
	public float GetBelnonoSpeedDifference()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].BelnonoSpeedDifferenceFactor;
	}

	public float GetBelnonoRideDifficulty()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].BelnonoRideDifficulty;
	}

	public float GetArhieGrabTimer()
	{
		return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].BelnonoGrabTimer;
	}
	
	/// <summary>
	/// Star indices 0, 1 and 2 map to the one-, two- and three-star score thresholds. Any other
	/// index returns 0.
	/// </summary>
	public int GetScoreForStar( int star )
	{
		switch ( star )
		{
		case 0 : return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ScoreForOneStar;
		case 1 : return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ScoreForTwoStar;
		case 2 : return AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DifficultyLevels[_difficultyLevel].ScoreForThreeStar;
		default: return 0;
		}

	}
	
	/// <summary>
	/// Walks from the three-star threshold down and returns the first one that the truncated score
	/// reaches. With thresholds 100/200/300, a score of 250.9 becomes 250: it fails 300, meets 200
	/// and returns 2. A score under 100 returns 0.
	/// </summary>
	public int GetStarCountForScore( float score )
	{
		for ( int i = 2; i >= 0; --i )
		{
			if ( GetScoreForStar( i ) <= (int) score )
			{
				return i + 1;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// True only after the TrackGenerator's EndCallBack has fired for this run. Reinit clears it.
	/// </summary>
	protected bool IsFinished()
	{
		return _isTrackGeneratorSpawnEndingBlock;
	}
	
	public ChaseBelnonoMC GetMainCharacter()
	{
		return _chaseBelnonoMCController.Control.ControlledObject;
	}
	
	public ChaseBelnonoMCController GetMainCharacterController()
	{
		return _chaseBelnonoMCController;
	}

	/// <summary>
	/// Creates the three main-character objects and wires them together, and keeps everything
	/// hidden until the track is ready. Interaction with other managers is left to Start.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		_timerTickAudioSample = ManagerSingleton<AudioManager>.Instance.GetAudioSample( "SFX.UI.GameManager.TimerTick.FX_UI_Timer_01" );

		// The forced-tutorial override has to run before IsTutorialLevel is computed on the next
		// line, or the flag would follow the stored difficulty.
		if ( _isTutorialForced )
		{
			SelectedDifficulty = 0;
		}

		IsTutorialLevel = ( SelectedDifficulty == 0 );

		_stateTimer = new Timer();
		_gameTimer = new Timer();
		_rideTimer = new Timer();

		_chaseBelnonoMCController = Instantiate( mo_ChaseBelnonoMCControllerPrefab ) as ChaseBelnonoMCController;
		_chaseBelnonoMCControl = Instantiate( mo_ChaseBelnonoMCControlPrefab ) as ChaseBelnonoMCControl;
		// The character prefab is picked by casting SelectedCharacter to int, so
		// _chaseBelnonoMCPrefabs must be in the same order as that enum.
		ChaseBelnonoMC chaseBelnonoMC = Instantiate( _chaseBelnonoMCPrefabs[ (int) SelectedCharacter ] ) as ChaseBelnonoMC;
		
		// These objects stay inactive until ActivateObjectNow. The controller is not registered;
		// it is switched off separately below and switched on only when the start countdown ends.
		RegisterGameObject( _chaseBelnonoMCControl.gameObject );
		RegisterGameObject( chaseBelnonoMC.gameObject );
		RegisterGameObject( BelnonoControl.gameObject );
		
		// Links the controller to the control and the control to the character. GetMainCharacter
		// reads back through this chain, so it only works after these two calls.
		_chaseBelnonoMCController.AttachToControl( _chaseBelnonoMCControl );
		_chaseBelnonoMCControl.AttachToControlledObject( chaseBelnonoMC );

		// Turns off physics collisions on the c_Object layer, against the environment and against
		// other c_Object objects. The setting is global to the Physics engine, not limited to this
		// manager.
		Physics.IgnoreLayerCollision( LayerMask.NameToLayer( "c_Object" ), LayerMask.NameToLayer( "c_Environment" ) );
		Physics.IgnoreLayerCollision( LayerMask.NameToLayer( "c_Object" ), LayerMask.NameToLayer( "c_Object" ) );

		_chaseBelnonoMCController.gameObject.SetActive( false );

		// The loading screen can poll IsTrackGeneratorLoaded through this delegate. It reports
		// ready only after the generator exists and ActivateObjectNow has run.
		LoadingScreen.CallBackLoadingScreen += new LoadingScreen.LoadingDelegate( IsTrackGeneratorLoaded );
	}

	/// <summary>
	/// Runs after Awake. It hides the game timer in the tutorial, caches the HUD and camera,
	/// subscribes to the static spawn events and starts the wait for the track generator.
	/// IsNearEndGame is set to false here, which only stores the flag.
	/// </summary>
	protected void Start()
	{
		ManagerSingleton<CA_HUDData>.Instance.IsGameTimerVisible = !IsTutorialLevel;

		_HUD = ManagerSingleton<UIManager>.Instance as CA_UIManager;
		_chaseBelnonoCamera = ChaseBelnonoCameraManager.Instance;

		SimpleObjectSpawnable.CanSpawnRequest += new SimpleObjectSpawnable.SpawnRequest(RequestSpawnableSpawn);
		MultiCollectableSpawner.CanSpawnRequest += new MultiCollectableSpawner.SpawnRequest(RequestMultiCollectableSpawnerSpawn);

		RegisterGameObject( ChaseBelnonoCameraManager.Instance.gameObject );
		
		IsNearEndGame = false;
		
		StartCoroutine( WaitForTrackGeneratorLoading() );
	}
	
	/// <summary>
	/// Unsubscribes from the static spawn events, so they no longer call into a destroyed manager.
	/// Removing a new delegate instance works because C# compares delegates by target and method.
	/// It also stops the timer tick sound if it is playing.
	/// </summary>
	void OnDestroy()
	{
		SimpleObjectSpawnable.CanSpawnRequest -= new SimpleObjectSpawnable.SpawnRequest(RequestSpawnableSpawn);
		MultiCollectableSpawner.CanSpawnRequest -= new MultiCollectableSpawner.SpawnRequest(RequestMultiCollectableSpawnerSpawn);

		if (_timerTickAudioSample != null)
		{
			if (_timerTickAudioSample.IsPlaying() == true)
			{
				_timerTickAudioSample.Stop();
			}
		}
	}

	protected override void Reload()
	{
		StartGame();
	}

	/// <summary>
	/// Resets all per-run state and places both characters at their starting blocks. The order
	/// matters: _difficultyLevel must be set before InitLevel and the timer getters, and InitLevel
	/// must run before GetStartingBlock and GetStartingBlockMC index its PathElementsObjects.
	/// </summary>
	protected override void Reinit()
	{
		base.Reinit();

		IsTutorialLevel = ( SelectedDifficulty == 0 );

		// Takes a snapshot of the cumulative score before the run, so the tally screen has the
		// starting total.
		CA_TallyScreen.sLastTotalPoints = GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore;

		ManagerSingleton<AudioManager>.Instance.PlayMusic( "Music.Game.Run.MU_ChaseBelnono_Loop", true, false );

		// Cleared so that IsFinished stays false until the generator signals the new run's ending
		// block.
		_isTrackGeneratorSpawnEndingBlock = false;
		
		_state = eState.ke_Start;
		_stateTimer.Start( AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DelayBeforeGameStart );
		
		GameData.Instance.ResetMinigameData();
		
		// Every difficulty getter reads this field, so the later GetGameTime, GetTimeToRideBelnono
		// and top speed calls use the new difficulty.
		_difficultyLevel = SelectedDifficulty;
		
		_chaseBelnonoCamera.TargetControl = _chaseBelnonoMCControl;
		
		ManagerSingleton<TrackGenerator>.Instance.InitLevel( 16777215, _difficultyLevel );

		_chaseBelnonoMCControl.StatusFlags.ClearAllFlags();
		_chaseBelnonoMCControl.Reset();
		_chaseBelnonoMCControl.RestartStateMachine();
		_chaseBelnonoMCControl.ControlledObject.po_SplineFollowerData.Reinit();

		BelnonoControl.ControlledObject.StatusFlags.ClearAllFlags();
		BelnonoControl.Reset();
		BelnonoControl.RestartStateMachine();
		BelnonoControl.ControlledObject.po_SplineFollowerData.Reinit();

		// The tutorial runs without the ride timer and hands control to the tutorial manager.
		// Other levels show the stage popup and turn the ride timer on.
		if ( IsTutorialLevel )
		{
			IsRideTimerActive = false;
			CA_TutorialManager.Instance.StartTutorial();
		}
		else
		{
			MessagePopup.ShowPopup( "CA_Message_Stage", null, SelectedDifficulty );
			IsRideTimerActive = true;
		}
		
		BelnonoControl.ControlledObject.CachedRigidbody.velocity = Vector3.zero;
		_chaseBelnonoMCControl.ControlledObject.ResetModelRotation();
		_chaseBelnonoMCControl.ControlledObject.SetKinematic( false );

		_chaseBelnonoMCControl.ControlledObject.po_Animator.SetBool("Ride", false);
		BelnonoControl.ControlledObject.po_Animator.SetBool("Ride", false);		

		_chaseBelnonoMCControl.ControlledObject.SetColliderType( ChaseBelnonoMC.eColliderType.ke_Normal );


		// Each character follows its own spline type, starting at a serialized path index into the
		// freshly initialised track.
		BelnonoControl.po_SplineFollowerData.Init( SplineType.eTarget, GetStartingBlock(), 0 );
		_chaseBelnonoMCControl.SplineFollowerData.Init( SplineType.eMainCharacter, GetStartingBlockMC(), 0);

		// Turns off physical collision between the main character and Belnono, then gives each
		// control a reference to the other.
		_chaseBelnonoMCControl.ControlledObject.IgnoreCollisionWith( BelnonoControl.ControlledObject.Collider, true );
		_chaseBelnonoMCControl.po_Belnono = BelnonoControl.ControlledObject;
		BelnonoControl.MainCharacterControl = _chaseBelnonoMCControl;
				
		Vector3 belnonoPosition = BelnonoControl.po_SplineFollowerData.GetNextPosition(0f);
		BelnonoControl.ControlledObject.SetPosition( belnonoPosition );
		Vector3 MCPosition = _chaseBelnonoMCControl.SplineFollowerData.GetNextPosition(0f);
		_chaseBelnonoMCControl.ControlledObject.SetPosition( MCPosition );

		// If the two characters spawn less than 2 units apart, Belnono is moved further along his
		// spline so the run does not begin already in contact.
		if ( ( belnonoPosition - MCPosition ).magnitude < 2 )
		{
			belnonoPosition = BelnonoControl.po_SplineFollowerData.GetNextPosition(3f);
			BelnonoControl.ControlledObject.SetPosition( belnonoPosition );
		}

		// Points the main character at the spline position one unit ahead, so the run starts
		// facing along the track.
		Vector3 nextMCPosition = _chaseBelnonoMCControl.SplineFollowerData.GetNextPosition(1f);
		_chaseBelnonoMCControl.ControlledObject.SetRotation( Quaternion.LookRotation( nextMCPosition - MCPosition ) );
		
		// Both timers start here, but they only advance in the ke_Game state under the conditions
		// checked in Update.
		_gameTimer.Start( GetGameTime() );
		_rideTimer.Start( GetTimeToRideBelnono() );
		
		ManagerSingleton<CA_HUDData>.Instance.GameTimerRatio = 1;
		ManagerSingleton<CA_HUDData>.Instance.ClockStarted = false;
		
		_chaseBelnonoMCControl.ControlledObject.TopSpeed = GetMainCharacterTopSpeed();
		// Belnono's top speed is always the main character's top speed minus a difficulty-based
		// difference. Update lowers it further near the end of the clock.
		BelnonoControl.ControlledObject.TopSpeed = GetMainCharacterTopSpeed() - GetBelnonoSpeedDifference();
		
		_chaseBelnonoCamera.StartCamera();
		
		BecomeTransparentWhenBehindMC.sCameraTransform = _chaseBelnonoCamera.transform;
		BecomeTransparentWhenBehindMC.sMainCharacterTransform = _chaseBelnonoMCControl.ControlledObject.transform;
		DissapearWhenRidingBelnono.sMainCharacter = _chaseBelnonoMCControl;
		Collectable.sMainCharacter = _chaseBelnonoMCControl;
		
		_stateTimer.Reset();
		
		// The controller stays inactive through the start countdown. The ke_Start state turns it
		// on when the countdown ends.
		_chaseBelnonoMCController.gameObject.SetActive( false );

		ManagerSingleton<CA_HUDData>.Instance.UpdateHUD();
	}

	/// <summary>
	/// Undoes what the end states did: it stops the tick sound, shows both characters again (the
	/// skip path hides them) and hides every victory, lose and end-game object. It also clears both
	/// end-game override flags, so the next Update cannot end the game again.
	/// </summary>
	public void RestartToCleanUp()
	{
		_timerTickAudioSample.Stop();

		_chaseBelnonoMCControl.ControlledObject.SetActive( true );
		BelnonoControl.ControlledObject.SetActive( true );

		// Deactivate all victory/lose gameobjects
		if ( pto_VictoryGameObjects != null && pto_VictoryGameObjects.Length > 0 )
		{
			foreach ( GameObject go in pto_VictoryGameObjects )
			{
				if ( go != null )
				{
					go.SetActive( false );
				}
			}
		}
		
		if ( pto_LoseGameObjects != null && pto_LoseGameObjects.Length > 0 )
		{
			foreach ( GameObject go in pto_LoseGameObjects )
			{
				if ( go != null )
				{
					go.SetActive( false );
				}
			}
		}
		
		if ( pto_EndGameGameObjects != null && pto_EndGameGameObjects.Length > 0 )
		{
			foreach ( GameObject go in pto_EndGameGameObjects )
			{
				if ( go != null )
				{
					go.SetActive( false );
				}
			}
		}
		
		HackVictory = false;
		HackEndGame = false;
	}

	/// <summary>
	/// Each frame it does shared timekeeping, then runs the _state switch. Nothing runs, not even
	/// base.Update, until ActivateObjectNow has set _isActivated.
	/// </summary>
	protected override void Update()
	{
		if ( !_isActivated )
		{
			return;
		}
		
		base.Update();
		
		// An inspector toggle that erases the save once and then clears itself.
		if ( _hackEraseSave )
		{
			GameData.ResetSave();
			_hackEraseSave = false;
		}
		
		// break if game is pause state
		if ( GameFlowManager.IsPaused() )
		{
			return;
		}

		// Splits the game time into ExoticToSpawnCount + 1 equal slices and asks for the exotic
		// whose index matches the current slice. With 3 exotics and 60% elapsed, floor(0.6 * 4) =
		// 2. In the tutorial the game timer is never updated, so this index stays fixed.
		float percentTimeElapsed = _gameTimer.GetPercentTimeElapsed();
		if ( percentTimeElapsed < 1 )
		{
			if ( ManagerSingleton<TrackGenerator>.Instance.ExoticToSpawnCount != 0 )
			{
				ManagerSingleton<TrackGenerator>.Instance.SpawnExoticRequestedIndex = Mathf.FloorToInt( percentTimeElapsed * ( ManagerSingleton<TrackGenerator>.Instance.ExoticToSpawnCount + 1 ) );
			}
		}

		// Applies only during the last 30 seconds; before that Belnono keeps the top speed set in
		// Reinit. The game timer is frozen while riding or pouncing, so the slowdown freezes too.
		if ( _gameTimer.GetTimeLeft() < kTimeLeftToStartSlowingDownBelnono )
		{
			float currentBelnonoTopSpeed = GetMainCharacterTopSpeed() - GetBelnonoSpeedDifference();
			// Belnono loses 1% of his base top speed for each second below 30 seconds left. With 10
			// seconds left and a base of 20, the reduction is 20*0.01*20 = 4, so his top speed
			// becomes 16. At 0 seconds left the reduction reaches 30%.
			float currentTopSpeedReduction = ( kTimeLeftToStartSlowingDownBelnono - _gameTimer.GetTimeLeft() ) * kBelnonoPercentTopSpeedReductionPerSecondAfterTimeLeftToStartSlowingDownBelnono * currentBelnonoTopSpeed;
			BelnonoControl.ControlledObject.TopSpeed = currentBelnonoTopSpeed - currentTopSpeedReduction;
		}
		
		// Powerup cooldown timers advance on every unpaused frame, whatever the state.
		UpdatePowerupTimers( Time.deltaTime );
		
		// The HackEndGame toggle jumps straight into the skip transition, and HackVictory sets the
		// outcome. The toggle clears itself, so this fires once.
		if ( HackEndGame )
		{
			_state = eState.ke_SkippingTransitionIn;
			_timerTickAudioSample.Stop();
			_win = HackVictory;
			IsNearEndGame = true;
			HackEndGame = false;
		}

		// Near-end is set when less than 15 seconds of game time or less than 5 seconds of ride
		// time remain. Once set, only RestartLevel clears it, which keeps further spawns and
		// no-ending blocks off.
		if ( !IsNearEndGame )
		{
			if ( _gameTimer.GetTimeLeft() < kGameTimeLeftToStopSpawnNoEndingBlocks || _rideTimer.GetTimeLeft() < kRideTimeLeftToStopSpawnNoEndingBlocks )
			{
				IsNearEndGame = true;
			}
		}

		if ( _chaseBelnonoMCControl != null )
		{
			ManagerSingleton<CA_HUDData>.Instance.CurrentPowerup = _chaseBelnonoMCControl.pe_CurrentPowerup;
			ManagerSingleton<CA_HUDData>.Instance.PercentPowerupLeft = _chaseBelnonoMCControl.GetPercentPowerupLeft();
		}
		
		// update state machine
		switch ( _state )
		{
		case eState.ke_Start:
			if ( !IsTutorialLevel )
			{
				// Outside the tutorial, Belnono cannot be caught during the start phase. ke_Game
				// clears this flag once half the game time has passed.
				BelnonoControl.ControlledObject.StatusFlags.SetFlag( Belnono.eStatusFlags.ke_Uncatchable );
			}
			
			// The countdown runs on the state timer, which Reinit started with
			// DelayBeforeGameStart. The main character's shadow points up and Belnono's shadow is
			// off until the countdown ends.
			_stateTimer.Update( Time.deltaTime );
			
			_chaseBelnonoMCController.Control.ControlledObject.ShadowPointUp();
			BelnonoControl.ControlledObject.SetShadowActive( false );

			ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = true;
			
			// When the countdown ends, input is enabled through the controller, the HUD clock
			// starts, the stage popup closes and both shadows go back to normal play.
			if ( _stateTimer.IsDone() )
			{
				_chaseBelnonoMCController.gameObject.SetActive( true );
				_state = eState.ke_Game;
				ManagerSingleton<CA_HUDData>.Instance.ClockStarted = true;

				MessagePopup.CloseCurrentPopup();
				_chaseBelnonoMCController.Control.ControlledObject.ShadowPointDown();
				BelnonoControl.ControlledObject.SetShadowActive( true );
			}
			else
			{
				// Both checks below compare the state timer with delays from the data. In the
				// tutorial, Belnono is sent off screen at one delay, and both characters get
				// ke_Started at the other, which can be before the countdown ends.
				if ( IsTutorialLevel && _stateTimer.JustPassedTimeElapsed( AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.TutorialDelayBeforeBelnonoMoveOffScreen ) )
				{
					BelnonoControl.ControlledObject.IsNeededOffScreen = true;
				}
				
				if ( _stateTimer.JustPassedTimeElapsed( AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.DelayToStartRunningAtStart ) )
				{
					_chaseBelnonoMCControl.StatusFlags.SetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_Started );
					BelnonoControl.ControlledObject.StatusFlags.SetFlag( Belnono.eStatusFlags.ke_Started );
				}
			}
			
			break;
			
		case eState.ke_Game:
			ManagerSingleton<CA_HUDData>.Instance.GameTimerRatio = _gameTimer.GetPercentTimeLeft();
			ManagerSingleton<CA_HUDData>.Instance.RideTimerRatio = _rideTimer.GetPercentTimeLeft();
			
			// The tutorial never updates the game timer, so it has no time-out loss. It only
			// starts the tap-to-ride step once the main character can pounce.
			if ( IsTutorialLevel )
			{
				if ( CA_TutorialManager.Instance.IsTapToRideActivated && _chaseBelnonoMCControl.CanPounce() )
				{
					CA_TutorialManager.Instance.StartTapToRide();
				}
				
				// spawn new element
				if ( MustSpawnNextBlock( BelnonoControl.po_SplineFollowerData ) )
				{
					ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement( MustDeleteFirstBlock() );
				}
			}
			else
			{
				// update score multiplier
				UpdateScoreMultiplier( Time.deltaTime );
				
				// The game clock stops while the main character is riding or pouncing, and the
				// tick sound stops with it.
				if ( !_chaseBelnonoMCControl.StatusFlags.GetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono ) && !_chaseBelnonoMCControl.StatusFlags.GetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_Pouncing ) )
				{
					_gameTimer.Update( Time.deltaTime );

					// With a 60 second game, Belnono becomes catchable after 30 seconds of
					// unfrozen clock, that is once 50% of the time is left.
					if ( _gameTimer.GetPercentTimeLeft() <= kf_TimeLeftPercentToBelnonoCatchable )
					{
						BelnonoControl.ControlledObject.StatusFlags.ClearFlag( Belnono.eStatusFlags.ke_Uncatchable );
					}
					
					if (  _timerTickAudioSample.IsPlaying() == false && _gameTimer.GetTimeLeft() < kTimeLeftToStartTimerSound )
					{
						_timerTickAudioSample.Play();
					}
				}
				else
				{
					_timerTickAudioSample.Stop();
				}
				
				// The time-out loss moves to the end transition and sends a fail analytics event.
				if ( _gameTimer.IsDone() )
				{
					_win = false;
					_state = eState.ke_EndTransitionIn;
					_timerTickAudioSample.Stop();
					ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.GameManager.TimerOut").Play();
					AnalyticsEvent.SendGameAction( GameManager.GetMinigameName( CurrentMinigame ), "fail", "out of time", string.Empty, SelectedDifficulty );
				}
			}
			
			// The ride timer only runs while the main character is riding. In the tutorial it also
			// waits until the tutorial turns riding time on.
			if ( IsRideTimerActive )
			{
				if ( _chaseBelnonoMCControl.StatusFlags.GetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_RidingBelnono ) )
				{
					if ( !IsTutorialLevel || CA_TutorialManager.Instance.IsRidingTimeActivated )
					{
						// alreadyTired is read before the update, so the tired particles switch on
						// only on the frame the threshold is crossed. With a threshold of 0.25,
						// going from 0.26 to 0.24 switches them on once.
						bool alreadyTired = _rideTimer.GetPercentTimeLeft() <= AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.PercentBelnonoRideTimeForTiredEffect;
						_rideTimer.Update( Time.deltaTime );
						
						if ( !alreadyTired && _rideTimer.GetPercentTimeLeft() <= AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.PercentBelnonoRideTimeForTiredEffect )
						{
							BelnonoControl.ControlledObject.po_TiredParticles.SetActive( true );
						}

						// Running out the ride timer while riding is the win condition. It sets
						// near-end and flags both characters for the end transition straight away.
						if( _rideTimer.IsDone()  || HackEndGame )
						{
							_win = true;
							IsNearEndGame = true;
							_timerTickAudioSample.Stop();
							_state = eState.ke_EndTransitionIn;
							
							_chaseBelnonoMCControl.StatusFlags.SetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition );
							BelnonoControl.ControlledObject.StatusFlags.SetFlag( Belnono.eStatusFlags.ke_EndTransition );
						}
					}
				}
			}
			
			// spawn new element
			if ( MustSpawnNextBlock( BelnonoControl.po_SplineFollowerData ) )
			{
				ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement( MustDeleteFirstBlock() );
			}
			
			break;
			
		// Lasts one frame. It hides the HUD, disables input, flags both characters, asks the
		// generator to attach an end level after Belnono's current path, shows the win or loss
		// popup and moves to ke_EndTransition.
		case eState.ke_EndTransitionIn:
			_HUD.HideWindow( "HUD" );
			ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = false;
			
			_chaseBelnonoMCController.gameObject.SetActive( false );
			
			_chaseBelnonoMCControl.StatusFlags.SetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_EndTransition );
			BelnonoControl.ControlledObject.StatusFlags.SetFlag( Belnono.eStatusFlags.ke_EndTransition );
			
			// stop track generator
			ManagerSingleton<TrackGenerator>.Instance.AddEndLevelAsSoonAsPossible( BelnonoControl.ControlledObject.po_SplineFollowerData.GetPath(), 1 );
			
			_stateTimer.Start( kTempEndTransitionTime );
			_state = eState.ke_EndTransition;
			
			if ( _win )
			{
				MessagePopup.ShowPopup( "CA_Message_GotHim", null );
				ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.GameManager.GotHim").Play();
			}
			else
			{
				MessagePopup.ShowPopup( "CA_Message_HeGotAway", null );
			}
			
			break;
			
		case eState.ke_EndTransition:
			// Until EndCallBack reports the ending block, track keeps spawning as in play. Once it
			// has, this state waits for the braking condition below.
			if ( IsFinished() == false )
			{
				// not near end so keep generating
				if ( MustSpawnNextBlock( BelnonoControl.po_SplineFollowerData ) )
				{
					ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement( MustDeleteFirstBlock() );
				}
			}
			else
			{
				// The end sequence starts only when the main character is on the last generated
				// block and Belnono is within the braking distance of the end of his spline. A win
				// uses a braking distance of 20 and a loss uses 35.
				if (
				    _chaseBelnonoMCControl.SplineFollowerData.GetPath() == ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[ ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count - 1 ]
				    && BelnonoControl.po_SplineFollowerData.GetSpline().GetMaxSplineDistance() - BelnonoControl.po_SplineFollowerData.SplineDistance < EndSequenceStartBreakingDistance
				    )
				{
					// Skips ke_SkippingTransition and goes straight to the end screens. Camera
					// updates are switched off before the win or fail camera starts.
					_state = eState.ke_EndGameScreensIn;
					_chaseBelnonoMCControl.StatusFlags.SetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_EndSequence );
					BelnonoControl.ControlledObject.DisableFX();
					BelnonoControl.ControlledObject.StatusFlags.SetFlag( Belnono.eStatusFlags.ke_EndSequence );
					ChaseBelnonoCameraManager.Instance.DisableUpdate();
					
					if ( _win )
					{
						ChaseBelnonoCameraManager.Instance.StartCameraWin();
						_chaseBelnonoMCControl.StatusFlags.SetFlag( ChaseBelnonoMCControl.eStatusFlags.ke_Win );
						BelnonoControl.ControlledObject.StatusFlags.SetFlag( Belnono.eStatusFlags.ke_Win );
						ManagerSingleton<AudioManager>.Instance.PlayMusic( "Music.Game.Win.MU_MonsU_Victory_Jingle", true, false );
					}
					else
					{
						ManagerSingleton<AudioManager>.Instance.PlayMusic( "Music.Game.Lose.MU_MonsU_Fail_Jingle", true, false );
						ChaseBelnonoCameraManager.Instance.StartCameraFail();
					}
				}
			}
			
			break;
			
		// Reached only from the HackEndGame toggle. It hides the HUD, plays the jingle, plays
		// every victory tween in its set direction, shows the skip objects and waits for
		// kTempSkipTransitionTime (1 second).
		case eState.ke_SkippingTransitionIn:
			_HUD.HideWindow( "HUD" );
			
			// Play end jingle
			if ( _win )
			{
				ManagerSingleton<AudioManager>.Instance.PlayMusic( "Music.Game.Win.MU_MonsU_Victory_Jingle", true, false );
			}
			else
			{
				ManagerSingleton<AudioManager>.Instance.PlayMusic( "Music.Game.Lose.MU_MonsU_Fail_Jingle", true, false );
			}
			
			_chaseBelnonoMCController.gameObject.SetActive( false );
			
			foreach( UITweenInfo uiTweenInfo in mto_VictoryUITweens )
			{
				uiTweenInfo.mo_Tweener.Play( uiTweenInfo.mb_Direction );
			}
			
			if ( mto_SkipTransitionGameObjects != null && mto_SkipTransitionGameObjects.Length > 0 )
			{
				foreach ( GameObject go in mto_SkipTransitionGameObjects )
				{
					if ( go != null )
					{
						go.SetActive( true );
					}
				}
			}
			
			_stateTimer.Start( kTempSkipTransitionTime );
			_state = eState.ke_SkippingTransition;
			
			break;
			
		case eState.ke_SkippingTransition:
			_stateTimer.Update( Time.deltaTime );
			
			if ( _stateTimer.IsDone() )
			{
				_state = eState.ke_SkippingTransitionOut;
			}
			
			break;
			
		// Shows the victory or lose objects by outcome, plus the end-game objects, and hides both
		// characters. RestartToCleanUp undoes all of this.
		case eState.ke_SkippingTransitionOut:
			if ( _win )
			{
				if ( pto_VictoryGameObjects != null && pto_VictoryGameObjects.Length > 0 )
				{
					foreach ( GameObject go in pto_VictoryGameObjects )
					{
						if ( go != null )
						{
							go.SetActive( true );
						}
					}
				}
			}
			else
			{
				if ( pto_LoseGameObjects != null && pto_LoseGameObjects.Length > 0 )
				{
					foreach ( GameObject go in pto_LoseGameObjects )
					{
						if ( go != null )
						{
							go.SetActive( true );
						}
					}
				}
			}
			
			if ( pto_EndGameGameObjects != null && pto_EndGameGameObjects.Length > 0 )
			{
				foreach ( GameObject go in pto_EndGameGameObjects )
				{
					if ( go != null )
					{
						go.SetActive( true );
					}
				}
			}
			
			// remove belnono and MC
			_chaseBelnonoMCControl.ControlledObject.SetActive( false );
			BelnonoControl.ControlledObject.SetActive( false );
			_state = eState.ke_EndGameScreensIn;
			
			break;
			
		// Lasts one frame. EndGame records the run and scores once, the tally screen is shown
		// outside the tutorial, and a 3 second timer starts for the tutorial complete screen.
		case eState.ke_EndGameScreensIn:

			EndGame( _win );

			MessagePopup.CloseCurrentPopup();

			if ( IsTutorialLevel )
			{
			}
			else
			{
				_HUD.ShowTallyScreen();
			}
			
			_stateTimer.Start(kf_DelayToShowTutorialCompleteScreen);

			_state = eState.ke_EndGameScreens;
			break;
			
		case eState.ke_EndGameScreens:
			// Once the 3 second timer is done, the outer IsDone check fails on later frames, so
			// the tutorial complete screen and the save happen only once.
			if ( IsTutorialLevel )
			{
				if ( _stateTimer.IsDone() == false )
				{
					_stateTimer.Update( Time.deltaTime );
					if ( _stateTimer.IsDone())
					{
						CA_TutorialManager.Instance.StartTutorialComplete();
						GameData.Save();
					}
				}
			}
			
			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// Polled through the loading screen delegate hooked up in Awake.
	/// </summary>
	private bool IsTrackGeneratorLoaded()
	{
		return ManagerSingleton<TrackGenerator>.IsValid() && _isActivated;
	}

	/// <summary>
	/// Creates the difficulty's TrackGenerator from Resources if none exists yet, and waits to the
	/// end of the frame for it to become valid. It then hooks EndCallBack, preloads the level and
	/// calls Reinit. ActivateObjectNow comes last, so objects are positioned before they are shown
	/// and before Update starts working.
	/// </summary>
	protected IEnumerator WaitForTrackGeneratorLoading()
	{
		if ( !ManagerSingleton<TrackGenerator>.IsValid() )
		{
			GameObjectTools.InstanciateFromRessource< TrackGenerator >( string.Format( "CA_TrackGenerator/TrackGenerator{0}", SelectedDifficulty ) );

			yield return new WaitForEndOfFrame();
		}

		ManagerSingleton<TrackGenerator>.Instance.EndCallBack += new System.Action( EndCallBack );
		ManagerSingleton<TrackGenerator>.Instance.PreloadLevel( false );

		Reinit();
		ActivateObjectNow();
	}

	/// <summary>
	/// Indexes the generator's current block list with the serialized start index, so the index
	/// must exist after InitLevel.
	/// </summary>
	public PathComponent GetStartingBlock()
	{
		return ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[ _pathIndexToBelnonoStart ];
	}

	public PathComponent GetStartingBlockMC()
	{
		return ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[ _pathIndexToMCStart ];
	}

	/// <summary>
	/// Decides whether the follower's path, always Belnono's here, is close enough to the newest
	/// end of the generated block list to need another block.
	/// </summary>
	public bool MustSpawnNextBlock( SplineFollowerData splineFollowerData )
	{
		if (splineFollowerData.IsPath(null))
		{
			Debug.Log("Invalid Path Component");
			return false;
		}

		// If the look-ahead window reaches back past Belnono's starting block, the track is too
		// short to search, so a block is spawned right away.
		if (_lastBlockReverseIndex + _pathIndexToBelnonoStart >= ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count)
		{
			return true;
		}

		int pathIndex = 0;
		foreach (PathComponent pc in ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects)
		{
			if (splineFollowerData.IsPath(pc))
			{
				// A spawn is due when Belnono's path is one of the last _lastBlockReverseIndex
				// blocks. With 8 blocks and an index of 2, that means he is on block 6 or block 7.
				return pathIndex >= ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count - _lastBlockReverseIndex;
			}

			++pathIndex;
		}

		// If Belnono's path is not in the list at all, a spawn is still requested.
		return true;
	}

	/// <summary>
	/// The oldest block is removed only when the main character is on neither of the first two
	/// blocks, so the block under the player is never deleted. The list needs at least two entries.
	/// </summary>
	public bool MustDeleteFirstBlock()
	{
		return !_chaseBelnonoMCControl.SplineFollowerData.IsPath( ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[ 0 ] ) && 
			!_chaseBelnonoMCControl.SplineFollowerData.IsPath( ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[ 1 ] );
	}
	
	/// <summary>
	/// Answers SimpleObjectSpawnable requests. Nothing spawns once near-end is set. Obstacles pass
	/// a random roll, so with ObstacleSpawnPercent 0.3 about 30% of obstacle requests succeed;
	/// every other type is always allowed.
	/// </summary>
	public bool RequestSpawnableSpawn( ItemType itemType )
	{
		if ( IsNearEndGame )
		{
			return false;
		}
		
		switch( itemType )
		{
		case ItemType.Obstacle:
			return Random.Range( 0.0f, 1.0f ) <= GetObstacleSpawnPercent();

		case ItemType.Coin:
			return true;

		case ItemType.Powerup:
			return true;

		default:
			return true;
		}
	}
	
	private void UpdatePowerupTimers( float elapsedTime )
	{
		foreach ( GameTimer timer in _powerupTimers )
		{
			timer.UpdateTimer( elapsedTime );
		}
	}
	
	/// <summary>
	/// Finds the last unlock level that is not above the current progression level and returns
	/// false only for that type. At level 8 the unlock levels 1, 4, 7 give index 2, so type 2
	/// returns false and every other type returns true. At level 0 no index matches (-1), so every
	/// type returns true.
	/// </summary>
	public bool HackForOnlyLastPowerUpUnlocked( CollectableType collectableType )
	{
		//	find the last powerup whose unlock level is not above the current progression level
		int indexToEvaluate = _powerupUnlockLevel.FindLastIndex( (i) => 
		         {
			 		return i <= GameData.Instance.GetCurrentCharacterLevelProgression().Level;
				}
				);

		if( indexToEvaluate != (int)collectableType )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// A type is disabled while its cooldown timer ratio is below 1 or while its unlock level is
	/// above the character's level. At level 5, types 2 to 5 are locked (7, 10, 13, 16). The type's
	/// int value must be a valid index into both six-entry tables.
	/// </summary>
	public bool CheckConditionToDisableItemType( CollectableType collectableType )
	{
		//	cast enum to int to use this value in parameter
		int collectableTypeValue = (int)collectableType;
		
		//  true when this item type must not spawn
		return _powerupTimers[ collectableTypeValue ].GetCurrentRatio() < 1 || _powerupUnlockLevel[ collectableTypeValue ] > GameData.Instance.GetCurrentCharacterLevelProgression().Level;
	}

	/// <summary>
	/// Answers MultiCollectableSpawner requests. It works on a copy, so the caller's list is not
	/// changed, and it leaves itemSubType untouched whenever it returns false. Nothing spawns near
	/// the end or while any powerup is active. A spawner set to CollectableType.Count aborts the
	/// whole request.
	/// </summary>
	public bool RequestMultiCollectableSpawnerSpawn( List< CollectableSpawner > collectableSpawnerList, ref CollectableType itemSubType )
	{
		if ( IsNearEndGame || _chaseBelnonoMCControl.IsAnyPowerupActive() )
		{
			return false;
		}
		
		List< CollectableSpawner > preProcessedCollectableSpawnerList = new List< CollectableSpawner >( collectableSpawnerList );

		foreach( CollectableSpawner collectableSpawner in preProcessedCollectableSpawnerList )
		{
			if ( collectableSpawner.CollectableSpawnerType == CollectableType.Count )
			{
				Debug.LogError( string.Format( "CollectableSpawner with CollectableType.Count found in scene, we can give you a script to select problem in editor easily if you need to find it : {0}", collectableSpawner.name ) );
				return false;
			}
		}

		/*before anything check the progression level of the character to see if some power ups are locked*/
		preProcessedCollectableSpawnerList.RemoveAll(
			p => CheckConditionToDisableItemType( p.CollectableSpawnerType )
			);
		
		//	if powerupSpawner is empty then return false (no spawn)
		if ( preProcessedCollectableSpawnerList.Count == 0 )
		{
			return false;
		}
		
		//	if there is only one return this value
		if ( preProcessedCollectableSpawnerList.Count == 1 )
		{
			itemSubType =  preProcessedCollectableSpawnerList[ 0 ].CollectableSpawnerType;
		}
		else // if it has more powerupSpawner in list then we actually check probability
		{
			// Weighted pick: randomNum is drawn from 0 up to the weight sum, excluding the sum,
			// and the first spawner whose running sum reaches it wins. With two weights of 100,
			// randomNum values 0 to 100 pick the first and 101 to 199 pick the second.
			int sumProbabilities = 0;
			foreach(CollectableSpawner powerupSpawner in preProcessedCollectableSpawnerList)
			{
				int indexPowerupProbabilities = (int)powerupSpawner.CollectableSpawnerType;
				sumProbabilities += _powerupProbabilities[indexPowerupProbabilities];
			}
			
			int randomNum = UnityEngine.Random.Range(0, sumProbabilities);
			int currentSum = 0;
			foreach(CollectableSpawner powerupSpawner in preProcessedCollectableSpawnerList)
			{
				int indexPowerupProbabilities = (int)powerupSpawner.CollectableSpawnerType;
				
				currentSum = currentSum + _powerupProbabilities[indexPowerupProbabilities];
				if(currentSum >= randomNum)
				{
					itemSubType =  powerupSpawner.CollectableSpawnerType;
					break;
				}
			}
		}
		
		//	reset the timers
		foreach( GameTimer gameTimer in _powerupTimers )
		{
			gameTimer.Restart( -1f );
		}
        return true;
	}
	
	/// <summary>
	/// Clears near-end first, so the setter does not disable the no-ending block again. It then
	/// removes the end-game objects and resumes the HUD before the base class restarts.
	/// </summary>
	public override void RestartLevel( bool mustReload = false )
	{
		IsNearEndGame = false;
		RestartToCleanUp();
		_HUD.Resume();
		base.RestartLevel( mustReload );
	}
	
	/// <summary>
	/// Records the run and its score parts. Bonuses count only on a win, so a loss keeps only the
	/// coin score.
	/// </summary>
	public override void EndGame( bool win )
	{
		ManagerSingleton<UIManager>.Instance.HideWindow( "HUD" );
		
		// A win at or above the current unlock level raises that level by one, capped at 10.
		// Winning at difficulty 3 with 3 unlocked gives 4, and winning at 10 keeps 10.
		if ( win && SelectedDifficulty >= GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[ 0 ] )
		{
			GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[ 0 ] = System.Math.Min( 10, SelectedDifficulty + 1 );
		}
		
		GameData.Instance.CurrentRunData.Played = true;
		GameData.Instance.CurrentRunData.Win = win;
		GameData.Instance.CurrentRunData.CoinScore = GameData.Instance.CurrentRunData.Coins * kCoinScore;
		GameData.Instance.CurrentRunData.DifficultyBonus = win ? kScorePerDifficultyLevel * SelectedDifficulty : 0;
		// The time bonus scales with the game time left, truncated to an int. The game timer stops
		// at a ride win, so any time left then is counted.
		GameData.Instance.CurrentRunData.TimeBonus = win ? (int) ( kScorePerTimeLeft * _gameTimer.GetTimeLeft() ) : 0;
		GameData.Instance.CurrentRunData.SaveCount = 3;
		GameData.Instance.CurrentRunData.StarCount = win ? GetStarCountForScore( GameData.Instance.GetMinigameTotalScore() ) : 0;
		GameData.Instance.CurrentRunData.TotalScore = GameData.Instance.GetMinigameTotalScore();

		if ( IsTutorialLevel == false )
		{
			GameData.Instance.AddScore( GameData.Instance.CurrentRunData.CoinScore );
			GameData.Instance.AddScore( GameData.Instance.CurrentRunData.DifficultyBonus );
			GameData.Instance.AddScore( GameData.Instance.CurrentRunData.TimeBonus );

			// At character level 0, this adds whatever is missing to reach ScoreToLevelUp[0],
			// measured after the three bonuses above were added.
			if ( GameData.Instance.GetCurrentCharacterLevelProgression().Level == 0 )
			{
				GameData.Instance.AddScore( ScoreToLevelUp[ 0 ] - GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore );
			}
		}

		// The old best total is read before MergeBestData, so the tally screen can compare this
		// run with the previous high score.
		CA_TallyScreen.sLastHighScore = GameData.Instance.CurrentPlayerData.RunsBestData[ 0 ].LevelData[ SelectedDifficulty ].TotalScore;

		GameData.Instance.CurrentPlayerData.RunsBestData[ 0 ].LevelData[ SelectedDifficulty ].MergeBestData( GameData.Instance.CurrentRunData );

		base.EndGame( win );
	}
	
	/// <summary>
	/// The TrackGenerator calls this once it has placed the ending block. From then on
	/// ke_EndTransition stops spawning and waits for the braking distance.
	/// </summary>
	public void EndCallBack()
	{
		ManagerSingleton<UIManager>.Instance.ShowWindow( "EndGameCutSceneLike" );
		
		_isTrackGeneratorSpawnEndingBlock = true;
	}
	
	/// <summary>
	/// Turns the game timer's remaining fraction into a clamped position between the two configured
	/// time-left bounds, then maps that onto the minimum to maximum multiplier and stores it on the
	/// main character control every frame of ke_Game.
	/// </summary>
	private void UpdateScoreMultiplier( float deltaTime )
	{
		float percentBetweenBounds = Tools.ToClampedPercent( _gameTimer.GetPercentTimeLeft(), AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.PercentTimeLeftForMinimumScoreMultiplier, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.PercentTimeLeftForMaximumScoreMultiplier );
	
		float computedScoreMultiplier = Tools.PercentToRange( percentBetweenBounds, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MinimumScoreMultiplier, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.Instance.MaximumScoreMultiplier);
		
		_chaseBelnonoMCControl.pf_ScoreMultiplier = computedScoreMultiplier;
	}
	
	/// <summary>
	/// Extends the game clock, which also delays the last-30-seconds slowdown and the near-end
	/// threshold.
	/// </summary>
	public void AddTime( float time )
	{
		_gameTimer.AddTime( time );
	}
	
	/// <summary>
	/// Adds the object to the activation list and hides it until ActivateObjectNow.
	/// </summary>
	private void RegisterGameObject( GameObject obj )
	{
		_objectsToActivate.Add( obj );
		obj.SetActive( false );
	}
	
	/// <summary>
	/// Shows every registered object and sets _isActivated, which lets Update run and lets the
	/// loading screen report ready.
	/// </summary>
	private void ActivateObjectNow()
	{
		foreach( GameObject obj in _objectsToActivate )
		{
			obj.SetActive( true );
		}
		
		_isActivated = true;
	}
	
	public int GetPowerupUnlockLevel(CollectableType type)
	{
		
		return _powerupUnlockLevel[(int)type];
	}
	
	/// <summary>
	/// Needs an exact match: level 7 returns type 2, and level 8 returns None.
	/// </summary>
	public CollectableType GetUnlockedPowerUpAtLevel( int level )
	{
		for ( int i = 0; i < _powerupUnlockLevel.Count; ++i )
		{
			if ( _powerupUnlockLevel[ i ] == level )
			{
				return (CollectableType) i;
			}
		}
		
		return CollectableType.None;
	}
	
	/// <summary>
	/// Returns the first type whose unlock level is above the given level, which depends on the
	/// list being in ascending order. Level 7 returns type 3 (level 10), and level 16 or higher
	/// returns None.
	/// </summary>
	public CollectableType GetNextUnlockablePowerUpAtLevel( int level )
	{
		for ( int i = 0; i < _powerupUnlockLevel.Count; ++i )
		{
			if ( _powerupUnlockLevel[ i ] > level )
			{
				return (CollectableType) i;
			}
		}
		
		return CollectableType.None;
	}
	
	public bool IsInPlayableGamePhase()
	{
		return _state == eState.ke_Game;
	}

	/// <summary>
	/// From the menu, it goes back to level selection. Otherwise it raises SelectedDifficulty by
	/// one (0 becomes 1 after the tutorial level) and reloads.
	/// </summary>
	public void ConfirmEndTutorial()
	{
		if ( IsTutorialFromMenu )
		{
			ReturnToLevelSelection();
		}
		else
		{
			SelectedDifficulty++;
			RestartLevel( true );
		}
	}

	
	
	//
	// Inner structures
	//
	
	[System.Serializable]
	public class UITweenInfo
	{
		/// <summary>
		/// Played in the ke_SkippingTransitionIn state with mb_Direction as the play direction.
		/// </summary>
		public UITweener mo_Tweener;
		public bool mb_Direction;
	}
	
	/// <summary>
	/// Normal flow is Start, Game, EndTransitionIn, EndTransition, EndGameScreensIn,
	/// EndGameScreens. The three Skipping states are entered only through HackEndGame, and they
	/// rejoin the flow at EndGameScreensIn.
	/// </summary>
	public enum eState
	{
		ke_Start,
		ke_Game,
		
		ke_EndTransitionIn,
		ke_EndTransition,
		
		ke_SkippingTransitionIn,
		ke_SkippingTransition,
		ke_SkippingTransitionOut,
		
		ke_EndGameScreensIn,
		ke_EndGameScreens
	}
	
	//
	// Variables
	//
	
	// power up
	private List< int > _powerupUnlockLevel = new List< int >( 6 )
	{
		1,4,7,10,13,16
	};
	
	/// <summary>
	/// One cooldown timer per powerup type, indexed by the CollectableType int value like the
	/// unlock level list (1, 4, 7, 10, 13, 16). Each is built from
	/// kGameTimeLeftToStopSpawnNoEndingBlocks (15) and false.
	/// </summary>
	private GameTimer[] _powerupTimers = new GameTimer[]
	{
		new GameTimer( kGameTimeLeftToStopSpawnNoEndingBlocks, false ),
		new GameTimer( kGameTimeLeftToStopSpawnNoEndingBlocks, false ),
		new GameTimer( kGameTimeLeftToStopSpawnNoEndingBlocks, false ),
		new GameTimer( kGameTimeLeftToStopSpawnNoEndingBlocks, false ),
		new GameTimer( kGameTimeLeftToStopSpawnNoEndingBlocks, false ),
		new GameTimer( kGameTimeLeftToStopSpawnNoEndingBlocks, false )
	};
	
	/// <summary>
	/// Equal weights of 100, so every eligible type has the same odds in the weighted pick.
	/// </summary>
	private int[] _powerupProbabilities = new int[]
	{
		100,100,100,100,100,100
	};

	[SerializeField] private ChaseBelnonoMC[] _chaseBelnonoMCPrefabs;
	[SerializeField] private ChaseBelnonoMCControl mo_ChaseBelnonoMCControlPrefab;
	[SerializeField] private ChaseBelnonoMCController mo_ChaseBelnonoMCControllerPrefab;
	
	/// <summary>
	/// Serialized so the current state shows in the inspector; Reinit sets it back to ke_Start.
	/// </summary>
	[SerializeField] private eState _state = eState.ke_Start;
	[SerializeField] private bool _hackEraseSave;
	public bool HackEndGame;
	public bool HackVictory;
	
	[SerializeField] private bool _isTutorialForced = false;
	
	/// <summary>
	/// Indices into the generated block list where Belnono and the main character start.
	/// </summary>
	[SerializeField] private int _pathIndexToBelnonoStart = 0;
	[SerializeField] private int _pathIndexToMCStart = 0;
	
	/// <summary>
	/// How many of the newest blocks count as too close to the end. Belnono being on one of them
	/// triggers another spawn.
	/// </summary>
	[SerializeField] private int _lastBlockReverseIndex = 2;
	
	/// <summary>
	/// Assigned in the scene; Awake registers its object for delayed activation.
	/// </summary>
	public BelnonoControl BelnonoControl;
	
	[SerializeField] private GameObject[] mto_SkipTransitionGameObjects;
	[SerializeField] private GameObject[] mto_VictoryGameObjects;
	[SerializeField] private GameObject[] mto_LoseGameObjects;
	[SerializeField] private GameObject[] mto_EndGameGameObjects;
	
	[SerializeField] private UITweenInfo[] mto_VictoryUITweens;
	
	//
	// Members
	//
	
	private ChaseBelnonoMCControl _chaseBelnonoMCControl;
	private ChaseBelnonoMCController _chaseBelnonoMCController;

	private SoundBank _soundBank;
	
	private ChaseBelnonoCameraManager _chaseBelnonoCamera;
	private CA_UIManager _HUD;
	
	/// <summary>
	/// The game timer decides the loss, the ride timer decides the win, and the state timer runs
	/// the countdowns.
	/// </summary>
	private Timer _gameTimer;
	private Timer _rideTimer;
	private Timer _stateTimer;
	
	private const float kTempEndTransitionTime = 1;
	private const float kTempSkipTransitionTime = 1;
	
	/// <summary>
	/// Thresholds in seconds left that set IsNearEndGame: 15 on the game timer and 5 on the ride
	/// timer.
	/// </summary>
	private const float kGameTimeLeftToStopSpawnNoEndingBlocks = 15;
	private const float kRideTimeLeftToStopSpawnNoEndingBlocks = 5;
	
	/// <summary>
	/// The tick sound starts when less than this many seconds of game time remain.
	/// </summary>
	private const float kTimeLeftToStartTimerSound = 10;
	
	private const float kTimeLeftToStartSlowingDownBelnono = 30;
	private const float kBelnonoPercentTopSpeedReductionPerSecondAfterTimeLeftToStartSlowingDownBelnono = 0.01f;
	
	/// <summary>
	/// Belnono stops being uncatchable once this fraction of game time, or less, is left.
	/// </summary>
	private const float kf_TimeLeftPercentToBelnonoCatchable = 0.5f;

	private bool _isNearEndGame;
	
	private bool _win;
	
	/// <summary>
	/// Set by EndCallBack and cleared in Reinit; IsFinished returns it.
	/// </summary>
	private bool _isTrackGeneratorSpawnEndingBlock;
	
	/// <summary>
	/// Gates all of Update and is part of the loading screen's ready check.
	/// </summary>
	private bool _isActivated;
	
	private List< GameObject > _objectsToActivate = new List< GameObject >();
	
	private bool _isTutorialLevel;

	// Distances from the end of Belnono's spline at which the end sequence starts, on a win and on
	// a fail; the end states also brake over them. The last is how far from the end of its own
	// spline the main character finishes braking on a fail.
	private float _endWinSequenceStartBreakingDistance = 20;
	private float _endFailSequenceStartBreakingDistance = 35;
	private float _endFailSequenceEndBreakingDistance = 10;

	/// <summary>
	/// Index into the JSON difficulty table, copied from SelectedDifficulty in Reinit.
	/// </summary>
	private int _difficultyLevel;
	
	/// <summary>
	/// Fetched in Awake; Update starts and stops it based on game time left and riding.
	/// </summary>
	private AudioSamplePlayer _timerTickAudioSample;

	private bool _isRideTimerActive;
	
	private const float kf_TimeToShowWinLosePopup = 2;
	/// <summary>
	/// Seconds in ke_EndGameScreens before the tutorial complete screen appears.
	/// </summary>
	private const float kf_DelayToShowTutorialCompleteScreen = 3;
}
