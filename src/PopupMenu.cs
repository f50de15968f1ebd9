using UnityEngine;

/// <summary>
/// Shared yes/no or OK dialog; callbacks live on static events and are single-shot.
/// </summary>
public class PopupMenu : UIWindow
{

    #region Constructors



    //kPopupResourcePath - That will disapear when we're gonna rebox it in a separated class
    private const string kPopupResourcePath = "UIWindow/PopupDialog";
    #endregion

    #region Members
    [SerializeField]
    private SellariaLocalize _titleLabel;

    [SerializeField]
    private SellariaLocalize _contentLabel;

    [SerializeField]
    private GameObject _twoButtonParent;

    [SerializeField]
    private GameObject _oneButtonParent;
    #endregion

    #region Delegate Management
    private static event PopupMenuClickDelegate _clickEvent;
    private static event PopupMenuOkDelegate _clickOkEvent;
    public delegate void PopupMenuClickDelegate(bool isYes);
    public delegate void PopupMenuOkDelegate();
    #endregion

    #region Singleton
    // Property singleton pattern:
    // do NOT instanciate this object, 
    // use this static accessor instead
    // which will self instanciate
    // or return the already created instance.
    protected static PopupMenu _instance;
    /// <summary>
    /// Assigning transform.parent keeps the world pose, so the prefab's local position, rotation
    /// and scale are restored afterwards to keep its layout under the UIManager.
    /// </summary>
    public static PopupMenu Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObjectTools.InstanciateFromRessource<PopupMenu>(kPopupResourcePath);
                _instance.name = "PopupMenuSingleton";
                // Keep instance move to child of UIManager to be part of menu animation stuffs
                Vector3 localPos = _instance.transform.localPosition;
                Quaternion localRot = _instance.transform.localRotation;
                Vector3 localScale = _instance.transform.localScale;
                _instance.transform.parent = ManagerSingleton<UIManager>.Instance.transform;
                _instance.transform.localPosition = localPos;
                _instance.transform.localRotation = localRot;
                _instance.transform.localScale = localScale;
            }
            return _instance;
        }
    }
    //INFO - that may be usefull to check validity in the window sense
    private static bool _popupActive = false;
    /// <summary>
    /// Static, so it reports whether any instance is open between Open and Close.
    /// </summary>
    public static bool PopupActive
    {
        get
        {
            return _popupActive;
        }
    }

    //Some weird systems may keep reference to the single and then when it's re-created ?
    //Create isvalid is mandatory to get round this issue
    public static bool IsValid()
    {
        // Checks for an instance without creating one, unlike Instance.
        return _instance != null;
    }

    #endregion

    #region Core Functions
    /// <summary>
    /// Title and content are localization keys; exactly one of the two button groups is shown.
    /// </summary>
    private void Init(string title, string content, bool oneButtonMode)
    {
        _contentLabel.Key = content;
        _titleLabel.Key = title;
        _twoButtonParent.SetActive(!oneButtonMode);
        _oneButtonParent.SetActive(oneButtonMode);
    }
    /// <summary>
    /// Escape answers No, so a yes/no callback receives false.
    /// </summary>
    public void Update()
    {
        base.Update();

        //If we use the native android back button as "No" Press, make sure we have none no progress tweening.
        if (!IsInTransition && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
        {
            ClickOnNo();
        }
    }
    #endregion

    #region DelegateEvent - One time dialog access that fires an event when dispose.
    /// <summary>
    /// Shows the two-button layout on this instance; callbacks already registered are kept.
    /// </summary>
    public void Reopen(string title, string content, PopupMenuClickDelegate delegateEvent)
    {
        bool oneButtonMode = false;
        if (delegateEvent != null)
        {
            _clickEvent += delegateEvent;
        }
        Init(title, content, oneButtonMode);
        Open();
    }

    public static void ShowPopup(string title, string content)
    {
        bool oneButtonMode = true;
        Instance.Init(title, content, oneButtonMode);
        Instance.Open();
    }

    public static void ShowPopup(string title, string content, PopupMenuOkDelegate delegateEvent)
    {
        bool oneButtonMode = true;
        if (delegateEvent != null)
        {
            _clickOkEvent += delegateEvent;
        }
        Instance.Init(title, content, oneButtonMode);
        Instance.Open();
    }

    /// <summary>
    /// A non-null callback switches to the two-button layout; with null the dialog stays OK-only.
    /// </summary>
    public static void ShowPopup(string title, string content, PopupMenuClickDelegate delegateEvent)
    {
        bool oneButtonMode = true;
        if (delegateEvent != null)
        {
            _clickEvent += delegateEvent;
            oneButtonMode = false;
        }
        Instance.Init(title, content, oneButtonMode);
        Instance.Open();
    }

    private void ClickOnYes()
    {
        Dispose(true);
    }

    private void ClickOnNo()
    {
        Dispose(false);
    }

    /// <summary>
    /// OK reports false to any yes/no callback still registered.
    /// </summary>
    private void ClickOnOk()
    {
        Dispose(false);
    }
    #endregion

    #region Open - Close
    public override void Open()
    {
        base.Open();
        _popupActive = true;
    }

    /// <summary>
    /// Only yes/no callbacks are cleared here; OK callbacks are cleared only in Dispose.
    /// </summary>
    public override void Close()
    {
        base.Close();
        _popupActive = false;
        _clickEvent = null;
    }

    private void Dispose()
    {
        Dispose(false);
    }

    /// <summary>
    /// Yes/no callbacks fire before OK callbacks; both are cleared and the window closes before
    /// they fire, so each runs once.
    /// </summary>
    private void Dispose(bool clickResult)
    {
        PopupMenuClickDelegate clickEvent = _clickEvent;
        PopupMenuOkDelegate clickOkEvent = _clickOkEvent;
        _clickEvent = null;
        _clickOkEvent = null;

        Close();

        if (clickEvent != null)
        {
            clickEvent(clickResult);
        }

        if (clickOkEvent != null)
        {
            clickOkEvent();
        }
    }
    #endregion

    // Take the OSD_Camera position into account to adjust the z coordinates
    public void incrementZCoordinates(float inc)
    {
        // Offsets accumulate across calls: 5 applied twice moves all four parts 10 along z.
        Vector3 vect = _titleLabel.transform.localPosition;
        vect.z += inc;
        _titleLabel.transform.localPosition = vect;

        vect = _contentLabel.transform.localPosition;
        vect.z += inc;
        _contentLabel.transform.localPosition = vect;

        vect = _twoButtonParent.transform.localPosition;
        vect.z += inc;
        _twoButtonParent.transform.localPosition = vect;

        vect = _oneButtonParent.transform.localPosition;
        vect.z += inc;
        _oneButtonParent.transform.localPosition = vect;
    }
}
