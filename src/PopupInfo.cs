using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Paged help popup, loaded from a resource on first access and reused until destroyed.
/// </summary>
public class PopupInfo : UIWindow
{
    private const string kPopupResourcePath = "UIWindow/PopupInfo";

    #region Singleton
    // Property singleton pattern:
    // do NOT instanciate this object, 
    // use this static accessor instead
    // which will self instanciate
    // or return the already created instance.
    protected static PopupInfo _instance = null;
    public static PopupInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObjectTools.InstanciateFromRessource<PopupInfo>(kPopupResourcePath);
                _instance.name = "PopupInfoSingleton";
            }
            return _instance;
        }
    }
    #endregion

    public GameObject TabIconsParent;
    public GameObject TabContainersParent;
    public GameObject MovieButton;
    public GameObject ReplayTutorialButton;
    public Color TabSelectedColor;
    public Color TabUnselectedColor;
    public InputControl BackgroundInputControl;

    private int _currentTab = 0;
    private List<GameObject> _tabContainers = new List<GameObject>();
    private List<UISprite> _tabIcons = new List<UISprite>();

    public delegate void PopupInfoBackDelegate();
    private static event PopupInfoBackDelegate _clickBackEvent;

    #region Loop & Core funcs
    /// <summary>
    /// Containers and icons are each sorted by name and then paired by index, so the nth icon
    /// drives the nth container; both parents need matching child names and counts.
    /// </summary>
    private void Awake()
    {
        // Tab Containers
        _tabContainers = new List<GameObject>();
        foreach (Transform child in TabContainersParent.transform)
        {
            _tabContainers.Add(child.gameObject);
        }
        _tabContainers.Sort(delegate(GameObject obj1, GameObject obj2)
        {
            return obj1.name.CompareTo(obj2.name);
        });

        // Tab Icons
        var iconList = new List<GameObject>();
        foreach (Transform child in TabIconsParent.transform)
        {
            iconList.Add(child.gameObject);
        }

        // Make sure they're ordered.
        iconList.Sort(delegate(GameObject obj1, GameObject obj2)
        {
            return obj1.name.CompareTo(obj2.name);
        });

        _tabIcons.Clear();
        foreach (GameObject obj in iconList)
        {
            _tabIcons.Add(obj.GetComponentInChildren<UISprite>());
        }

        // Hide Movie Menu button for languages that don't support it
        if (!SellariaLocalization.Instance.IsCurrentLanguageMediaSupported())
        {
            MovieButton.SetActive(false);
        }

        SetPage(0);
    }

    private void OnDestroy()
    {
        if (_instance == this)  // make sure another, new instance hasn't been created which this script is being destroyed on a delay
        {
            _instance = null;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Only the first assigned touch counts. A swipe left past -0.5 on x goes forward, a swipe
        // right past 0.5 goes back, and anything between does nothing.
        if (BackgroundInputControl.AssignedTouches != null && BackgroundInputControl.AssignedTouches.Count > 0)
        {
            var currentTouch = BackgroundInputControl.AssignedTouches[0].GetTouchInfo();
            if (currentTouch.IsSwiped())
            {
                if (currentTouch.GetSwipeDirection().x < -0.5f)
                {
                    NextPage();
                }
            }
            if (currentTouch.IsSwiped())
            {
                if (currentTouch.GetSwipeDirection().x > 0.5f)
                {
                    PreviousPage();
                }
            }
        }

        // Escape is ignored during open/close transitions and while the WebManager is active;
        // otherwise it fires the back callbacks and closes.
        if (!IsInTransition && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive())
        {
            Dispose();
        }
    }
    #endregion

    #region Paging
    public void PreviousPage()
    {
        if (_currentTab > 0)
        {
            SetPage(_currentTab - 1);
        }
    }

    public void NextPage()
    {
        if (_currentTab < _tabContainers.Count - 1)
        {
            SetPage(_currentTab + 1);
        }
    }

    private void SetPage(int page)
    {
        // The loop indexes containers by icon index, so there must be at least as many containers
        // as icons.
        _currentTab = Mathf.Clamp(page, 0, _tabIcons.Count);

        for (int i = 0; i < _tabIcons.Count; ++i)
        {
            bool isCurrentPage = i == _currentTab;
            _tabIcons[i].color = isCurrentPage ? TabSelectedColor : TabUnselectedColor;
            _tabContainers[i].SetActive(isCurrentPage);
        }
    }
    #endregion

    #region Menu Handling

    /// <summary>
    /// Callbacks accumulate on a static event: each Show adds one, and all fire once when the popup
    /// is dismissed. A null callback just opens.
    /// </summary>
    public void Show(PopupInfoBackDelegate delegateEvent)
    {
        if (delegateEvent != null)
        {
            _clickBackEvent += delegateEvent;
        }
        
        Open();
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Callbacks run before closing and are then cleared, so each fires once; calling Close
    /// directly neither runs nor clears them.
    /// </summary>
    private void Dispose()
    {
        if (_clickBackEvent != null)
        {
            _clickBackEvent();
        }
        _clickBackEvent = null;

        Close();
    }
    #endregion

    #region Button Callbacks
    /// <summary>
    /// User has chosen to replay the tutorial on the popup info menu.
    /// </summary>
    private void OnReplayTutorialClick()
    {
        ReplayTutorialButton.GetComponent<UIButtonSound>().volume = 0;  // disable UI button click sound to remove double sound
        // These flags are set before StartGame so they are in place when the game starts.
        GameManager.SelectedDifficulty = 0;
        ChaseBelnonoGameManager.IsTutorialFromMenu = true;
        GameManager.StartGame();
    }

    private void OnWatchIntroClick()
    {
        //We need to stop music prior leaving
        //If music is fading, we will get issue on Iphone... so we STOP and not Fade
        ManagerSingleton<AudioManager>.Instance.StopAllMusic();

        //Force loading. We know for sure we do not need user validation
        PreTutorialMovieMenu.ReturnToStageSelectAfterMovie = true;
        GameFlowManager.LoadScene("PreTutorialMovie", "LoadingScreen_Black");
    }
    #endregion
}
