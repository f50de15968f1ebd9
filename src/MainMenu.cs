/*
 * Drives the main menu scene: it moves the camera between three room anchors, pulses random
 * idle-break flags on the character animator, runs a one-time pre-game interstitial and an
 * optional banner, asks once for push-notification consent, and routes buttons to scenes. Update
 * is the hub: it counts down a requested quit, waits while paused or while the interstitial runs,
 * and then handles the first-boot reload, the consent prompt, the back key, idle breaks and the
 * camera move. IsBusy gathers the shared state that gates the prompt, the exit popup and most
 * buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : UIWindow
{
	/// <summary>
	/// Length of one camera move between rooms, in seconds, and the duration of
	/// _roomTransitionTimer.
	/// </summary>
	private const float kf_RoomTransitionTime = 0.75f;

	/// <summary>
	/// Number of IdleBreak animator bools; Update picks one of IdleBreak1 to IdleBreak3.
	/// </summary>
	private const int ki_NumIdleBreaksOnCharacterAnim = 3;

	/// <summary>
	/// Wait before the More Cytera and More Monsters actions run inside LaunchDelayedAction.
	/// </summary>
	private const float kf_SecondsBeforeDelayedAction = 0.3f;

	/// <summary>
	/// Set while the exit popup is open; ConfirmExit clears it only on "no", so a confirmed quit
	/// stays busy.
	/// </summary>
	private bool _isBusy = false;

	/// <summary>
	/// True from opening the referral store until the app resumes; OnApplicationPause clears it and
	/// IsBusy reads it.
	/// </summary>
	private bool _cyteraStoreOpen = false;

	/// <summary>
	/// Frame countdown for quitting: -1 means idle and ConfirmExit sets 3, so Update goes 3, 2, 1,
	/// 0 and kills the process on the third frame.
	/// </summary>
	private int _wantToQuit = -1;

	/// <summary>
	/// Static, so it survives the scene reload that Update triggers; the first-boot reload happens
	/// at most once per process.
	/// </summary>
	private static bool firstTimeUpdate = true;

	private const string k_DefaultReferralStoreURL = "https://referral.publisher.example/mobilenetwork/referralstore/bootstrap/";

	private const string k_ReferralStoreVersion = "1.1.0";

	#region Rooms

	public enum Rooms
	{
		LivingRoom,
		BedRoom,
		Basement,
		Count
	}

	private Rooms _currentRoom = Rooms.LivingRoom;
	/// <summary>
	/// The setter enables only the room UI whose index equals the enum value, so _roomUIs must be
	/// filled before any assignment.
	/// </summary>
	private Rooms CurrentRoom
	{
		get
		{
			return _currentRoom;
		}
		set
		{
			_currentRoom = value;
			for ( int i = 0; i < _roomUIs.Length; ++i )
				_roomUIs[ i ].gameObject.SetActive( i == (int) CurrentRoom );
		}
	}

	/// <summary>
	/// Destination of the current camera move; Update reads it until the timer finishes and it
	/// becomes CurrentRoom.
	/// </summary>
	private Rooms _targetRoom;
	private Rooms TargetRoom
	{
		get
		{
			return _targetRoom;
		}
		set
		{
			_targetRoom = value;
		}
	}
	
	public Transform LivingRoomCameraPosition;
	public Transform BedRoomCameraPosition;
	public Transform BasementCameraPosition;
	
	public GameObject MovieTextureObject;
	
	public Transform LivingRoomUI;
	public Transform BedRoomUI;
	public Transform BasementUI;
	
	public BurstlyInterstitial	BurstlyPreGameAd;

	/// <summary>
	/// Switched off in Start on the first-boot device path, where Update reloads the scene before
	/// the menu is used.
	/// </summary>
	public Camera[] CameraToDisable;
	
	/// <summary>
	/// Stopped in Awake so no move runs at startup; TransitionToRoom resets it to begin one.
	/// </summary>
	private Timer _roomTransitionTimer;

	private Transform[] _roomTransforms;
	private Transform[] _roomUIs;

	[SerializeField]
	private Transform _cameraTransform;
	#endregion

	[SerializeField]
	private Animator _mikeAnimator;
	public Animator MikeAnimator
	{
		get
		{
			return _mikeAnimator;
		}
	}

	private Timer _idleBreakTimer;
	/// <summary>
	/// Index of the IdleBreak bool last set true, from 1 to 3; it is 0 before the first break.
	/// </summary>
	public int _idleBreak = 0;

	[SerializeField]
	private float _minTimeForIdleBreak = 5.0f;
	public float MinTimeForIdleBreak
	{
		get
		{
			return _minTimeForIdleBreak;
		}
	}

	[SerializeField]
	private float _maxTimeForIdleBreak = 15.0f;
	public float MaxTimeForIdleBreak
	{
		get
		{
			return _maxTimeForIdleBreak;
		}
	}

	#region Unity Callbacks
	protected void Awake()
	{
		QualityManager.Instantiate();		

		// MainMenu needs to specify the order
		_roomTransforms     = new Transform[] { LivingRoomCameraPosition, BedRoomCameraPosition, BasementCameraPosition };
		// Both arrays are indexed by (int)Rooms, so Basement maps to index 2 and the entries must
		// stay in enum order.
		_roomUIs            = new Transform[] { LivingRoomUI, BedRoomUI, BasementUI };

		_roomTransitionTimer                = new Timer(kf_RoomTransitionTime); 
		_roomTransitionTimer.Stop();

		// Must come after _roomUIs is built, because the setter loops over it; this leaves only
		// the living room UI active.
		CurrentRoom = Rooms.LivingRoom;

		// Initialize crittercism plugin
		CrittercismPlugin.Instance.Init();

		_idleBreakTimer = new Timer();

		DebugTools.Assert( MikeAnimator != null, string.Format( "MainMenu {0} has no MikeAnimator\n", DebugTools.GetHierarchy( this.gameObject ) ) );

		// Load Image_Background_Loading to be displayed in LoadingScreen_Black
		UnityService<BundleDownloadManager>.Instance.LoadBundle("Image_Background_Loading", false, null, null, null);
	}

	protected override void Start()
	{
		base.Start();

		// On the first-boot path (a device model containing the checked name and no isFirstBoot
		// key), cameras are disabled and music is skipped because Update reloads this scene; on
		// that reload firstTimeUpdate is false and music plays.
		if(firstTimeUpdate && SystemInfo.deviceModel.ToLower().Contains("samsung") && !PlayerPrefs.HasKey("isFirstBoot")){
			foreach(Camera cam in CameraToDisable){
				cam.enabled = false;
			}
		}
		else{
            ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Menu.MU_MonsU_MainMenu", true, false);
		}

        // Initialize Game Data
        if (GameData.Instance.Preferences == null)
        {
            // First time this is called
            GameData.Instance.Preferences = new GameData.PlayerPreferences();           // Create preferences
            GameData.Instance.Preferences.RateMeAlreadyShowed = false;                  // Init once only
            GameData.Instance.Preferences.PushNotificationPromptAlreadyShown = false;   // Init once only
            GameData.Instance.Preferences.ArePushNotificationsEnabled = false;          // Init once only
        }
        else
        {
            // Read preferences
            if (GameData.Instance.Preferences.PushNotificationPromptAlreadyShown)
            {
                // A choice stored in an earlier session is reapplied at each start; if the prompt
                // was never shown, Update shows it later.
                if (GameData.Instance.Preferences.ArePushNotificationsEnabled)
                    UrbanAirshipWrapper.EnablePushNotification();
                else
                    UrbanAirshipWrapper.DisablePushNotification();

            }
        }

        // Ad for Referralstore
        AnalyticsEvent.SendAdAction("Main_Button", "More_Cytera", "Impression", "", k_ReferralStoreVersion);

        // Runs alongside Update, which returns early until the interstitial reports done.
        StartCoroutine(AdRoutine());
        
       
    }

    /// <summary>
    /// Shows the pre-game interstitial only while its show count is 0; the end callback increments
    /// that count and restores audio, so it is not shown again while the count is kept. The routine
    /// polls IsDone once per frame, then stops the activity indicator and may show the banner.
    /// </summary>
    IEnumerator AdRoutine()
	{
		if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyPreGameInterstitialEnabled &&
		    AdManager.Instance.BurstlyPreGameInterstitialShowCount == 0)
		{
			// First time: The game went from SplashScreen to MainMenu
			// Show interstitial ad (Branded full-screen ad)
			BurstlyPreGameAd.ShowAd(
			() =>
			{
				// Start 
				ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(0.0f);
			},
			() =>
			{
				// End
				AdManager.Instance.BurstlyPreGameInterstitialShowCount++;
				ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForAd(1.0f);
			});
			
			while (!BurstlyPreGameAd.IsDone)
			{
				yield return null;
			}
		}
		
		// Stop Activity Indicator here, before skipping to the rest of the Update()
		Handheld.StopActivityIndicator();
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);
        
        // Show main menu banner (if enable)
        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.BurstlyMainMenuBannerEnabled)
		{
			// Skips the banner on the first-boot path, since Update is about to reload the scene;
			// the reloaded menu fails this check and shows it.
			if(firstTimeUpdate && SystemInfo.deviceModel.ToLower().Contains("samsung") && !PlayerPrefs.HasKey("isFirstBoot")){
				yield break;
			}
          
			BurstlyPlugin.Instance.ShowAd(BurstlyIds.Instance.PublisherId, BurstlyIds.Instance.GetZoneIdString(BurstlyIds.ZoneIdTypes.MainMenuBanner), BurstlyIds.Instance.GetAdType(BurstlyIds.ZoneIdTypes.MainMenuBanner));
		}
	}
    	
    // Called when Allow Push Notifications popup has been answered
    private void OnAllowPushNotificationAnswered(string buttonText)
    {
        Debug.Log("OnAllowPushNotificationAnswered: " + buttonText);

        // Each handler removes both subscriptions, so the answer is handled once and later alerts
        // do not reach these handlers.
        EtceteraAndroidManager.alertButtonClickedEvent -= OnAllowPushNotificationAnswered;
        EtceteraAndroidManager.alertCancelledEvent -= OnAllowPushNotificationCancelled;

		bool check;
		// The alert reports the pressed button's text, so consent is decided by comparing it with
		// the same localized OK label used to show the alert; any other label counts as refusal.
		string okButtonValue 		= SellariaLocalization.Instance.GetValue("Popup_ButtonOk", out check);

        // Enable or disable push notification
        GameData.Instance.Preferences.ArePushNotificationsEnabled = (buttonText == okButtonValue);

        if (GameData.Instance.Preferences.ArePushNotificationsEnabled)
            UrbanAirshipWrapper.EnablePushNotification();
        else
            UrbanAirshipWrapper.DisablePushNotification();

        // Persists both the choice and the PushNotificationPromptAlreadyShown flag set in Update.
        GameData.Save();
    }

    // Called when Allow Push Notifications popup has been cancelled
    private void OnAllowPushNotificationCancelled()
    {
        Debug.Log("OnAllowPushNotificationCancelled");

        EtceteraAndroidManager.alertButtonClickedEvent -= OnAllowPushNotificationAnswered;
        EtceteraAndroidManager.alertCancelledEvent -= OnAllowPushNotificationCancelled;

        // Cancelling the alert is treated as a refusal.
        GameData.Instance.Preferences.ArePushNotificationsEnabled = false;
        UrbanAirshipWrapper.DisablePushNotification();
        GameData.Save();
    }

	protected override void Update()
	{
		base.Update();

		// Checked before the pause test, so a confirmed quit still completes while the game is
		// paused.
		if(_wantToQuit > 0){
			if(--_wantToQuit == 0){
				AnalyticsEvent.SendAppEnd();
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			}
		}

		// While paused or while the interstitial is up, nothing below runs: no prompt, back key,
		// idle breaks or camera move.
		if( GameFlowManager.IsPaused() || !BurstlyPreGameAd.IsDone )
			return;

		if(firstTimeUpdate){
			firstTimeUpdate = false;
			// Writes the isFirstBoot key so this path never repeats on later launches, then
			// reloads this scene; Start on the reload sees the key and plays music.
			if(SystemInfo.deviceModel.ToLower().Contains("samsung") && !PlayerPrefs.HasKey("isFirstBoot")){
				Debug.Log(SystemInfo.deviceModel);
				Debug.Log("MainMenu.Update - firstTimeUpdate && isFirstBoot");
				PlayerPrefs.SetInt("isFirstBoot", 0);
				GameFlowManager.LoadScene("MainMenu", "LoadingScreen_Black");
			}
		}
		// Ask the player if he allows push notifications
        if (!GameData.Instance.Preferences.PushNotificationPromptAlreadyShown && !IsBusy())
        {
            // Marked shown before the alert opens so later frames do not show it again; whichever
            // handler runs then saves it.
            GameData.Instance.Preferences.PushNotificationPromptAlreadyShown = true;

            EtceteraAndroidManager.alertButtonClickedEvent += OnAllowPushNotificationAnswered;
            EtceteraAndroidManager.alertCancelledEvent += OnAllowPushNotificationCancelled;

			bool check;
			string titleValue 			= SellariaLocalization.Instance.GetValue("PushNotificationPromptTitle", out check);
			string msgValue 			= SellariaLocalization.Instance.GetValue("PushNotificationPromptMessage", out check);			
			string okButtonValue 		= SellariaLocalization.Instance.GetValue("Popup_ButtonOk", out check);
			string dontAllowButtonValue = SellariaLocalization.Instance.GetValue("PopupButton_DontAllow", out check);

			EtceteraAndroid.showAlert(titleValue, msgValue, okButtonValue, dontAllowButtonValue);
        }

        // The back key opens the exit confirmation, and _isBusy blocks the prompt, the buttons and
        // further popups until ConfirmExit answers.
        if (!IsBusy() && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
        {
            _isBusy = true;
            PopupMenu.ShowPopup("MainMenu_ExitTitle", "MainMenu_ExitMsg", ConfirmExit);
        }

        // Idle Breaks
        _idleBreakTimer.Update(Time.deltaTime);

        // When the idle timer expires, it restarts with a random length between the min and max
        // and one IdleBreak bool is set true; integer Random.Range excludes its upper bound, so 0
        // to 2 plus 1 gives 1 to 3. The next frame, with the timer running, sets it false, so each
        // break is a one-frame pulse.
        if (_idleBreakTimer.IsDone())
        {
            _idleBreakTimer.Start( Random.Range( MinTimeForIdleBreak, MaxTimeForIdleBreak));
            _idleBreak = Random.Range(0, ki_NumIdleBreaksOnCharacterAnim) + 1;
			MikeAnimator.SetBool("IdleBreak" + _idleBreak.ToString(), true);
        }
        else
        {
					MikeAnimator.SetBool("IdleBreak" + _idleBreak.ToString(), false);
            
        }
        // Move Camera to room
        if (!_roomTransitionTimer.IsDone())
        {
            _roomTransitionTimer.Update(Time.deltaTime);
            // CurrentRoom stays the origin during the move, so the lerp runs from the old room's
            // anchor to the target's by elapsed fraction; on the finishing frame the camera snaps
            // to the target and the room UI switches.
            if (!_roomTransitionTimer.IsDone())
            {
                // _roomTransforms holds one entry per Rooms value, in the enum's order.
                VectorTools.LerpTransform(ref _cameraTransform, _roomTransforms[(int)CurrentRoom], _roomTransforms[(int)TargetRoom], _roomTransitionTimer.GetPercentTimeElapsed());
            }
            else
            {
                CurrentRoom = TargetRoom;
                VectorTools.ApplyTransform(ref _cameraTransform, _roomTransforms[(int)CurrentRoom]);
            }
        }
	}
	#endregion

	/// <summary>
	/// If an update check is pending, the target scene and its loading screen are stored on
	/// DownloadingScreen and DownloadScene loads first; otherwise the scene loads directly.
	/// </summary>
	public void StartNextSceneToPlay(string scene, string loadingScene)
	{
		// Check for app updates before going to the note specified
		if(ManagerSingleton<AmpsGameManager>.Instance.IsCheckForUpdateNeeded)
		{
			DownloadingScreen.sNextSceneName		= scene;
			DownloadingScreen.sNextLoadingSceneName = loadingScene;
			
			GameFlowManager.LoadScene("DownloadScene", loadingScene);	// Download Assets then goto sNextSceneName
		}
		else
		{
			GameFlowManager.LoadScene(scene, loadingScene);
		}
	}

    #region Button functions
    public void Play()
    {
        if (IsBusy())
            return;

		// Hide <banner-related> ads because they cover up the UIButtons
		HideBanners();

        // A first unlock level of 0 sends the player to the pre-tutorial movie with music fading;
        // any other value opens level selection for ChaseBelnono.
        Debug.Log("MainMenu.Play()");
        // Test to see if player should do the tutorial.
        if (GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0] == 0)
		{
            Debug.Log("MainMenu.Play() - Tutorial...");

			ManagerSingleton<AudioManager>.Instance.FadeMusic( true );

            ChaseBelnonoGameManager.IsTutorialFromMenu = false;
            PreTutorialMovieMenu.ReturnToStageSelectAfterMovie = false;
            StartNextSceneToPlay("PreTutorialMovie", "LoadingScreen_Black");
            Debug.Log("MainMenu.Play() - EOF");
        }
        else
		{
            Debug.Log("MainMenu.Play() - Level Selection...");

            GameManager.CurrentMinigame = GameManager.Minigame.ChaseBelnono;

            StartNextSceneToPlay("LevelSelection", "LoadingScreen_Black");
            Debug.Log("MainMenu.Play() - EOF");
		}
	}
    
	private void ConfirmExit(bool isYes)
    {
        if (isYes )
        {
            // Starts the three-frame quit countdown in Update; _isBusy stays set, so nothing else
            // opens meanwhile.
            _wantToQuit = 3;
        }
        else
        {
            _isBusy = false;				
        }
    }

	#region hide banner
	private void HideBanners()
	{
		// We don't check for banner enabled flag but just try to hide it whatever it current state
		// Ex: Banner could have been previously shown although flag been set to false since then
		if (BurstlyPlugin.IsValid())
			BurstlyPlugin.Instance.HideAd(BurstlyPlugin.AdType.Banner);
	}
	#endregion

    private void OnSettingsClicked()
    {
        if (IsBusy())
            return;

		// Hide <banner-related> ads because they cover up the UIButtons
		HideBanners();

     	GameFlowManager.LoadScene("Settings", "LoadingScreen_Black");
    }

    // Chase arche...as if you did not know
    public void ChaseBelnono()
    {
        // These four load GameSetup directly, without the busy check, banner hiding or update
        // check that Play uses.
        GameManager.CurrentMinigame = GameManager.Minigame.ChaseBelnono;
        GameFlowManager.LoadScene("GameSetup");
    }

    public void ToxicityChallenge()
    {
        GameManager.CurrentMinigame = GameManager.Minigame.ToxicityChallenge;
        GameFlowManager.LoadScene("GameSetup");
    }

    public void AvoidTheParent()
    {
        GameManager.CurrentMinigame = GameManager.Minigame.AvoidTheParent;
        GameFlowManager.LoadScene("GameSetup");
    }

    public void HideNSneak()
    {
        GameManager.CurrentMinigame = GameManager.Minigame.HideAndSneek;
        GameFlowManager.LoadScene("GameSetup");
    }
	#endregion

	#region Camera Movement

	public void GotoBasement()
	{
		TransitionToRoom( Rooms.Basement );
	}

	public void GotoSecondFloor()
	{
		TransitionToRoom( Rooms.BedRoom );
	}

	public void GotoLivingRoom()
	{
		TransitionToRoom( Rooms.LivingRoom );
	}

	public void TransitionToRoom( Rooms room )
	{
		// Does nothing when already in that room; otherwise resetting the timer starts a move, and
		// a call during a move restarts it from CurrentRoom's anchor toward the new room.
		if( CurrentRoom != room ) {
			TargetRoom = room;
			_roomTransitionTimer.Reset();
		}
	}
	#endregion
	
	#region Button functions
	private enum DelayedActions
	{
		MoreCytera,
		MoreMonsters,
		Count
	}

	public void OnClickMoreMonsters()
	{
		if (IsBusy())
			return;

        if (!GUIHelper.CheckInternetAvailability(false))
            return;

        if (Debug.isDebugBuild)
            Debug.Log("More monsters");

		// Busy state and connectivity are checked here; the action itself runs after
		// kf_SecondsBeforeDelayedAction.
		StartCoroutine(LaunchDelayedAction(kf_SecondsBeforeDelayedAction, DelayedActions.MoreMonsters));
	}
	
	public void OnClickMoreCytera()
	{
		if (IsBusy())
			return;

        if (!GUIHelper.CheckInternetAvailability(false))
            return;

		StartCoroutine(LaunchDelayedAction(kf_SecondsBeforeDelayedAction, DelayedActions.MoreCytera));
	}

	IEnumerator LaunchDelayedAction(float seconds, DelayedActions action)
	{
		yield return new WaitForSeconds(seconds);
		
		switch (action)
		{
		case DelayedActions.MoreCytera:

            // Setting the flag makes IsBusy true until the app resumes from the store.
            ReferralStorePlugin.Instance.OpenMoreGamesWindow(ShowReferralStore);
            _cyteraStoreOpen = true;

			break;
		case DelayedActions.MoreMonsters:

            // English gets one page and any other language gets the other.
            string url = SellariaLocalization.Instance.CurrentLanguage == "English" ? 
			             "http://cdn.gamestudio.example/monstersu/more-monsters/mu_goo_us.html" : 
			             "http://cdn.gamestudio.example/monstersu/more-monsters/mu_goo_world.html";

            Debug.Log("MainMenu.OnClickMoreMonsters() - Before showWebPage");
            AnalyticsEvent.showWebPage("Customer Support", url);
            Debug.Log("MainMenu.OnClickMoreMonsters() - After showWebPage");

			break;
		}
	}

    private void OnApplicationPause(bool pause)
    {
        // Resuming after the store sent the app to the background clears the flag, so the menu
        // buttons respond again.
        if (_cyteraStoreOpen && !pause) // go back when leaving ap
        {
            _cyteraStoreOpen = false;
        }
    }

    /// <summary>
    /// Callback passed to the store window; it only logs the value.
    /// </summary>
    private void ShowReferralStore(bool show)
    {
        Debug.Log("ShowReferralStore " + show + "\n");
    }
	#endregion

	private bool IsBusy()
	{
		// True if any modal source is active; the consent prompt, the back key, Play, settings and
		// both More buttons check it before acting.
		return _isBusy || GameFlowManager.IsLoading() ||
			ManagerSingleton<WebManager>.Instance.IsActive() || _cyteraStoreOpen;
	}
}
