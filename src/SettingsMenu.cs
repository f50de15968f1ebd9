/*
 * Edits game settings through a private working copy: every slider or switch change writes into
 * _currentSettings and Apply immediately pushes a clone into the SettingsManager and applies it,
 * so audio and input react while the menu is open. Awake builds the social callbacks, resolves the
 * slider sounds, loads the controls from the manager and snapshots a start copy, in that order.
 * Facebook and Twitter buttons either log out at once or start an asynchronous login, with a busy
 * flag blocking both buttons until the completion callback clears it. Leaving goes back to the
 * pause menu in game or loads the main menu, and destruction saves the settings.
 */
using UnityEngine;

public class SettingsMenu : UIWindow {
    #region public attributes
    public UISlider SliderMusic;
    public UISlider SliderSound;
    public UISlider SliderSubtitles;
    public UISlider SliderAccelerometerEnable;
    public UISlider SliderAccelerometerSensitivity;
    public string SliderDownSoundPath;
    public string SliderUpSoundPath;
    public string SliderSlideSoundPath;
    #endregion

    /// <summary>
    /// Snapshot taken by SetStartValues and restored by Revert; _currentSettings is the copy the
    /// controls edit, never the manager's own object.
    /// </summary>
    private GameSettings _startSettings;
    private GameSettings _currentSettings;

    [SerializeField]
    private GameObject _facebookLoggedInButtonVisuals = null;
    [SerializeField]
    private GameObject _facebookLoggedOutButtonVisuals = null;

    [SerializeField]
    private GameObject _twitterLoggedInButtonVisuals = null;
    [SerializeField]
    private GameObject _twitterLoggedOutButtonVisuals = null;

    /// <summary>
    /// Chooses where leaving leads: true reopens the pause menu, false loads the main menu scene.
    /// </summary>
    [SerializeField]
    private bool _isInGame = false;
    /// <summary>
    /// Set when a Facebook or Twitter login starts and cleared only in the matching completion
    /// callback; while set, both social buttons ignore clicks.
    /// </summary>
    private bool IsBusy = false;
    private SellariaFacebookWrapper.ExecutionCompleteDelegate _socialCommandComplete;
    private SellariaTwitterWrapper.TwitterDelegate _twitterCommandComplete;

    /// <summary>
    /// Resolved from the three path strings in Awake and played by the slider handlers, so the
    /// paths must be set before Awake runs.
    /// </summary>
    private AudioNode _sliderDownSoundNode;
    private AudioNode _sliderUpSoundNode;
    private AudioNode _sliderSlideSoundNode;


