/*
 * Draws the in-game heads-up display from the shared CA_HUDData singleton and the current run
 * data, and turns pause requests from the back key, the system, low battery, shutdown and the
 * status bar into a pause that opens the PauseMenu window. Awake caches the slider and indicator
 * objects, registers this window with CA_HUDData and hooks up the platform handlers. UpdateHUD
 * compares each cached value or object state with the data and only touches the labels, tweens,
 * particles and objects whose state differs. Pause and Resume go through GameFlowManager and swap
 * between the PauseMenu and HUD windows.
 */
using UnityEngine;

public class CA_GameHUD : UIWindow
{
	/// <summary>
	/// Powerup indicators start blinking once PercentPowerupLeft drops below 0.75. They are lit for
	/// the first half of each blink period, and the period passed to the blink timer lies between
	/// kStartBlinkPeriod and kEndBlinkPeriod.
	/// </summary>
	private const float _timePercentLeftForPowerupFlash = 0.75f;
	private const float _powerupFlashOnTimePerPeriodPercent = 0.5f;
	/// <summary>
	/// Lower ends of the ranges that the game and ride timer ratios are mapped onto with
	/// Tools.PercentToRange before being written to their sliders.
	/// </summary>
	private const float _timerSlidePercentForZero = 0.15f;
	private const float _rideTimerSlidePercentForZero = 0.15f;
	private const float kStartBlinkPeriod = 1.5f;
	private const float kEndBlinkPeriod = 0.4f;
	
	/// <summary>The offset to use when positioning the onscreen grab button.</summary>
	[SerializeField]
	private Vector2 _offsetForGrabButton;
	
	[SerializeField]
	private UILabel _coinsLabel;
	[SerializeField]
	private UILabel _highScoreLabel;
	[SerializeField]
	private UILabel _highScoreTitleLabel;
	[SerializeField]
	private UILabel _scoreLabel;
	[SerializeField]
	private UILabel _saveLabel;
	[SerializeField]
	private GameObject _pounceButton;
	[SerializeField]
	private GameObject _leanLeftButton;
	[SerializeField]
	private GameObject _leanRightButton;
	[SerializeField]
	private UIRideIndicator _rideIndicator;
	[SerializeField]
	private GameObject[] _PowerUpIndicators;
	[SerializeField]
	private UISlider _rideTimerSlider;
	[SerializeField]
	private UISlider _gameTimerSlider;
	/// <summary>
	/// Although serialized, this is overwritten in Awake with the game timer slider's own object.
	/// </summary>
	[SerializeField]
	private GameObject _gameTimerObject;
	/// <summary>
	/// Filled in Awake from the ride timer slider and the ride indicator, not from the inspector.
	/// </summary>
	private GameObject _rideTimerObject;
	private GameObject _rideIndicatorObject;
	[SerializeField]
	private ParticleSystem _ridingScoreParticles;
	[SerializeField]
	private UITweener _scoreTween;
	[SerializeField]
	private UITweener _coinTween;
	[SerializeField]
	private UITweener _clockTween;
	[SerializeField]
	private UITweener _rideTimerTween;
	[SerializeField]
	private Camera _camera;
	[SerializeField]
	private GameObject _goodJobLabel;
	[SerializeField]
	private GameObject _pauseButton;
		
	/// <summary>
	/// Tracks whether the indicator for _currentPowerup was last switched on, so UpdateHUD only
	/// calls SetActive when the wanted state flips.
	/// </summary>
	private bool _powerUpVisible;
    /// <summary>
    /// Advanced with Time.deltaTime inside UpdateHUD, and only while the powerup is in its blinking
    /// stretch.
    /// </summary>
    private Timer _powerupBlinkTimer = new Timer();
	private AudioRouteChange _audioRouteChange = null;
	private LowBatteryHandler _lowBatteryHandler = null;
	private ShutdownMenuHandler _shutdownMenuHandler = null;


