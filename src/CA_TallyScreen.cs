/*
 * Drives the end-of-run tally screen as a timed state machine, and handles the buttons that leave
 * it. Open resets the widgets and enters the first state. From then on, every Update call runs
 * UpdateState, which advances the current state once its timer expires. Along the way it counts
 * the bonus, coin, time and total score labels up, fills the XP bar, pops stars, flips to a
 * level-up panel and finally shows the navigation icons. The Home, LevelSelection, Restart,
 * PlayNext and Store actions share an _isBusy guard and a save-once flag. Each of them runs a
 * coroutine that waits for the optional post-game ads before leaving the screen.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class CA_TallyScreen : UIWindow
{
	
	/// <summary>
	/// Mostly listed in the order UpdateState moves through them. The flip states play a
	/// half-second panel rotation between the score panel and the level-up panel, and None is the
	/// neutral state Open sets before entering the first real state.
	/// </summary>
	public enum State
	{
		PointCountingDifficultyBonus,
		PointCountingCoins,
		PointCountingTimeBonus,
		PointCountingTotalScore,
		XPCounting,
		FlipToLevelUp,
		FlipToScoreCounting,
		LevelUp,
		Unlocks,
		FinalResult,
		None
	}

	/// <summary>
	/// Counts a label from zero up to a target value at a constant rate, playing a looping flip
	/// sound until the target is reached. The owner keeps instances in a list, ticks them each
	/// frame and drops them once Finished is true.
	/// </summary>
	public class LabelAnimation
	{
		/// <summary>
		/// The start value is always zero, so the speed is wanted/duration. For example, a target
		/// of 500 over 2 seconds gives 250 per second, about 4.17 per frame at 60 fps. A negative
		/// target gives a negative speed and counts downward.
		/// </summary>
		public LabelAnimation(UILabel label, AudioNode flipSound, float wantedValue, float duration)
		{
			_label = label;
			_flipSound = flipSound;
			_currentValue = 0.0f;
			_wantedValue = wantedValue;
			_speed = (_wantedValue - _currentValue) / duration;
			_finished = false;
			_label.enabled = true;

			_flipSound.Play();
		}

		public bool Finished { get { return _finished; } }
		public float CurrentValue { get { return _currentValue; } }

		public void Update()
		{
			if (!_finished)
			{
				// The step is checked against the remaining distance so the value cannot
				// overshoot. When less than one step is left, it snaps to the target, marks the
				// animation finished and stops the sound.
				float delta = _speed * Time.deltaTime;

				if (Mathf.Abs(_wantedValue - _currentValue) > Mathf.Abs(delta))
				{
					_currentValue += _speed * Time.deltaTime;
				}
				else
				{
					_currentValue = _wantedValue;
					_finished = true;
					_flipSound.Stop();
				}

				// The label is rewritten on every tick, including the final snapped value, so the
				// last displayed number always equals the target.
				_label.text = SellariaLocalization.Instance.GetFormattedInt(_currentValue);
			}	
		}

		UILabel _label;
		float _currentValue;

		float _wantedValue;
		float _speed;

		bool _finished;

		AudioNode _flipSound;
	}

	/// <summary>
	/// Cumulative score from before this run. OnStateStart reads it as the starting point of the XP
	/// bar and to work out the level the bar begins in.
	/// </summary>
	public static float        sLastTotalPoints;
	/// <summary>
	/// The high score before this run. It is shown on open and compared with the run's total when
	/// total-score counting ends.
	/// </summary>
	public static int          sLastHighScore = 0;


	[SerializeField] private BurstlyInterstitial _burstlyPostGameInterstitial;
	[SerializeField] private ELVOFENPromoterInterstitial _elvofenPromoterPostGameInterstitial;
	[SerializeField] private BurstlyInterstitial _burstlyEndLevelMenuBannerInterstitial;

	[SerializeField] private GameObject			_nextLevelButton;

	[SerializeField] private GameObject _scorePanel;
	[SerializeField] private GameObject _levelUpPanel;

	[SerializeField] private UILabel		_difficultyBonusLabel;
	[SerializeField] private UILabel		_timeBonusLabel;
	[SerializeField] private UILabel		_coinsLabel;
	[SerializeField] private UILabel		_totalScoreLabel;
	[SerializeField] private UILabel		_highScoreLabel;
	[SerializeField] private ParticleSystem _highScoreParticleSystem;

	[SerializeField] private GameObject		_xpBarObject;
	[SerializeField] private UITweener		_xpBarTween;
	[SerializeField] private UISlider		_xpBarSlider;
	[SerializeField] private ParticleSystem _xpSparkleParticle;

	[SerializeField] private UILabel		_stageLabel;
	[SerializeField] private UILabel		_levelLabel;
	[SerializeField] private ParticleSystem _levelUpParticle;

	[SerializeField] private UIButton _flipToLevelUpButton;

	[SerializeField] private UILabel		_levelUpTitleLabel;
	[SerializeField] private UILabel		_levelUpTextLabel;
	[SerializeField] private UILabel		_levelUpValueLabel;

	[SerializeField] private List<UILabel>	_unlockTextLabels;
	[SerializeField] private List<UISprite>	_unlockIconSprites;

	[SerializeField] private UIButton		_replayButton;
	[SerializeField] private UIButton		_shareButton;
	[SerializeField] private UIButton		_nextButton;

	[SerializeField] private List<UISprite>		_stars;
	[SerializeField] private List<UISprite>		_starsGrayed;
	[SerializeField] private List<UITweener>		_starsTweener;
	[SerializeField] private List<ParticleSystem>	_starsParticle;

	/// <summary>
	/// Seconds each score label takes to count up. The state timers in UpdateState are this value
	/// plus fixed padding.
	/// </summary>
	private float								_animationDuration = 2.0f;

	[SerializeField] private UILabel            _winLabel;
	[SerializeField] private UILabel            _failLabel;


	private State						_currentState;
	/// <summary>
	/// Reset to zero by SetState and advanced by Time.deltaTime in UpdateState. Every timed
	/// transition and the panel flip ratio are measured from it.
	/// </summary>
	private float						_timeSinceLastState;

	private List<LabelAnimation>		_labelAnimations = new List<LabelAnimation>();

	/// <summary>
	/// Kept separately from the animation list so UpdateState can read its running value and pop
	/// stars as the counted total passes each star threshold.
	/// </summary>
	private LabelAnimation				TotalScoreAnimation;

	/// <summary>
	/// Local positions of the replay and next buttons, recorded in Awake. When no next button is
	/// shown, the replay button is moved onto the next button's spot.
	/// </summary>
	private Vector3						_baseReplayPosition;
	private Vector3						_baseNextPosition;

	/// <summary>
	/// Set when XPCounting ends. The flip back to the score panel then goes straight to FinalResult
	/// instead of recounting from the coins state.
	/// </summary>
	private bool						_finishedCountingScore;
	/// <summary>
	/// Set when Unlocks ends, so a later flip to the level-up panel goes to FinalResult rather than
	/// replaying LevelUp.
	/// </summary>
	private bool						_finishedLevelUp;
	
	/// <summary>
	/// Running XP value shown by the bar during XPCounting. It climbs from sLastTotalPoints to the
	/// character's current cumulative score, and _startLevelTotalScore/_nextLevelTotalScore bracket
	/// the level it is currently in.
	/// </summary>
	private float						_currentXPTotalScore;
	private float						_startLevelTotalScore;
	private float						_nextLevelTotalScore;
	private float						_xpCountSpeed;
	private int							_currentXPLevel;
	
	private float						_timeXPBarFinished;
	/// <summary>
	/// Holds -1 as a sentinel while the bar is still filling. Once the bar is full it becomes 0 and
	/// grows by deltaTime at the end of each UpdateState.
	/// </summary>
	private float						_XPBarTimeSinceFinishCounting;

	[SerializeField] private GameObject	_homeIcon;
	[SerializeField] private GameObject	_levelSelectIcon;
	/// <summary>
	/// One flag per star, sized to _stars in Awake, so each star's pop effect and sound fire at
	/// most once per opening.
	/// </summary>
	private List<bool>					_starsActivated;

	/// <summary>
	/// Blocks a second button action while one is in progress. Open clears it, and so does the
	/// share popup's callback.
	/// </summary>
	private bool						_isBusy;
	/// <summary>
	/// Ensures GameData.Save runs only once per opening, whether it is triggered by a button or by
	/// reaching FinalResult.
	/// </summary>
	private bool						_hasSaved;

	private bool						_hasLoadedLoadingScreen;

	private SharePopup.SharePopupClickDelegate	_sharePopupDelegate;


	/// <summary>
	/// The assertions only report missing references. After them, it sizes the star flags to the
	/// star list, caches the button positions used later to swap them, and stores the share
	/// callback in a field so Share can hand the same delegate to the popup each time.
	/// </summary>
	protected void Awake ()
	{
		DebugTools.Assert( _nextLevelButton != null, string.Format("ChaseBelnono_TallyScreen {0} has no _nextLevelButton\n", DebugTools.GetHierarchy(gameObject)) );
		DebugTools.Assert( _difficultyBonusLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _levelBonusLabel\n", DebugTools.GetHierarchy(gameObject)) );
		DebugTools.Assert( _timeBonusLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _timeBonusLabel\n", DebugTools.GetHierarchy(gameObject)) );
		DebugTools.Assert( _coinsLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _coinsLabel\n", DebugTools.GetHierarchy(gameObject)) );
		DebugTools.Assert( _totalScoreLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _totalScoreLabel\n", DebugTools.GetHierarchy(gameObject)) );
		DebugTools.Assert( _highScoreLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _highScoreLabel\n", DebugTools.GetHierarchy(gameObject)) );
		DebugTools.Assert( _levelLabel != null, string.Format("ChaseBelnono_TallyScreen {0} has no _levelLabel\n", DebugTools.GetHierarchy(gameObject)) );

		_isBusy				= false;

		_starsActivated = new List<bool>();

		for (int starIndex = 0; starIndex < _stars.Count; starIndex++)
		{
			DebugTools.Assert( _stars[starIndex] != null, string.Format("ChaseBelnono_TallyScreen {0} has no Star #{1}\n", DebugTools.GetHierarchy(gameObject), (starIndex + 1)) );
			_starsActivated.Add(false);
		}

		_baseReplayPosition	= _replayButton.transform.localPosition;
		_baseNextPosition	= _nextButton.transform.localPosition;

		_sharePopupDelegate = SharePopupDelegate;
	}

	
	/// <summary>
	/// Clears the busy and saved flags and resets every widget before the first state starts.
	/// </summary>
	public override void Open ()
	{
		base.Open();

		_isBusy				= false;
		_hasSaved			= false;

		SetStartInterfaceValues();
		_finishedCountingScore	= false;
		_finishedLevelUp		= false;
		// Setting None first means SetState's OnStateEnd call sees a state with no end actions.
		// Without it, a state left over from a previous opening, such as XPCounting, would re-show
		// its buttons or rerun its prompts.
		_currentState = State.None;
		SetState(State.PointCountingDifficultyBonus);

		if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyEndLevelBannerEnabled == true)
		{
			BurstlyPlugin.Instance.ShowAd(BurstlyIds.Instance.PublisherId, BurstlyIds.Instance.GetZoneIdString(BurstlyIds.ZoneIdTypes.EndLevelMenuBanner), BurstlyIds.Instance.GetAdType(BurstlyIds.ZoneIdTypes.EndLevelMenuBanner));
		}

		_winLabel.gameObject.SetActive(GameData.Instance.CurrentRunData.Win);
		_failLabel.gameObject.SetActive(!GameData.Instance.CurrentRunData.Win);
	}
	
	/// <summary>
	/// Hides the banner ad that Open may have shown.
	/// </summary>
	public override void Close ()
	{
		base.Close();

		BurstlyPlugin.Instance.HideAd(BurstlyPlugin.AdType.Unknown);
	}

	/// <summary>
	/// Shows a full-screen end-of-level image only when it is enabled in the ad data, the selected
	/// difficulty equals 10 and the run was won. It then yields one frame at a time until that
	/// screen is closed or closing. Otherwise it finishes without yielding.
	/// </summary>
	public IEnumerator EndLevelImageRoutine()
	{
		AdManager_Data adManagerData = AssetBundleJSONDataLoader<AdManager_Data>.Instance;

		if (adManagerData.FullScreenEndLevelImageEnabled == true && GameManager.SelectedDifficulty == 10 && GameData.Instance.CurrentRunData.Win == true)
		{
			BurstlyPlugin.Instance.HideAd(BurstlyPlugin.AdType.Unknown);
			FullScreenEndLevelImage.ShowScreen("", "", adManagerData.FullScreenEndLevelLabelURL, adManagerData.FullScreenEndLevelAndroidURL);

			while (FullScreenEndLevelImage.Instance.IsClosedOrClosing == false)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Like the other navigation actions, it ignores input while busy and saves at most once. The
	/// actual leaving happens in the coroutine after the ads.
	/// </summary>
	public void Home()
	{
		if (_isBusy == true)
		{
			return;
		}

		_isBusy = true;

		if (_hasSaved == false)
		{
			GameData.Save();
			_hasSaved = true;
		}

		StartCoroutine(HomeRoutine());
	}

	/// <summary>
	/// Waits frame by frame for the promoter ad, then the interstitial, then the end-level image,
	/// in that order. Each wait ends at once when its ad was not shown, as long as IsDone is
	/// already true in that case. It then fades the music, closes the window and returns to the
	/// menu.
	/// </summary>
	public IEnumerator HomeRoutine()
	{
		ShowELVOFENPromoterAd();

		while(_elvofenPromoterPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		ShowBurstlyInterstitial();

		while (_burstlyPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		// The nested routine is stepped by hand with MoveNext so that its frame waits run inside
		// this coroutine without starting a second one.
		IEnumerator endLevelEnumerator = EndLevelImageRoutine();

		while (endLevelEnumerator.MoveNext())
		{
			yield return null;
		}

		ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
		Close();
		ManagerSingleton<GameManager>.Instance.ReturnToMenu();
	}
	
	public void LevelSelection()
	{
		if (_isBusy == true)
		{
			return;
		}

		_isBusy = true;

		if (_hasSaved == false)
		{
			GameData.Save();
			_hasSaved = true;
		}

		StartCoroutine(LevelSelectionRoutine());
	}

	/// <summary>
	/// Same sequence as HomeRoutine, but it ends by returning to level selection.
	/// </summary>
	private IEnumerator LevelSelectionRoutine()
	{
		ShowELVOFENPromoterAd();

		while (_elvofenPromoterPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		ShowBurstlyInterstitial();

		while (_burstlyPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		IEnumerator endLevelEnumerator = EndLevelImageRoutine();

		while (endLevelEnumerator.MoveNext())
		{
			yield return null;
		}

		ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
		Close();
		ManagerSingleton<GameManager>.Instance.ReturnToLevelSelection();
	}
	
	public void Restart()
	{
		if (_isBusy == true)
		{
			return;
		}

		_isBusy = true;
		
		if (_hasSaved == false)
		{
			GameData.Save();
			_hasSaved = true;
		}

		StartCoroutine(RestartRoutine());
	}

	/// <summary>
	/// Hides the banner before the ads, then waits through the same three steps. It closes the
	/// window without fading the music and restarts the current level with false.
	/// </summary>
	private IEnumerator RestartRoutine()
	{
		BurstlyPlugin.Instance.HideAd(BurstlyPlugin.AdType.Unknown);
		ShowELVOFENPromoterAd();

		while (_elvofenPromoterPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		ShowBurstlyInterstitial();

		while (_burstlyPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		IEnumerator endLevelEnumerator = EndLevelImageRoutine();

		while (endLevelEnumerator.MoveNext())
		{
			yield return null;
		}

		Close();
		((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).RestartLevel(false);
	}

	public void PlayNext()
	{
		if (_isBusy == true)
		{
			return;
		}

		_isBusy = true;

		if (_hasSaved == false)
		{
			GameData.Save();
			_hasSaved = true;
		}
		
		StartCoroutine(PlayNextRoutine());
	}

	/// <summary>
	/// The success and failure callbacks both set the same flag, so either outcome counts as the
	/// loading screen being ready.
	/// </summary>
	public void OnAtlasLoaded(BundleInfo bundleInfo, object customData)
	{
		_hasLoadedLoadingScreen = true;
	}

	public void OnAtlasLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		_hasLoadedLoadingScreen = true;
	}

	/// <summary>
	/// After the two ad waits, it raises the selected difficulty by one and restarts with true, so
	/// the next level starts at the higher difficulty. It does not run the end-level image step or
	/// close the window first.
	/// </summary>
	private IEnumerator PlayNextRoutine()
	{
		ShowELVOFENPromoterAd();

		while (_elvofenPromoterPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		ShowBurstlyInterstitial();

		while (_burstlyPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		GameManager.SelectedDifficulty++;
		((ChaseBelnonoGameManager)ManagerSingleton<GameManager>.Instance).RestartLevel(true);
	}
	
	public void Store()
	{
		if (_isBusy == true)
		{
			return;
		}

		_isBusy = true;

		if (_hasSaved == false)
		{
			GameData.Save();
			_hasSaved = true;
		}

		StartCoroutine(StoreRoutine());
	}

	/// <summary>
	/// Same sequence as HomeRoutine and also ends at the menu.
	/// </summary>
	private IEnumerator StoreRoutine()
	{
		ShowELVOFENPromoterAd();

		while (_elvofenPromoterPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		ShowBurstlyInterstitial();

		while (_burstlyPostGameInterstitial.IsDone == false)
		{
			yield return null;
		}

		IEnumerator endLevelEnumerator = EndLevelImageRoutine();

		while (endLevelEnumerator.MoveNext())
		{
			yield return null;
		}

		ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
		Close();
		ManagerSingleton<GameManager>.Instance.ReturnToMenu();
	}

	/// <summary>
	/// Hides every counted label, button, icon and unlock row so the state machine can reveal them
	/// in order, and resets the first three stars to hidden.
	/// </summary>
	private void SetStartInterfaceValues()
	{
		_difficultyBonusLabel.enabled = false;
		_coinsLabel.enabled = false;
		_timeBonusLabel.enabled = false;
		_totalScoreLabel.enabled = false;

		_flipToLevelUpButton.gameObject.SetActive(false);

		_xpBarObject.SetActive(false);

		_replayButton.gameObject.SetActive(false);
		_nextButton.gameObject.SetActive(false);
		_shareButton.gameObject.SetActive(false);

		_homeIcon.SetActive(false);
		_levelSelectIcon.SetActive(false);

		foreach (UISprite sprite in _unlockIconSprites)
		{
			sprite.enabled = false;
		}

		foreach (UILabel label in _unlockTextLabels)
		{
			label.enabled = false;
		}

		_stageLabel.enabled = true;
		_highScoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(sLastHighScore);

		// Falls back to a built-in format string when the localization key is missing, so the
		// stage label always gets a {0} placeholder for the difficulty.
		bool keyMissing;
		string stageText = SellariaLocalization.Instance.GetValue("CA_Message_Stage", out keyMissing);

		if (keyMissing)
		{
			Debug.LogError(string.Format("TallyScreen - key {0} not found in {1}", "CA_Message_Stage", SellariaLocalization.Instance.CurrentLanguage));
			stageText = "Stage {0}";
		}

		_stageLabel.text = string.Format(stageText, SellariaLocalization.Instance.GetFormattedInt(GameManager.SelectedDifficulty));

		// If the run levelled the character up, the stored level is already the new one.
		// Decrementing it shows the pre-run level, which XP counting then raises as the bar
		// crosses thresholds. The +1 below turns the zero-based level into the displayed number,
		// so stored level 4 with a level-up shows 4.
		int playerDataLevel = GameData.Instance.GetCurrentCharacterLevelProgression().Level;

		if (GameData.Instance.CurrentRunData.HasLevelledUp == true)
		{
			playerDataLevel--;
		}

		_levelLabel.text = (playerDataLevel + 1).ToString();

		for (int starIndex = 0; starIndex < 3; starIndex++)
		{
			_stars[starIndex].enabled = false;
			_starsActivated[starIndex] = false;
			_starsGrayed[starIndex].enabled = false;
			_starsParticle[starIndex].Stop();
		}
	}

	/// <summary>
	/// The Escape key acts as a shortcut to level selection only once the tally reaches
	/// FinalResult, and not while the web manager is active.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		UpdateState();

		if (_currentState == State.FinalResult)
		{
			if(Input.GetKeyUp(KeyCode.Escape)&&(!ManagerSingleton<WebManager>.Instance.IsActive()))
			{
				LevelSelection();
			}
		}
	}

	/// <summary>
	/// Both flip requests are ignored while a flip is already running, so a repeated press cannot
	/// restart the rotation halfway through.
	/// </summary>
	private void FlipToLevelUp()
	{
		if (_currentState != State.FlipToLevelUp && _currentState != State.FlipToScoreCounting)
		{
			SetState(State.FlipToLevelUp);
		}
	}

	private void FlipToScoreCounting()
	{
		if (_currentState != State.FlipToLevelUp && _currentState != State.FlipToScoreCounting)
		{
			SetState(State.FlipToScoreCounting);
		}
	}

	/// <summary>
	/// Ducks game audio to zero while the promoter ad is up and restores it to full afterwards.
	/// Nothing is shown when the ad is disabled in the ad data.
	/// </summary>
	public void ShowELVOFENPromoterAd()
	{
		if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.ELVOFENPromoterEndGameInterstitialEnabled == true)
		{
			_elvofenPromoterPostGameInterstitial.ShowAd
			(
				delegate()
				{
					ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(0.0f);
				},
				delegate()
				{
					ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(1.0f);
				}
			);
		}
	}

	public void ShowBurstlyInterstitial()
	{
		// Shown only on a won run, when the ad is enabled, and when the attempt count is a
		// multiple of the interval. With an interval of 3, attempts 0, 3, 6 and so on show the ad.
		// The attempt count rises on every won run whether or not the ad appears, while the show
		// count rises only in the ad's closing callback.
		if (GameData.Instance.CurrentRunData.Win == true && AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyPostGameInterstitialEnabled == true && AdManager.Instance.BurstlyPostGameInterstitialShowAttemptCount % AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyPostGameInterstitialInterval == 0)
		{
			_burstlyPostGameInterstitial.ShowAd(
				delegate()
				{
					ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(0.0f);
				},
				delegate()
				{
					AdManager.Instance.BurstlyPostGameInterstitialShowCount++;
					ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(1.0f);
				}
			);
		}

		if(GameData.Instance.CurrentRunData.Win == true)
		{
			AdManager.Instance.BurstlyPostGameInterstitialShowAttemptCount++;
		}
	}

	/// <summary>
	/// Runs the old state's end actions before the new state's start actions, then zeroes the timer
	/// so every timed state starts counting from its own start.
	/// </summary>
	public void SetState(State newState)
	{
		OnStateEnd(_currentState);
		_currentState = newState;
		OnStateStart(newState);
		_timeSinceLastState = 0.0f;
	}

	public void OnStateStart(State state)
	{
		switch (state)
		{
		case State.PointCountingDifficultyBonus:
			_scorePanel.gameObject.SetActive(true);
			_levelUpPanel.gameObject.SetActive(false);
			// Each counting state starts one label animation with the flip sound. UpdateState
			// ticks it and removes it when done.
			_labelAnimations.Add(new LabelAnimation(_difficultyBonusLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.DifficultyBonus, _animationDuration));
			break;
		case State.PointCountingCoins:
			_labelAnimations.Add(new LabelAnimation(_coinsLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.CoinScore, _animationDuration));
			break;
		case State.PointCountingTimeBonus:
			_labelAnimations.Add(new LabelAnimation(_timeBonusLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.TimeBonus, _animationDuration));
			break;
		case State.PointCountingTotalScore:
			_xpBarObject.SetActive(true);
			_xpSparkleParticle.Stop();
			_xpBarTween.Reset();
			_xpBarTween.Play(true);

			for (int starIndex = 0; starIndex < _stars.Count; starIndex++)
			{
				_starsGrayed[starIndex].enabled = true;
			}

			// The bar starts at the pre-run cumulative score inside its starting level. It fills
			// at half the gained XP per second, so the fill takes about 2 seconds whatever the
			// gain. For example, going from 1000 to 1600 gives 300 per second.
			_currentXPTotalScore	= sLastTotalPoints;
			_currentXPLevel			= GameManager.GetLevelByCumulativeScore((int)sLastTotalPoints);
			_startLevelTotalScore	= GameManager.GetCumulativeScoreForLevel(_currentXPLevel);
			_nextLevelTotalScore	= GameManager.GetCumulativeScoreForLevel(_currentXPLevel + 1);
			_xpCountSpeed			= (GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore - _currentXPTotalScore) / 2f; 
			// Marks the bar as still filling for the XPCounting checks.
			_XPBarTimeSinceFinishCounting = -1.0f;

			UpdateSlider();

			_stageLabel.enabled = false;
			_labelAnimations.Add(TotalScoreAnimation = new LabelAnimation(_totalScoreLabel, ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.NumberFlip"), GameData.Instance.CurrentRunData.TotalScore, _animationDuration));
			break;
		case State.XPCounting:
			break;
		case State.FlipToLevelUp:
			break;
		case State.FlipToScoreCounting:
			break;
		case State.LevelUp:
			_scorePanel.gameObject.SetActive(false);
			_levelUpPanel.gameObject.SetActive(true);
			break;
		case State.Unlocks:
			CollectableType currentCollectable;
			// Fills unlock rows from the top. A level-up adds a level line and possibly a newly
			// unlocked boost, then the next unlockable boost is added if there is one. That makes
			// at most three rows, so the label and sprite lists need at least that many entries.
			int index = 0;

			if (GameData.Instance.CurrentRunData.HasLevelledUp == true)
			{
				_unlockTextLabels[index].text = string.Format(SellariaLocalization.Instance.GetValue("CA_LevelUp_Description"), (GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1));
				SellariaLocalizeScale.AutoFitLabel(_unlockTextLabels[index]);
				_unlockIconSprites[index].spriteName = "Icon_LevelUp";
				_unlockTextLabels[index].enabled = true;
				_unlockIconSprites[index].enabled = true;
				index++;

				currentCollectable = (ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).GetUnlockedPowerUpAtLevel(GameData.Instance.GetCurrentCharacterLevelProgression().Level);

				if (currentCollectable != CollectableType.None)
				{
					_unlockTextLabels[index].text = string.Format(SellariaLocalization.Instance.GetValue("New_Boost_Unlocked"));
					_unlockIconSprites[index].spriteName = TempGetCollectableSpriteName(currentCollectable);
					_unlockTextLabels[index].enabled = true;
					_unlockIconSprites[index].enabled = true;
					index++;
				}
			}

			currentCollectable = (ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).GetNextUnlockablePowerUpAtLevel(GameData.Instance.GetCurrentCharacterLevelProgression().Level);

			if (currentCollectable != CollectableType.None)
			{
				// The unlock level is shown one higher than the stored value, matching the
				// one-based level display used elsewhere.
				_unlockTextLabels[index].text = string.Format(SellariaLocalization.Instance.GetValue("BoostNextBoostAt"), ((ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).GetPowerupUnlockLevel(currentCollectable) + 1));
				_unlockIconSprites[index].spriteName = TempGetCollectableSpriteName(currentCollectable);
				_unlockTextLabels[index].enabled = true;
				_unlockIconSprites[index].enabled = true;
				index++;
			}
			break;
		case State.FinalResult:
			// Reaching the end of the tally saves, unless a button action already did.
			if (_hasSaved == false)
			{
				GameData.Save();
				_hasSaved = true;
			}
			break;
		}
	}

	public void UpdateState()
	{
		_timeSinceLastState += Time.deltaTime;

		switch (_currentState)
		{
		case State.PointCountingDifficultyBonus:
			// Difficulty bonus and coins each wait their 2-second count plus half a second. The
			// time bonus waits 2 extra seconds before the total starts.
			if (_timeSinceLastState > _animationDuration + 0.5f)
			{
				SetState(State.PointCountingCoins);
			}
			break;
		case State.PointCountingCoins:
			if (_timeSinceLastState > _animationDuration + 0.5f)
			{
				SetState(State.PointCountingTimeBonus);
			}
			break;
		case State.PointCountingTimeBonus:
			if (_timeSinceLastState > _animationDuration + 2.0f)
			{
				SetState(State.PointCountingTotalScore);
			}
			break;
		case State.PointCountingTotalScore:
			if (TotalScoreAnimation != null)
			{
				for (int starIndex = 0 ; starIndex < _stars.Count ; starIndex++)
				{
					// A star lights up once the counted total exceeds that star's score threshold,
					// and only for indexes below the run's earned star count. The flag check keeps
					// its tween, particles and sound from firing again on later frames.
					bool starActived = TotalScoreAnimation.CurrentValue > (ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager).GetScoreForStar(starIndex) && starIndex  < GameData.Instance.CurrentRunData.StarCount;
				
					if (starActived && _starsActivated[starIndex] != starActived)
					{
						_stars[starIndex].enabled = true;
						_starsActivated[starIndex] = true;
						_starsTweener[starIndex].Reset();
						_starsTweener[starIndex].Play(true);
						_starsParticle[starIndex].Play();
						ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.StarPop").Play();
					}
				}
			}

			// After the 2-second count, XP counting begins even though the total label may still
			// be finishing in the animation list.
			if (_timeSinceLastState > _animationDuration)
			{
				SetState(State.XPCounting);
			}
			break;
		case State.XPCounting:
			// The bar starts filling only once its appear tween has finished and disabled itself.
			// The sentinel stops any further counting once the bar is full.
			if (_xpBarTween.enabled == false && _XPBarTimeSinceFinishCounting == -1.0f)
			{
				if (!_xpSparkleParticle.isPlaying)
				{
					_xpSparkleParticle.Play();
				}

				if (ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.XPBar").IsPlaying() == false)
				{
					ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.XPBar").Play();
				}

				float delta = _xpCountSpeed * Time.deltaTime;
				float prevXPTotalScore = _currentXPTotalScore;
				// The value is clamped at the character's current cumulative score, so the last
				// frame cannot overshoot the final XP.
				_currentXPTotalScore = Mathf.Min(_currentXPTotalScore + delta, GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore);

				// Crossing the next level's threshold this frame moves the bar's bracket up one
				// level, so the next UpdateSlider maps the rest of the XP into the new level. It
				// also plays the level-up sound and particles. Only one level is crossed per
				// frame.
				if (prevXPTotalScore < _nextLevelTotalScore && _currentXPTotalScore >= _nextLevelTotalScore)
				{
					_currentXPLevel++;
					_startLevelTotalScore	= GameManager.GetCumulativeScoreForLevel(_currentXPLevel);
					_nextLevelTotalScore	= GameManager.GetCumulativeScoreForLevel(_currentXPLevel + 1);
					ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.HighScore").Play();
					_levelUpParticle.Play();
					_levelLabel.text = SellariaLocalization.Instance.GetFormattedInt(_currentXPLevel + 1);
				}

				UpdateSlider();

				// Records when the bar filled up and stops its sparkle and loop sound. The
				// transition below then waits one more second.
				if (_XPBarTimeSinceFinishCounting == -1.0f && _currentXPTotalScore >= GameData.Instance.GetCurrentCharacterLevelProgression().CumulativeScore)
				{
					_timeXPBarFinished = _timeSinceLastState;
					_XPBarTimeSinceFinishCounting = 0.0f;

					_xpSparkleParticle.Stop();

					ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.XPBar").Stop();
				}
			}

			if (_XPBarTimeSinceFinishCounting != -1.0f)
			{
				// One second after the bar fills, the tally goes to the level-up flip if the run
				// levelled up, or straight to FinalResult.
				if (_timeSinceLastState - _timeXPBarFinished > 1.0f)
				{
					if (GameData.Instance.CurrentRunData.HasLevelledUp == true)
					{
						SetState(State.FlipToLevelUp);
					}
					else
					{
						SetState(State.FinalResult);
					}
				}
			}
			break;
		case State.FlipToLevelUp:
			// After the flip, the level-up panel is shown, unless it was already seen, in which
			// case the tally jumps to the final result.
			UpdateFlipState(_scorePanel, _levelUpPanel, (_finishedLevelUp == true) ? State.FinalResult : State.LevelUp);
			break;
		case State.FlipToScoreCounting:
			UpdateFlipState(_levelUpPanel, _scorePanel, (_finishedCountingScore == true) ? State.FinalResult : State.PointCountingCoins);
			break;
		case State.LevelUp:
			// LevelUp holds for 0.2 seconds, or passes at once when there was no level-up. Unlocks
			// lasts a single frame, since its rows are filled in its start actions.
			if (_timeSinceLastState > 0.2f || GameData.Instance.CurrentRunData.HasLevelledUp == false)
			{
				SetState(State.Unlocks);
			}
			break;
		case State.Unlocks:
			SetState(State.FinalResult);
			break;
		case State.FinalResult:
			_homeIcon.SetActive(true);
			_levelSelectIcon.SetActive(true);
			break;
		}

		// Finished animations are removed in place, and the index is stepped back so the element
		// that shifts into the freed slot is not skipped.
		for (int animationIndex = 0; animationIndex < _labelAnimations.Count; animationIndex++)
		{
			_labelAnimations[animationIndex].Update();

			if (_labelAnimations[animationIndex].Finished == true)
			{
				_labelAnimations.RemoveAt(animationIndex);
				animationIndex--;
			}
		}

		if (_XPBarTimeSinceFinishCounting != -1.0f)
		{
			_XPBarTimeSinceFinishCounting += Time.deltaTime;
		}
	}

	/// <summary>
	/// Maps progress within the current level onto 0.13 to 1.0, so an empty bar still shows a
	/// minimum fill. For example, with a start of 1000, a next threshold of 2000 and a current
	/// value of 1500, progress is 0.5 and the slider is 0.5 × 0.87 + 0.13 = 0.565.
	/// </summary>
	private void UpdateSlider()
	{
		_xpBarSlider.sliderValue = ((_currentXPTotalScore - _startLevelTotalScore) / (_nextLevelTotalScore - _startLevelTotalScore) * 0.87f) + 0.13f;
	}

	/// <summary>
	/// The flip takes half a second. During the first half the current panel turns from 0 to 90
	/// degrees around Y. At the midpoint the panels swap, and the next panel turns back from 90 to
	/// 0. At 0.125 seconds the ratio is 0.25 and the current panel is at 45 degrees.
	/// </summary>
	private void UpdateFlipState(GameObject currentPanel, GameObject nextPanel, State nextState)
	{
		float ratio = Mathf.Clamp(_timeSinceLastState / 0.5f, 0.0f, 1.0f);

		currentPanel.gameObject.SetActive(ratio < 0.5f);
		nextPanel.gameObject.SetActive(ratio >= 0.5f);

		if (ratio < 0.5f)
		{
			currentPanel.transform.rotation = Quaternion.Euler(0.0f, 180.0f * ratio, 0.0f);
		}
		else
		{
			nextPanel.transform.rotation = Quaternion.Euler(0.0f, 180.0f * (1.0f - ratio), 0.0f);
		}

		if (_timeSinceLastState > 0.5f)
		{
			SetState(nextState);
		}
	}

	public void OnStateEnd(State state)
	{
		switch (state)
		{
		// A new high score updates the label and plays the celebration when the total-score count
		// ends. The sLastHighScore field itself is not changed here.
		case State.PointCountingTotalScore:
			if (GameData.Instance.CurrentRunData.TotalScore > sLastHighScore)
			{
				_highScoreLabel.text = SellariaLocalization.Instance.GetFormattedInt(GameData.Instance.CurrentRunData.TotalScore);
				_highScoreParticleSystem.Play();
				ManagerSingleton<AudioManager>.Instance.GetAudioNode("SFX.UI.Tally.HighScore").Play();
			}
			break;
		case State.XPCounting:
			_flipToLevelUpButton.gameObject.SetActive(true);
			_shareButton.gameObject.SetActive(true);
			_replayButton.gameObject.SetActive(true);

			// The next button appears only while the selected difficulty is below the first
			// mini-game unlock level. Otherwise the replay button moves onto the next button's
			// position so the layout has no gap.
			if (GameManager.SelectedDifficulty < GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0])
			{
				_replayButton.transform.localPosition = _baseReplayPosition;
				_nextButton.gameObject.SetActive(true);
			}
			else
			{
				_replayButton.transform.localPosition = _baseNextPosition;
				_nextButton.gameObject.SetActive(false);
			}

			_finishedCountingScore = true;

			// Creates default preferences when none are loaded, so the rate prompt check below can
			// read them.
			if (GameData.Instance.Preferences == null)
			{
				GameData.Instance.Preferences = new GameData.PlayerPreferences();
				GameData.Instance.Preferences.RateMeAlreadyShowed = false;
			}

			// The review prompt appears at most once, after a three-star run at difficulty 3 or
			// higher. The flag is set right after the request.
			if (GameData.Instance.Preferences.RateMeAlreadyShowed == false && GameData.Instance.CurrentRunData.StarCount == 3 && GameManager.SelectedDifficulty >= 3)
			{
				bool foundValue;
				string titleText = SellariaLocalization.Instance.GetValue("RateMyAppTitle", out foundValue);
				string messageText = SellariaLocalization.Instance.GetValue("RateMyAppMsg", out foundValue);
				EtceteraAndroid.askForReviewNow(titleText, messageText, false);
				GameData.Instance.Preferences.RateMeAlreadyShowed = true;
			}

			break;
		// Both panel rotations are reset after the flip to the level-up panel, so neither is left
		// tilted from the animation.
		case State.FlipToLevelUp:
			_scorePanel.transform.rotation = Quaternion.identity;
			_levelUpPanel.transform.rotation = Quaternion.identity;
			break;
		case State.Unlocks:
			_finishedLevelUp = true;
			break;
		}
	}

	/// <summary>
	/// Returns a display name for each collectable type, or an empty string for a value not listed.
	/// </summary>
	private string TempGetCollectableName(CollectableType collectableType)
	{
		switch (collectableType)
		{
		case CollectableType.Magnet:
			return "magnet";
		case CollectableType.Invulnerability:
			return "invulnerability";
		case CollectableType.BigCoin:
			return "big coin";
		case CollectableType.TimeBonus:
			return "time bonus";
		case CollectableType.CoinMultiplier:
			return "coin multiplier";
		case CollectableType.SpeedBoost:
			return "speed boost";
		case CollectableType.Count:
			return "...count?";
		case CollectableType.None:
			return "...none?";
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps a collectable type to the atlas sprite used for its icon in the unlock rows. Count,
	/// None and any unlisted value give an empty name.
	/// </summary>
	private string TempGetCollectableSpriteName(CollectableType collectableType)
	{
		switch (collectableType)
		{
		case CollectableType.Magnet:
			return "TallyBox_Magnet";
		case CollectableType.Invulnerability:
			return "TallyBox_Invulnerability";
		case CollectableType.BigCoin:
			return "Icon_MULogo";
		case CollectableType.TimeBonus:
			return "TallyBox_Time";
		case CollectableType.CoinMultiplier:
			return "TallyBox_2X";
		case CollectableType.SpeedBoost:
			return "TallyBox_Speed";
		case CollectableType.Count:
			return string.Empty;
		case CollectableType.None:
			return string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns a fixed description for each collectable type, or an empty string for a value not
	/// listed.
	/// </summary>
	private string TempGetCollectableDescription(CollectableType collectableType)
	{
		switch (collectableType)
		{
		case CollectableType.Magnet:
			return "Attracts surrounding coins for 12 seconds";
		case CollectableType.Invulnerability:
			return "Cannot stumble on obstacles";
		case CollectableType.BigCoin:
			return "Increases coin bonus";
		case CollectableType.TimeBonus:
			return "Increases time bonus";
		case CollectableType.CoinMultiplier:
			return "Multiplies points by 2";
		case CollectableType.SpeedBoost:
			return "Give player a speed boost";
		case CollectableType.Count:
			return "...count?";
		case CollectableType.None:
			return "...none?";
		}
		return string.Empty;
	}

	/// <summary>
	/// Called back by the share popup to clear the busy flag, so the other buttons work again after
	/// sharing.
	/// </summary>
	public void SharePopupDelegate()
	{
		_isBusy = false;
	}

	/// <summary>
	/// Marks the screen busy while the share popup is open. The popup's callback clears the flag
	/// again.
	/// </summary>
	public void Share()
	{
		if (_isBusy == true)
		{
			return;
		}

		_isBusy = true;
		SharePopup.ShowPopup(_sharePopupDelegate);
	}
}