    private void Awake() {
        _socialCommandComplete = new SellariaFacebookWrapper.ExecutionCompleteDelegate(FacebookCommandComplete);
        _twitterCommandComplete = new SellariaTwitterWrapper.TwitterDelegate(TwitterCommandComplete);

        DebugTools.Assert(_facebookLoggedInButtonVisuals != null, string.Format("SettingsMenu {0} has no _facebookLoggedInButtonVisuals\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_facebookLoggedOutButtonVisuals != null, string.Format("SettingsMenu {0} has no _facebookLoggedOutButtonVisuals\n", DebugTools.GetHierarchy(gameObject)));

        DebugTools.Assert(_twitterLoggedInButtonVisuals != null, string.Format("SettingsMenu {0} has no _twitterLoggedInButtonVisuals\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_twitterLoggedOutButtonVisuals != null, string.Format("SettingsMenu {0} has no _twitterLoggedOutButtonVisuals\n", DebugTools.GetHierarchy(gameObject)));

        _sliderDownSoundNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(SliderDownSoundPath);
        _sliderUpSoundNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(SliderUpSoundPath);
        _sliderSlideSoundNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(SliderSlideSoundPath);

        // UpdateInterfaceValues fills _currentSettings, which SetStartValues then clones; in the
        // other order the clone would be taken from a null field.
        UpdateInterfaceValues();
        SetStartValues();
    }

    override protected void Start() {
        base.Start();
        ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Menu.MU_MonsU_MainMenu", true, false);

        // The interstitial is only requested when the loaded ad data enables it.
        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.IAdMenuBannerEnabled) {
            ManagerSingletonPlugins<SellariaIADManager>.Instance.ShowInterstitial();
        }
    }

    private void OnDestroy() {
        // Saves whatever Apply last pushed into the manager, so changes persist without an
        // explicit confirm.
        ManagerSingleton<SettingsManager>.Instance.Save();
    }

    #region update & inputs
    //----------------------------------------------------
    // detects android back key press
    public void Update() {
        // Escape is the Android back key; it is ignored while the web manager is active so that
        // view can use it.
        if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive()) {
            OnBackClicked();
        }
    }
    #endregion

    #region side menu buttons callbacks
    void OnBackClicked() {
        // Settings are applied before the web-manager check, so they reach the manager even when
        // navigation is then skipped.
        Apply();
        if (ManagerSingleton<WebManager>.Instance.IsActive())
		{
			return;
		}
        
		if (_isInGame) {
            Close();
            ManagerSingleton<UIManager>.Instance.ShowWindow("PauseMenu");
        } else {
            // Flagged before the scene load starts so the web manager knows a load is in progress.
            ManagerSingleton<WebManager>.Instance.IsLoadingScene = true;
            GameFlowManager.LoadScene("MainMenu", "LoadingScreen_Black");
        }
    }

    void OnResetClicked() {
        // Only the two volumes go back to 1; subtitles and accelerometer settings keep their
        // values. UpdateInterfaceValues then reloads from the manager that Apply just updated, so
        // the sliders move to full.
        _currentSettings.MusicVolume = 1.0f;
        _currentSettings.SFXVolume = 1.0f;
        Apply();
        UpdateInterfaceValues();
    }

    void OnResetPopupResult(bool mustReset) {
        // Resets everything in the manager, reloads the controls and takes a new start snapshot so
        // Revert would return to the reset values.
        if (mustReset) {
            ManagerSingleton<SettingsManager>.Instance.ResetGameSettings();
            UpdateInterfaceValues();
            SetStartValues();
        }
    }

    void OnMusicSliderChanged(float value) {
        _sliderSlideSoundNode.Play();
        _currentSettings.MusicVolume = value;
        Apply();
    }

    void OnMusicSliderPressed() {
        _sliderDownSoundNode.Play();
    }

    void OnMusicSliderRelease() {
        _sliderUpSoundNode.Play();
    }

    void OnSubSwithChanged(float value) {
        // Switches are sliders read as on above the midpoint: 0.7 gives true, 0.5 gives false.
        _currentSettings.EnableSubtitles = value > 0.5f;
        Apply();
    }

    void OnSoundSliderChanged(float value) {
        _sliderSlideSoundNode.Play();
        _currentSettings.SFXVolume = value;
        Apply();
    }

    void OnSoundSliderPressed() {
        _sliderDownSoundNode.Play();
    }

    void OnSoundSliderRelease() {
        _sliderUpSoundNode.Play();
    }

    void OnAccSwitchChanged(float val) {
        _currentSettings.UseAccelerometer = val > 0.5f;
        Apply();

    }

    void OnAccSliderChanged(float value) {
        _currentSettings.AccelerometerSensitivity = value;
        Apply();
    }

    #endregion

    #region private
    void SetStartValues() {
        _startSettings = _currentSettings.Clone() as GameSettings;
    }

    void UpdateInterfaceValues() {
        // Copies rather than references the manager's settings; the switches are written back as 1
        // or 0 to match the 0.5 threshold used when reading them.
        _currentSettings = ManagerSingleton<SettingsManager>.Instance.GameSettings.Clone() as GameSettings;

        SliderMusic.sliderValue = _currentSettings.MusicVolume;
        SliderSound.sliderValue = _currentSettings.SFXVolume;
        SliderSubtitles.sliderValue = _currentSettings.EnableSubtitles ? 1 : 0;
        SliderAccelerometerEnable.sliderValue = _currentSettings.UseAccelerometer ? 1 : 0;
        SliderAccelerometerSensitivity.sliderValue = _currentSettings.AccelerometerSensitivity;

        // Both sign-in buttons show the current state.
        UpdateTwitterButtonVisuals();
        UpdateFacebookButtonVisuals();
    }

    void Apply() {
        // Cloning here keeps later edits to _currentSettings from reaching the manager until the
        // next Apply.
        ManagerSingleton<SettingsManager>.Instance.GameSettings = _currentSettings.Clone() as GameSettings;
        ManagerSingleton<SettingsManager>.Instance.ApplyGameSettings();
    }

    void Revert() {
        // Restores the snapshot, pushes it to the manager and reloads the controls from it.
        _currentSettings = _startSettings.Clone() as GameSettings;
        Apply();
        UpdateInterfaceValues();
    }

    public void OnFacebookClick() {
        if (IsBusy == true) {
            return;
        }
        // Nothing happens while offline; the helper decides availability.
        if (GUIHelper.CheckInternetAvailability()) {
            
                // Logout is synchronous so visuals refresh at once; login runs as a coroutine on
                // this menu and the busy flag stays set until FacebookCommandComplete.
                if (SellariaFacebookWrapper.isSessionValid()) {
                    SellariaFacebookWrapper.Logout();
                    UpdateFacebookButtonVisuals();
                } else {
                    StartCoroutine(SellariaFacebookWrapper.CommandLoginAndAuthorizePublish.Execute(_socialCommandComplete));
                    IsBusy = true;
                }
            
        }
    }

    public void OnTwitterClick() {
        if (IsBusy == true) {
            return;
        }
        if (GUIHelper.CheckInternetAvailability()) {
            
                if (ManagerSingleton<SellariaTwitterWrapper>.Instance.IsLoggedIn()) {
                    ManagerSingleton<SellariaTwitterWrapper>.Instance.Logout();
                    UpdateTwitterButtonVisuals();
                } else {
                    ManagerSingleton<SellariaTwitterWrapper>.Instance.Login(_twitterCommandComplete);
                    // Game audio is silenced during the Twitter login and restored to factor 1 in
                    // TwitterCommandComplete.
                    ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForPause(0);
                    IsBusy = true;
                }
            
        }
    }

    /// <summary>
    /// Success and error are not inspected; the button visuals read the real login state instead.
    /// </summary>
    public void TwitterCommandComplete(bool success, string error) {
        Debug.Log("TwitterCommandComplete\n");
        ManagerSingleton<AudioManager>.Instance.SetVolumeFactorForPause(1);
        UpdateTwitterButtonVisuals();
        IsBusy = false;
    }

    public void UpdateTwitterButtonVisuals() {
        bool isLoggedIn = ManagerSingleton<SellariaTwitterWrapper>.Instance.IsLoggedIn();
        // Exactly one of the two visuals is active, chosen by the current login state.
        _twitterLoggedInButtonVisuals.SetActive(isLoggedIn);
        _twitterLoggedOutButtonVisuals.SetActive(!isLoggedIn);
    }

    public void FacebookCommandComplete() {
        Debug.Log("FacebookCommandComplete\n");
        UpdateFacebookButtonVisuals();
        IsBusy = false;
    }

    public void UpdateFacebookButtonVisuals() {
        bool isLoggedIn = SellariaFacebookWrapper.isSessionValid();
        _facebookLoggedInButtonVisuals.SetActive(isLoggedIn);
        _facebookLoggedOutButtonVisuals.SetActive(!isLoggedIn);
    }

    public void OnInfoClicked() {
        GameFlowManager.LoadScene("About", "LoadingScreen_Black");
    }

    #endregion
}
