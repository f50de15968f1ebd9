using UnityEngine;

public class WebManager : ManagerSingleton<WebManager>
{

    #region MonoBehavior Methods
    protected override void Awake()
    {
        base.Awake();
        // Persists across scenes so the open view and the saved pause states survive a scene
        // change.
        DontDestroyOnLoad(this);
    }


    protected virtual void Start()
    {

    }

    protected virtual void OnDestroy()
    {

    }

    #endregion
    #region Properties
    public bool WebViewIsOpen
    {
        get { return _webViewOpen; }
    }

    public string URL
    {
        get { return _url; }
    }

    #endregion

    /// <summary>
    /// Update this instance. 
    /// </summary>
    protected virtual void Update()
    {
        // The flag set in LateUpdate lasts only until this object's next Update.
        if (_justReturned)
        {
            _justReturned = false;
        }
    }

    /// <summary>
    /// Closes the open web view when the back key is released.
    /// </summary>
    protected virtual void LateUpdate()
    {
        // Escape reports the Android back key. Input is read regardless of Time.timeScale, so this
        // still works while the game is paused.
        if (Input.GetKeyUp(KeyCode.Escape) && _webViewOpen)
        {
            CloseWebPage();
            _justReturned = true;
        }
    }

    
    /// <summary>
    /// Pauses the game and audio, remembering their previous states, and shows the given url in a full screen web view.
    /// </summary>
    public void ShowWebpage(string url)
    {
        // Ignored while a page is already showing or while a scene load has been flagged.
        if (IsActive() || sceneIsLoading)
        {
            return;
        }

        _url = url;
        // States are captured before pausing, so closing restores them. For example, a game that
        // was already paused stays paused after the page closes.
        _originalAudioManagerPauseState = AudioManager.Instance.IsPaused;
        _originalGameFlowManagerPauseState = GameFlowManager.IsPaused();
        AudioManager.Instance.PauseAudioManager(true);
        GameFlowManager.SetPause(true);
        EtceteraAndroid.inlineWebViewShow(_url, 0, 0, Screen.width, Screen.height);
        _webViewOpen = true;
    }

    /// <summary>
    /// Closes the web view and restores the previous pause states.
    /// </summary>
    public void CloseWebPage()
    {
        AudioManager.Instance.PauseAudioManager(_originalAudioManagerPauseState);
        // Restores the pause state captured in ShowWebpage.
        GameFlowManager.SetPause(_originalGameFlowManagerPauseState);
        _originalAudioManagerPauseState = false;
        _originalGameFlowManagerPauseState = false;
        _url = string.Empty;
        // The view's URL is cleared before it is closed.
        EtceteraAndroid.inlineWebViewSetUrl(_url);
        EtceteraAndroid.inlineWebViewClose();
        _webViewOpen = false;
    }

    /// <summary>
    /// Returns True if a webpage view is open and was not closed during this frame.
    /// </summary>
    public bool IsActive()
    {
        return _webViewOpen && !_justReturned;
    }

    /// <summary>
    /// Reset the flag.
    /// </summary>
    /// <param name="level"></param>
    private void OnLevelWasLoaded(int level)
    {
        // Clears the flag set through IsLoadingScene, so pages can be shown again once the new
        // scene has loaded.
        sceneIsLoading = false;
    }

    /// <summary>
    /// Once the scene is loading disregard any access to the web service.
    /// </summary>
    public bool IsLoadingScene { set { sceneIsLoading = value; } }

    #region Variables
    bool _justReturned = false;
    bool _webViewOpen = false;
    bool sceneIsLoading = false;
    string _url = null;
    bool _originalGameFlowManagerPauseState=false;
    bool _originalAudioManagerPauseState = false;
    #endregion

}
