using UnityEngine;

public class SharePopup : UIWindow {

    #region public delegates

    public delegate void SharePopupClickDelegate();

    #endregion

    #region constants

    private const string kPopupResourcePath = "UIWindow/ShareDialog";

    #endregion

    #region static attributes

    private static bool _justReturnedFromEmail = false;

    private static SellariaFacebookWrapper.ExecutionCompleteDelegate _socialCommandComplete = null;
    private static SellariaTwitterWrapper.TwitterDelegate _twitterCommandComplete = null;
    private static EnterTextPopup.PopupMenuClickDelegate _twitterSendTextCallback = null;

    #endregion

    #region protected and privates attributes

    protected static SharePopup _instance = null;

    private static bool _isBusy = false;

    private static event SharePopupClickDelegate _clickEvent;

    #endregion

    #region accesors

    public static SharePopup Instance {
        get {
            if (_instance == null) {
                _instance = GameObjectTools.InstanciateFromRessource<SharePopup>(kPopupResourcePath);
                _instance.name = "PopupShare";
                // preserve local transform values
                Vector3 localPosition = _instance.transform.localPosition;
                Quaternion localRotation = _instance.transform.localRotation;
                Vector3 localScale = _instance.transform.localScale;
                // set new parent
                _instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
                // reapply preserved local transform values
                _instance.transform.localPosition = localPosition;
                _instance.transform.localRotation = localRotation;
                _instance.transform.localScale = localScale;

                _socialCommandComplete = new SellariaFacebookWrapper.ExecutionCompleteDelegate(SocialCommandComplete);
                _twitterCommandComplete = new SellariaTwitterWrapper.TwitterDelegate(TwitterCommandComplete);
                _twitterSendTextCallback = new EnterTextPopup.PopupMenuClickDelegate(TwitterSendTextCallback);
            }
            return _instance;
        }
    }

    #endregion

    #region methods

    public static bool IsValid() {
        return (_instance != null);
    }

    virtual protected void Init() {
        _isBusy = false;
    }

    //------------------------------------------------------------
    // Starts the popup  menu and stores the delegate
    public static void ShowPopup(SharePopupClickDelegate delegateEvent) {
        if (delegateEvent != null) {
            _clickEvent += delegateEvent;
        }
        Instance.Init();
        Instance.Open();
    }

    //--------------------------------------------------------------------
    // Update is called once per frame
    public void Update() {
        base.Update();

        if (!IsInTransition) {
            if (Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive()) {
                ClickClose();
            }
            if (_justReturnedFromEmail == true) {
                _justReturnedFromEmail = false;
            }
        }
    }

    private void ClickFacebook() {
        if (!_isBusy && !_justReturnedFromEmail) {
            if (GUIHelper.CheckInternetAvailability()) {
                _isBusy = true;

                SellariaFacebookWrapper.FB_Command_PostScore.Title = GameManager.GetHighScoreMessageTitle(GameManager.CurrentMinigame, GameData.Instance.CurrentRunData.TotalScore);
                SellariaFacebookWrapper.FB_Command_PostScore.Message = GameManager.GetHighScoreMessage(GameManager.CurrentMinigame, GameData.Instance.CurrentRunData.TotalScore, GameManager.SelectedDifficulty, string.Empty);

                string linkUrl = AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.AppUrlFacebook;
                SellariaFacebookWrapper.FB_Command_PostScore.Link = linkUrl;
                StartCoroutine(SellariaFacebookWrapper.CommandPostScore.Execute(_socialCommandComplete));
            }
        }
    }

    private void ClickEmail() {
        if (!_isBusy && GUIHelper.CheckInternetAvailability()) {
            bool isEmailValid = false;
#if !UNITY_EDITOR && UNITY_ANDROID
            isEmailValid = true;
#endif
            if (isEmailValid == true) {
#if !UNITY_EDITOR && UNITY_ANDROID
            EtceteraAndroid.showEmailComposer("null",
                            GameManager.GetHighScoreMessageTitle(GameManager.CurrentMinigame, GameData.Instance.CurrentRunData.TotalScore),
                            GameManager.GetHighScoreMessage(GameManager.CurrentMinigame,
                                                                GameData.Instance.CurrentRunData.TotalScore,
                                                                GameManager.SelectedDifficulty, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.AppUrlEmail), false);
#endif
            } else {
                PopupMenu.ShowPopup("Popup_InvalidEmailTitle", "Popup_InvalidEmail");
                Dispose(false);
            }
            _justReturnedFromEmail = true;
        }
    }

    private void ClickTwitter() {
        if (!_isBusy && !_justReturnedFromEmail) {
            if (GUIHelper.CheckInternetAvailability()) {
                _isBusy = true;

                if (ManagerSingleton<SellariaTwitterWrapper>.Instance.CanUseTweetSheet()) {
                    ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate(GameManager.GetShortHighScoreMessage(GameManager.CurrentMinigame,
                                                                                        GameData.Instance.CurrentRunData.TotalScore,
                                                                                        GameManager.SelectedDifficulty,
                                                                                        AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.AppUrlTwitter),
                                                    _twitterCommandComplete);
                } else {
                    EnterTextPopup.ShowPopup("TwitterPopup_Header",
                                                GameManager.GetShortHighScoreMessage(GameManager.CurrentMinigame,
                                                    GameData.Instance.CurrentRunData.TotalScore,
                                                    GameManager.SelectedDifficulty,
                                                    AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.Instance.AppUrlTwitter),
                                                "ButtonSend", "ButtonCancel",
                                                _twitterSendTextCallback);
                }
            }
        }
    }

    public static void TwitterSendTextCallback(bool isYes, string text) {
        if (isYes) {
            ManagerSingleton<SellariaTwitterWrapper>.Instance.PostStatusUpdate(text, _twitterCommandComplete);
        } else {
            _isBusy = false;
        }
    }

    private void ClickClose() {
        Dispose(false);
    }

    override public void Close() {
        base.Close();
        _clickEvent = null;

    }

    protected void Dispose() {
        Dispose(false);
    }

    protected void Dispose(bool clickResult) {
        if (!_isBusy) {
            if (_clickEvent != null) {
                _clickEvent();
            }
            _clickEvent = null;
            Close();
        }

    }

    public static void SocialCommandComplete() {
        Debug.Log("SocialCommandComplete!\n");
        _isBusy = false;
    }

    public static void TwitterCommandComplete(bool success, string error) {
        Debug.Log("TwitterCommandComplete!\n");
        _isBusy = false;
    }

   static public void CloseInvalidEmailPopupDelegate(bool isYes) {

    }
    #endregion

}
