/*
 * Level select window: builds a grid of ten LevelCapsule buttons from the player's best-run data
 * and starts the game when an open level is clicked. Levels open up to the saved unlock level, or
 * all of them when the debug toggle is set. _isBusy blocks clicks, back and info while a game
 * starts, a scene loads or a popup is open, and the popup close delegate clears it. Each frame
 * Refresh shows the character's 1-based level. Escape returns to the main menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable holder of a name, a string and a loading-screen name, exposed through plain get/set
/// properties.
/// </summary>
[Serializable]
public class LevelInfo
{
    [SerializeField]
    private string mo_Name;

    [SerializeField]
    private string mo_String;
    
    [SerializeField]
    private string mo_LoadingScreen;

    public string Name
    {
        get { return mo_Name; }
        set { mo_Name = value; }
    }

    public string String
    {
        get { return mo_String; }
        set { mo_String = value; }
    }

    public string LoadingScreen
    {
        get { return mo_LoadingScreen; }
        set { mo_LoadingScreen = value; }
    }
}

public class LevelSelect : UIWindow
{
    public GameObject CapsulesGameObject;
    public UIRect CapsulesZone;
    public GameObject CapsulesZoneTopLeft;
    public GameObject CapsulesZoneBottomRight;
    public GameObject CapsulePrefab;
    public int ColumnCount = 5;
    public float CapsuleZoneCellPixelWidth;
    public float CapsuleZoneCellPixelHeight;

    public GameObject DebugMenuObject;
    public GameObject DebugMenuButtonOn;
    public GameObject DebugMenuButtonOff;
    public GameObject DebugMenuButtonLabel;
    public UILabel LabelLevel;

    private List<LevelCapsule> _capsules = new List<LevelCapsule>();
    /// <summary>
    /// Starts at -1 so the first Level assignment always sets the label; later ones do so only on
    /// change.
    /// </summary>
    private int _levelShownValue = -1;
    public int Level
    {
        set
        {
            if(_levelShownValue!=value)
            {
                _levelShownValue = value;
                LabelLevel.text = _levelShownValue.ToString();
            }
        }
    }

    private bool _ShowDebugMenu = false;
    private bool _unlockAllDifficulties;

    /// <summary>
    /// _justReturned lasts for one Update after a popup closes.
    /// </summary>
    private bool _isBusy;
    private bool _justReturned;

    private PopupInfo.PopupInfoBackDelegate _closeInfoPopupDelegate; 
    private PopupMenu.PopupMenuOkDelegate _closePopupMenuOkDelegate; 
    private LowBatteryHandler _lowBatteryHandler;
    private bool _levelSelected;

    /// <summary>
    /// Permet de forcer l'ouverture de l'écran info quand on revient d'une partie trop courte
    /// Sera mis à false à la fermeture du menu
    /// </summary>
    private static bool _autoOpenInfoScreen;
    public static bool AutoOpenInfoScreen
    {
        set{ _autoOpenInfoScreen = value;}
    }

    protected void Awake()
    {
        _closeInfoPopupDelegate = new PopupInfo.PopupInfoBackDelegate(ClosePopupDelegate);
        _closePopupMenuOkDelegate = new PopupMenu.PopupMenuOkDelegate(ClosePopupDelegate);
        UpdateDebugButton();

        Refresh();

        UnityService<BundleDownloadManager>.Instance.LoadBundle("Image_Background_Loading", false);

        // The handler lives on its own new GameObject and reports through its delegate field.
        GameObject lowBatteryGO = new GameObject();
        lowBatteryGO.name = "LowBatteryHandler";
        _lowBatteryHandler = lowBatteryGO.AddComponent<LowBatteryHandler>();
        _lowBatteryHandler.mo_OnLowBatteryMethod = new LowBatteryHandler.LowBatteryDelegate(LowBattery);
    }

    private void LowBattery()
    {
        // Flags low battery only once a game has been started from this screen.
        if (_levelSelected)
        {
            Debug.Log("LevelSelect - LowBattery Triggered");
            LowBatteryHandler.TriggeredOutsideGameplay = true;
        }
    }

	// Use this for initialization
    protected override void Start()
    {
        base.Start();
        CreateCapsules();
        ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Menu.MU_MonsU_MainMenu", true, false);

        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.IAdMenuBannerEnabled)
        {
            ManagerSingletonPlugins<SellariaIADManager>.Instance.ShowInterstitial();
        }
    }

	// Update is called once per frame
    protected override void Update()
    {
        // Update the values 
        Refresh();

        if (Input.GetKeyDown(KeyCode.I))
        {
            OnInfoButtonClicked();
        }

        // Ignored on the frame after a popup closed, so the Escape that closed it does not also
        // leave the screen. Also ignored while the web manager is active.
        if (Input.GetKeyUp( KeyCode.Escape ) && !_justReturned && !ManagerSingleton<WebManager>.Instance.IsActive())
        {
            OnBackClicked();
        }

        if (_justReturned)
        {
            _justReturned = false;
        }
	}

    private void CreateCapsules()
    {
        Vector3 offsetStart = CapsulesZoneTopLeft.transform.position;
        Vector3 offsetEnd = CapsulesZoneBottomRight.transform.position;
        
        float width = Mathf.Abs(offsetEnd.x - offsetStart.x);
        float height = Mathf.Abs(offsetEnd.y - offsetStart.y);

        // Clear all capsules
        for( int capsuleIndex = 0; capsuleIndex < _capsules.Count; capsuleIndex ++ )
        {
            Destroy( _capsules[capsuleIndex].gameObject );
        }
        _capsules.Clear();

        // Create all capsules
        int count = 10;
        // With 10 capsules and 5 columns: (10 + 1) / 5 = 2 rows.
        int rowCount = (count + 1) / ColumnCount;

        // Calcule the excluded zone for calculation

        float usedWidth = CapsuleZoneCellPixelWidth * base.transform.TransformPoint(new Vector3(1,0,0)).x;
        // Both pixel cell sizes are scaled by the world x or y that this window's transform maps a
        // local unit point to.
        float usedHeight = CapsuleZoneCellPixelHeight * base.transform.TransformPoint(new Vector3(0,1,0)).y;
         
        float remainWidth = width - ColumnCount*usedWidth;
        float remainHeight = height - rowCount*usedHeight;
        
        // Leftover space is split into ColumnCount + 1 gaps, before, between and after the cells.
        // For example, a width of 10 with 5 cells of 1 leaves 5, so each gap is 5/6.
        float remainWidthPerDiv = remainWidth / (ColumnCount + 1);
        float remainHeightPerDiv = remainHeight / (rowCount + 1);

        for( int capsuleIndex = 0; capsuleIndex < count; capsuleIndex ++ )
        {
            LevelCapsule capsule = ((GameObject)Instantiate( CapsulePrefab )).GetComponent<LevelCapsule>();
       
            var capsuleTransform = capsule.transform;

            // Preserve the local transform after parenting
            Vector3 oldPosition = capsuleTransform.localPosition;

            // Parent within the offsets
            capsuleTransform.parent = CapsulesGameObject.transform;
            capsuleTransform.localScale = Vector3.one;
            capsuleTransform.localPosition = oldPosition;

            int columnIndex = capsuleIndex%ColumnCount;
            int rowIndex = capsuleIndex/ColumnCount;

			// Column c starts after c + 1 gaps and c cells, plus half a cell to reach its centre;
			// rows step downward from the top-left corner.
			float posWidth = (offsetStart.x + remainWidthPerDiv*(columnIndex+1) + usedWidth*columnIndex) + usedWidth/2;
			float posHeight = (offsetStart.y - remainHeightPerDiv*(rowIndex+1) - usedHeight*rowIndex) - usedHeight/2;
            
            // Rescale the capsule relative coords to fit within the zone
			capsuleTransform.position = new Vector3(posWidth, posHeight, capsuleTransform.position.z);

            // LevelData is indexed by the 1-based level, so it needs entries 1 to 10.
            GameData.RunData runData = GameData.Instance.CurrentPlayerData.RunsBestData[0].LevelData[capsuleIndex + 1];

            capsule.Level = capsuleIndex + 1;
            capsule.StarCount = runData.StarCount;
            int unlockedLevel = GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0];
            // Capsule index i is level i + 1, so levels up to the unlock level are open.
            if (capsuleIndex < unlockedLevel || _unlockAllDifficulties)
            {
                if (runData.Played)
                {
                    capsule.CurrentState = LevelCapsule.StateType.Played;
                }
                else
                {
                    capsule.CurrentState = LevelCapsule.StateType.New;
                }
            }
            else
            {
                capsule.CurrentState = LevelCapsule.StateType.Locked;
            }
            
            // Link the events
            capsule.OnCapsuleClick += OnCapsuleClick;
            
            _capsules.Add( capsule );
        }
    }

    private void OnCapsuleClick(LevelCapsule capsule)
    {
        // Level is 1-based here while the grid uses a 0-based index. The click allows the same
        // levels that CreateCapsules draws as open.
        if (_unlockAllDifficulties || capsule.Level <= GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0])
        {
            // A click while busy is dropped, whether the level is open or locked.
            if (_isBusy)
                return;
            
            // The 1-based level number is passed as the selected difficulty.
            GameManager.SelectedDifficulty = capsule.Level;
            StartGame();
        }
        else
        {
            if (_isBusy)
                return;

            // Stays busy until the popup's OK delegate runs ClosePopupDelegate.
            _isBusy=true;
            PopupMenu.ShowPopup( "PopupLockedLevel_Title", "PopupLockedLevel_Content", _closePopupMenuOkDelegate);
        }
    }

    private void StartGame( )
    {
        ManagerSingleton<AudioManager>.Instance.FadeMusic(true);
        GameManager.StartGame();

        _levelSelected = true;
        // Left busy, so no further input is taken while the game starts.
        _isBusy = true;
    }

    private void OnBackClicked( )
    {
        if(_isBusy)
            return;

        _isBusy = true;
        
        GameFlowManager.LoadScene("MainMenu", "LoadingScreen_Black");
    }

    public void ShowDebugMenu()
    {
        _ShowDebugMenu = true;
        UpdateDebugButton();
    }

    public void HideDebugMenu()
    {
        _ShowDebugMenu = false;
        UpdateDebugButton();
    }

    public void UpdateDebugButton()
    {
        {
            // None of the debug UI shows unless the build config enables the level-select debug
            // menu. Then the on button shows while the menu is hidden, and the panel and the off
            // button while it is shown.
            DebugMenuObject.SetActive(BuildConfig_Data.Instance.LevelSelectDebugMenu == true && _ShowDebugMenu == true);
            DebugMenuButtonOn.SetActive(BuildConfig_Data.Instance.LevelSelectDebugMenu == true && _ShowDebugMenu == false);
            DebugMenuButtonOff.SetActive(BuildConfig_Data.Instance.LevelSelectDebugMenu == true && _ShowDebugMenu == true);
            DebugMenuButtonLabel.SetActive(BuildConfig_Data.Instance.LevelSelectDebugMenu == true);
        }
    }

    // DebugMenu handlers
    public void ToggleUnlockAllDifficulties()
    {
        _unlockAllDifficulties = !_unlockAllDifficulties;

        // Rebuilds every capsule so their states follow the new unlock setting.
        CreateCapsules();
    }

    // PopupInfo handlers
    public void OnInfoButtonClicked()
    {
        if(_isBusy)
            return;
        _isBusy = true;
        PopupInfo.Instance.Show(_closeInfoPopupDelegate);
    }

    private void ClosePopupDelegate()
    { 
        _isBusy=false;
        _justReturned=true;
    }

    public override void Open()
    {
        base.Open();
        // Opening clears any busy state. If the static auto-open flag is set, the info popup opens
        // at once and the flag is cleared, so this happens once.
        _isBusy = false;
        if(_autoOpenInfoScreen)
        {
            _isBusy=true;
            PopupInfo.Instance.Show(_closeInfoPopupDelegate);
            AutoOpenInfoScreen = false;
        }
    }
    
    public override void Close() 
    {
        base.Close();
    }

    public void Refresh()
    {
        // Remember, this is 1-based...
        Level = GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1;
    }
}