	public CollectableType _currentPowerup = CollectableType.None;


	/// <summary>
	/// Last values written to the labels. Unless a stored value is itself -1, the -1 set in Open
	/// makes every comparison in the next UpdateHUD differ, so the coin tween also replays then.
	/// </summary>
	float _coinsValue = 0.0f;
	float _scoreValue = 0.0f;
	float _saveCountValue = 0.0f;
	float _highScoreValue = 0.0f;
	
	protected void Awake () {
		// These objects are cached because UpdateHUD reads and toggles their active state on every
		// call.
		_rideTimerObject = _rideTimerSlider.gameObject;
		_rideIndicatorObject = _rideIndicator.gameObject;
		_gameTimerObject = _gameTimerSlider.gameObject;
		// Turn off the tween - it will be started by scoring
		_scoreTween.enabled = false;
		// Registering hands this HUD to CA_HUDData, whose property setters call UpdateHUD when
		// values are assigned.
		ManagerSingleton<CA_HUDData>.Instance.Register(this);
		
		DebugTools.Assert(_coinsLabel != null, string.Format("CA_GameHUD {0} has no _coinsLabel\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_highScoreLabel != null, string.Format("CA_GameHUD {0} has no _highScoreLabel\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_scoreLabel != null, string.Format("CA_GameHUD {0} has no _scoreLabel\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_saveLabel != null, string.Format("CA_GameHUD {0} has no _saveLabel\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_pounceButton != null, string.Format("CA_GameHUD {0} has no _pounceButton\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_leanLeftButton != null, string.Format("CA_GameHUD {0} has no _leanLeftButton\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_leanRightButton != null, string.Format("CA_GameHUD {0} has no _leanRightButton\n", DebugTools.GetHierarchy(this.gameObject)));		
		DebugTools.Assert(_gameTimerSlider != null, string.Format("CA_GameHUD {0} has no _gameTimerSlider\n", DebugTools.GetHierarchy(this.gameObject)));
		DebugTools.Assert(_rideTimerSlider != null, string.Format("CA_GameHUD {0} has no _rideTimerSlider\n", DebugTools.GetHierarchy(this.gameObject)));
		
		// All indicators start hidden, matching the None powerup and false visibility set just
		// below; null entries are skipped.
		foreach(GameObject powerUpIndicator in _PowerUpIndicators)
		{
			if (powerUpIndicator != null)	
			{
				powerUpIndicator.SetActive(false);
			}
		}
		
		_currentPowerup = CollectableType.None;
		_powerUpVisible = false;


		// Both handlers are added to this HUD's own object. The low battery callback pauses
		// through OnApplicationPause.
		_audioRouteChange = base.gameObject.AddComponent<AudioRouteChange>();
		_audioRouteChange.mo_OnAudioDeviceUnpluggedMethod = AudioDeviceUnplugged;

		_lowBatteryHandler = base.gameObject.AddComponent<LowBatteryHandler>();
		_lowBatteryHandler.mo_OnLowBatteryMethod = LowBattery;

		// The shutdown handler lives on a separate new root object named ShutdownHandler. Its
		// callback is also routed to LowBattery, so it pauses the game.
		GameObject shutdownMenuObject = new GameObject();
		shutdownMenuObject.name = "ShutdownHandler";
		_shutdownMenuHandler = shutdownMenuObject.AddComponent<ShutdownMenuHandler>();
		_shutdownMenuHandler.mo_OnShutdownMenuMethod = LowBattery;

		// Showing the status bar pauses the game through StatusBarChanged.
		ManagerSingleton<AndroidSettingsManager>.Instance.StatusBarVisibilityChanged = this.StatusBarChanged;
	}
	protected override void Start()
	{
		base.Start();
	}

	void OnDestroy()
	{
		// Clearing the callback stops the singleton settings manager from calling StatusBarChanged
		// on this destroyed HUD.
		ManagerSingleton<AndroidSettingsManager>.Instance.StatusBarVisibilityChanged = null;
	}
	
	/// UIWindow overrides
	///
	public override void Open()
	{
		// Reset the cached values so the labels refresh
		_coinsValue = -1.0f;
		_scoreValue = -1.0f;
		_saveCountValue = -1.0f;
		_highScoreValue = -1.0f;

		base.Open();

		// Score, high score and its title are hidden in tutorial levels, but UpdateHUD still
		// writes their text.
		_highScoreLabel.gameObject.SetActive(!((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel);
		_scoreLabel.gameObject.SetActive(!((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel);
		_highScoreTitleLabel.gameObject.SetActive(!((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel);

	}
	public override void UpdateHUD()
	{
		CA_HUDData data              = ManagerSingleton<CA_HUDData>.Instance;
		// The best-run record is read from the first RunsBestData entry, indexed by the selected
		// difficulty, so both must exist before this runs.
		GameData.RunData runDataBest = GameData.Instance.CurrentPlayerData.RunsBestData[0].LevelData[GameManager.SelectedDifficulty];

		// If the value changed
		if (_coinsValue != GameData.Instance.CurrentRunData.Coins)
		{
			_coinsValue = GameData.Instance.CurrentRunData.Coins;
			_coinsLabel.text = SellariaLocalization.Instance.GetFormattedInt(_coinsValue);
			// The coin tween is re-enabled, reset and replayed on every coin change.
			_coinTween.enabled = true;
			_coinTween.Reset();
			_coinTween.Play(true);
		}

		if (_highScoreValue != runDataBest.TotalScore)
		{
			_highScoreValue = runDataBest.TotalScore;
			_highScoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(_highScoreValue);
		}

		if (_saveCountValue != GameData.Instance.CurrentRunData.SaveCount)
		{
			_saveCountValue = GameData.Instance.CurrentRunData.SaveCount;
			_saveLabel.text = SellariaLocalization.Instance.GetFormattedInt(_saveCountValue);
		}
		
		if (_scoreValue != GameData.Instance.CurrentRunData.DistanceScore)
		{
			_scoreValue = GameData.Instance.CurrentRunData.DistanceScore;
			_scoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(_scoreValue);
		}

		// Toggle the clock
		if (_gameTimerObject.activeSelf != data.ClockStarted)
		{
			// The tween plays forward when the clock starts and in reverse when it stops.
			// IsGameTimerVisible sets the same object's active state later in this call, so when
			// the two flags differ that later check decides what stays shown.
			_gameTimerObject.SetActive(data.ClockStarted);
			_clockTween.enabled = data.ClockStarted;
			_clockTween.Reset();
			_clockTween.Play(data.ClockStarted);
		}

		// Toggle the Score Effect
		if (_ridingScoreParticles.isPlaying != data.IsRidingTime)
		{
			// Tutorial levels never start the particles, so isPlaying stays false and this branch
			// is re-entered on each call while riding, without effect.
			if (data.IsRidingTime)
			{
				if (!((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).IsTutorialLevel)
				{
					_ridingScoreParticles.Play();
					ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Display.RidingBelnonoScoreEffect").Play();
				}
			}
			else
			{
				_ridingScoreParticles.Stop();
				ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Display.RidingBelnonoScoreEffect").Stop();
			}
		}
		
		if (_leanLeftButton.activeSelf != data.IsLeanLeftActivated)
		{
			_leanLeftButton.SetActive(data.IsLeanLeftActivated);
		}
		
		if (_leanRightButton.activeSelf != data.IsLeanRightActivated)
		{
			_leanRightButton.SetActive(data.IsLeanRightActivated);
		}
		
		if (_goodJobLabel.activeSelf != data.IsGoodJobActivated)
		{
			_goodJobLabel.SetActive(data.IsGoodJobActivated);
		}

		
		if (_pauseButton.activeSelf != data.IsPauseEnabled)
		{
			_pauseButton.SetActive(data.IsPauseEnabled);
		}

		// The grab button belongs to the object the game manager's control currently drives.
		// Showing it also highlights that object, and hiding it removes the highlight.
		if (((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).BelnonoControl.ControlledObject.GrabButton.activeSelf != data.IsPounceActivated)
		{
			((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).BelnonoControl.ControlledObject.GrabButton.SetActive(data.IsPounceActivated);
			((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).BelnonoControl.ControlledObject.SetHighlighted(data.IsPounceActivated);
		}
		
		// Update the ride timer
		if (_rideTimerSlider.sliderValue != data.RideTimerRatio)
		{		
			_rideTimerSlider.sliderValue = Tools.PercentToRange(data.RideTimerRatio, _rideTimerSlidePercentForZero, 1.0f);
		}
		
		if( _rideIndicatorObject.activeSelf != data.IsRidingTime)
		{
			_rideIndicatorObject.SetActive(data.IsRidingTime);
		}
		
		_rideIndicator.UpdateValue(data.RideIndicatorFactor);
		

		
		// The ride timer shows only while riding and while its timer is active. Its tween replays
		// only when it appears; hiding it just deactivates the object.
		bool isRideTimerVisible = data.IsRidingTime && data.IsRideTimerActive;
		
		if( _rideTimerObject.activeSelf != isRideTimerVisible)
		{
			_rideTimerObject.SetActive(isRideTimerVisible);
			
			if(isRideTimerVisible)
			{
				_rideTimerTween.enabled = true;
				_rideTimerTween.Reset();
				_rideTimerTween.Play(true);
			}
		}


		if (_gameTimerObject.activeSelf != data.IsGameTimerVisible)
		{
			_gameTimerObject.SetActive(data.IsGameTimerVisible);
		}
		
		// Update the game timer
		if (_gameTimerSlider.sliderValue != data.GameTimerRatio)
		{
			_gameTimerSlider.sliderValue = Tools.PercentToRange(data.GameTimerRatio, _timerSlidePercentForZero, 1.0f);
		}

		// Toggle the power-ups
		if (_currentPowerup != data.CurrentPowerup)
		{
			// turn off our current power-up
			if ((_currentPowerup != CollectableType.None) && ((int)_currentPowerup < (int)CollectableType.Count))
			{
				// The enum value is the index into _PowerUpIndicators, so it must be neither None
				// nor beyond Count and must fall inside the array. An empty or short array simply
				// skips the indicator.
				if ((_PowerUpIndicators.Length > 0) && ((int)_currentPowerup < _PowerUpIndicators.Length))
				{
					if (_PowerUpIndicators[((int)_currentPowerup)] != null)
					{
						_PowerUpIndicators[(int)_currentPowerup].SetActive(false);
					}
				}
			}
		
			// Update the power-up
			_currentPowerup = data.CurrentPowerup;
		
			// Force us back to visible between changes
			_powerUpVisible = false;
		}
		
		// Should we show the power-up?
		bool showPowerup = false;
		// A new powerup starts with _powerUpVisible false, so when it should show, the comparison
		// at the end of this block differs and its indicator is switched on.
		if (_currentPowerup != CollectableType.None && (int)_currentPowerup < (int)CollectableType.Count)
		{
			// If the power-up has been paused, hide it
			if (data.IsPowerupPaused)
			{
				showPowerup = false;
			}
			// If we're showing at the end, blink!
			else if (data.PercentPowerupLeft < _timePercentLeftForPowerupFlash)
			{
                // re-start the blink timer
                _powerupBlinkTimer.Update(Time.deltaTime);
                // The timer only advances in this branch, so during a pause it holds its place.
                // When a period ends, the next period is chosen from how far PercentPowerupLeft
                // has fallen below 0.75.
                if (_powerupBlinkTimer.IsDone())
                {
                    // we start by blinking slow and get faster as we near the end
                    float percentThroughPeriod = 1.0f - Tools.ToClampedPercent(_timePercentLeftForPowerupFlash - data.PercentPowerupLeft, 0.0f, _timePercentLeftForPowerupFlash);
                    float periodTime = Tools.PercentToRange(percentThroughPeriod, kEndBlinkPeriod, kStartBlinkPeriod);
                    _powerupBlinkTimer.Start(periodTime);
                }
				
                // The indicator is lit while less than half of the current period has elapsed.
                showPowerup = (_powerupBlinkTimer.GetPercentTimeElapsed() < _powerupFlashOnTimePerPeriodPercent);
							
			}
			// Otherwise always show the power-up
			else
			{
				showPowerup = true;
			}
			
			// if our current value has changed
			if (_powerUpVisible != showPowerup)
			{
				// Update the indicator
				_powerUpVisible = showPowerup;
				if ((_PowerUpIndicators.Length > 0) && ((int)_currentPowerup < _PowerUpIndicators.Length))
				{
					if (_PowerUpIndicators[((int)_currentPowerup)] != null)
					{
						_PowerUpIndicators[(int)_currentPowerup].SetActive(_powerUpVisible);
					}
				}		
			}
		}
		// No power-up selected
		else
		{
			// The flag is cleared without touching any indicator; the old one was already switched
			// off when the powerup changed.
			_powerUpVisible = false;
		}
	}
	
	public void Update()
	{
		base.Update();

		// Pause checks run only while the pause button is shown. A low battery event flagged
		// outside gameplay pauses once here and clears its flag. Escape, which Unity also reports
		// for the Android back button, pauses unless the web manager is active.
		if (_pauseButton.activeSelf == true)
		{
			if(LowBatteryHandler.TriggeredOutsideGameplay == true && GameFlowManager.IsPaused() == false && ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled == true)
			{
				// if battery is low outside the gameplay pause.
				Debug.Log("LowBattery was triggered in level select. Pausing.");
				this.Pause ();
				LowBatteryHandler.TriggeredOutsideGameplay = false;
			}

            // Check each frame for pause
			if(Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive() ) {
				this.Pause();
			}
		}
		
	}

	//
	// Event Handlers
	//
	
	public void Pause()
	{
		// Make sure it is OK to pause
		if (GameFlowManager.IsPaused() || !ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled)
		{
			return;	
		}

		// The guard above makes repeated requests harmless. Resetting the input axes clears held
		// input so it does not carry over into the pause menu.
		Input.ResetInputAxes();
		GameFlowManager.SetPause(true);
		ManagerSingleton<UIManager>.Instance.ShowWindow("PauseMenu");
	}
	
	public void Resume()
	{
		GameFlowManager.SetPause(false);
		ManagerSingleton<UIManager>.Instance.ShowWindow("HUD");
	}


	public void Pounce ()
	{
		// Feeds a press of button A into the input controller, as if the player had pressed it.
		InputController.GetInstance().ButtonDown(Buttons.eButtonID.ke_A);
	}

	void OnApplicationPause( bool pause )
	{
		// When the SYSTEM pauses the game, make sure the game pauses!
		if (pause)
		{
			// Only pausing is handled; regaining focus does not resume, so the player returns to
			// the pause menu.
			Pause();
		}
	}
	public void AudioDeviceUnplugged()
	{
		// if we want to consider this a pause event, call OnApplicationPause(true)
	}
	public void LowBattery()
	{
		// LowBattery, and the shutdown handler that shares it, pause through the same path as a
		// system pause.
		OnApplicationPause(true);
	}
	
	public void StatusBarChanged(bool visibility)
	{
		if (visibility)
		{
			// Only the status bar appearing pauses; hiding it does nothing.
			OnApplicationPause(true);
		}
	}
}
