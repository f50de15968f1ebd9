/*
 * Drives a pre-game setup screen: the player picks a character with buttons or horizontal swipes,
 * a difficulty from a row of numbered bubbles, and an accelerometer on/off option, then starts the
 * game. UpdateDifficulty keeps the bubble row at CurrentDifficulty + 1 entries and moves the
 * selector sprite onto the selected bubble. It runs from the SelectedDifficulty setter, from
 * Start, and from Update whenever CurrentDifficulty changes. Choices are written into GameManager
 * statics and, for the character, into the saved player data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSetupMenu : MonstersUniversityMenu
{
    [SerializeField] private UILabel _characterLabel;
    [SerializeField] private GameObject _buttonNextCharacter;
    [SerializeField] private GameObject _buttonPreviousCharacter;
    [SerializeField] private UISprite _characterSprite;
    
    [SerializeField] private List<string> _characterSpriteNames;
    [SerializeField] private List<GameManager.Characters> _availableCharacters;
    [SerializeField] private InputControl _characterInput;
    
    [SerializeField] private GameObject _Selector;
    [SerializeField] private UISprite _SelectorSprite;

    [SerializeField] private UILabel _useAccelerometerLabel;

    [SerializeField] private GameObject _bubbleHighlight;
    [SerializeField] private GameObject _bubblePrefab;
    [SerializeField] private UITable _bubblesTable;

    private bool _ShowDebugMenu = false;
    [SerializeField] private GameObject _debugMenu;
    [SerializeField] private GameObject _debugMenuButtonOn;
    [SerializeField] private GameObject _debugMenuButtonOff;

    /// <summary>
    /// When true, CurrentDifficulty reports 10 whatever the stored unlock level is.
    /// </summary>
    private bool _unlockAllDifficulties;

    /// <summary>
    /// Highest selectable bubble index, 0-based; Awake replaces the initial value with the saved
    /// unlock level of the first mini-game.
    /// </summary>
    public int _currentDifficulty = 19;
    public int CurrentDifficulty
    {
        get { return _unlockAllDifficulties ? 10 : _currentDifficulty; }
        set
        {
            _currentDifficulty = value;
        }
    }
    
    private int _selectedDifficulty;
    public int SelectedDifficulty
    {
        get { return _selectedDifficulty; }
        protected set
        {
            // Unchanged values and values outside 0..CurrentDifficulty are ignored, so Increase
            // and DecreaseDifficulty do nothing at either end. For example, with CurrentDifficulty
            // 3 and 3 selected, Increase asks for 4 and is dropped.
            if (_selectedDifficulty != value && value <= CurrentDifficulty && value >= 0)
            {
                _selectedDifficulty = value;
                UpdateDifficulty();
            }
        }
    }

    /// <summary>
    /// Starts at -1 so that assigning 0 in Awake passes the change check and fills the label,
    /// sprite and arrow buttons.
    /// </summary>
    private int _selectedCharacter = -1;
    public int SelectedCharacter
    {
        get { return _selectedCharacter; }
        protected set
        {
            if (_selectedCharacter != value)
            {
                _selectedCharacter = value;
                _characterLabel.text = GameManager.GetCharacterName(_availableCharacters[_selectedCharacter]);
                // Sprite names are indexed by the character's enum value, not by its position in
                // _availableCharacters.
                _characterSprite.spriteName = _characterSpriteNames[(int)_availableCharacters[_selectedCharacter]];
                _buttonNextCharacter.SetActive(_selectedCharacter < _availableCharacters.Count - 1);
                _buttonPreviousCharacter.SetActive(_selectedCharacter > 0);
                GameManager.SelectedCharacter = _availableCharacters[_selectedCharacter];
                GameData.Instance.CurrentPlayerData.CurrentCharacter = _availableCharacters[_selectedCharacter];
            }
        }
    }

    private bool _useAccelerometer;
    public bool UseAccelerometer
    {
        get { return _useAccelerometer; }
        protected set
        {
            if (_useAccelerometer != value)
            {
                _useAccelerometer = value;
                _useAccelerometerLabel.text = _useAccelerometer ? "On" : "Off";
            }
        }
    }

	// Use this for initialization
    protected void Awake()
    {
        DebugTools.Assert(_characterLabel != null, string.Format("GameSetupMenu {0} has no _characterLabel\n", DebugTools.GetHierarchy(gameObject)));
        DebugTools.Assert(_useAccelerometerLabel != null, string.Format("GameSetupMenu {0} has no _useAccelerometerLabel\n", DebugTools.GetHierarchy(gameObject)));
        
        CurrentDifficulty = GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[0];
        
        // If the unlock level is 0, this equals the initial field and does nothing, which is why
        // Start also calls UpdateDifficulty.
        SelectedDifficulty = CurrentDifficulty;
        SelectedCharacter = 0;

        UpdateDebugButton();
    }
  
    protected override void Start()
    {
        base.Start();

        UpdateDifficulty();

        if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.IAdMenuBannerEnabled)
        {
            ManagerSingletonPlugins<SellariaIADManager>.Instance.ShowInterstitial();
        }        
    }

    /// <summary>
    /// CurrentDifficulty is polled because the unlock-all toggle changes what it returns without
    /// calling UpdateDifficulty; starting at -1 forces a rebuild on the first frame.
    /// </summary>
    private int _debugLastCurrentDifficulty = -1;

	// Update is called once per frame
    protected override void Update()
    {
        base.Update();
        
        if (_debugLastCurrentDifficulty != CurrentDifficulty)
        {
            _debugLastCurrentDifficulty = CurrentDifficulty;
            UpdateDifficulty();
        }

        if (_characterInput.AssignedTouches != null && _characterInput.AssignedTouches.Count > 0)
        {
            TouchInfo touchInfo = _characterInput.AssignedTouches[0].GetTouchInfo();
            // A swipe left (x below -0.5) moves to the next character; a swipe right (x above 0.5)
            // moves to the previous one; a mostly vertical swipe does neither.
            if (touchInfo.IsSwiped() && touchInfo.GetSwipeDirection().x < -0.5f)
            {
                NextCharacter();
            }
            else if (touchInfo.IsSwiped() && touchInfo.GetSwipeDirection().x > 0.5f)
            {
                PreviousCharacter();
            }
        }

	}

    public void IncreaseDifficulty()
    {
        SelectedDifficulty++;
    }

    public void DecreaseDifficulty()
    {
        SelectedDifficulty--;
    }

    public void NextCharacter()
    {
        // NextCharacter and PreviousCharacter clamp to the list bounds, and the setter skips
        // unchanged values, so swipes past either end cause no refresh.
        SelectedCharacter = Mathf.Min(SelectedCharacter + 1, _availableCharacters.Count - 1);
    }

    public void PreviousCharacter()
    {
        SelectedCharacter = Mathf.Max(SelectedCharacter - 1, 0);
    }

    public void ToggleAccelerometer()
    {
        UseAccelerometer = !UseAccelerometer;
    }

    public void StartGame()
    {
        // Passes the 0-based bubble index.
        GameManager.SelectedDifficulty = SelectedDifficulty;
        GameManager.StartGame();
    }

    private void MainMenuClicked()
    {
        GameFlowManager.LoadScene("MainMenu", "LoadingScreen_Black");
    }

    private int _minBubbleIndex;
    private int _maxBubbleIndex;
    private List<DifficultyBubble> _difficultyBubbles = new List<DifficultyBubble>();

    /// <summary>
    /// Adds or removes bubbles only when the child count differs from CurrentDifficulty + 1, and
    /// relists them only then. It always repositions the table and the selector.
    /// </summary>
    private void UpdateDifficulty()
    {
        bool selectorRefreshed = false;
        // Handle new bubble
	    Transform t = _bubblesTable.transform;
	    GameObject go = _bubblesTable.gameObject;
        
	    // Remove bubbles when too much
        int extraBubbles = t.childCount - (CurrentDifficulty + 1);
	    // Example: 5 children with CurrentDifficulty 2 gives 2 extras, taken from the end
	    // (children 4, then 3).
	    if (extraBubbles > 0)
	    {
	        selectorRefreshed = true;
	    }
        
	    for (int i = 0; i < extraBubbles; i++)
	    {
	        GameObject child = t.GetChild(t.childCount-1-i).gameObject;
	        // Destroy is deferred to the end of the frame, so childCount and these indices stay
	        // valid through the loop. Deactivating first keeps these children out of
	        // GetComponentsInChildren below, which skips inactive objects.
	        child.SetActive(false);
            Destroy(child);
	    }

        // Add bubbles when not enough
	    if (t.childCount <= CurrentDifficulty)
	    {
	        selectorRefreshed = true;
	    }

        // Example: CurrentDifficulty 4 with 2 children adds 3 bubbles, leaving indices 0 to 4.
        while (t.childCount <= CurrentDifficulty)
	    {
	        NGUITools.AddChild(go, _bubblePrefab);
        }

        // If children count has changed, refresh
	    if (selectorRefreshed)
	    {
	        DifficultyBubble[] children = go.GetComponentsInChildren<DifficultyBubble>();
	        _difficultyBubbles.Clear();

	        if (children != null)
	        {
	            _difficultyBubbles.AddRange(children);
	        }

            for (int i = 0; i < _difficultyBubbles.Count; i++)
	        {
	            // Value is the index and the label shows the 1-based number; earlier bubbles get a
	            // higher depth so they draw over later ones.
	            _difficultyBubbles[i].Value = i;
	            _difficultyBubbles[i].Label.text = (i+1).ToString();
	            _difficultyBubbles[i].Sprite.depth = _difficultyBubbles.Count - i;
	            _difficultyBubbles[i].Clicked += DifficultyBubble_Clicked;
	        }
	    }
        
	    _bubblesTable.Reposition();

	    // One above the highest bubble depth, so the selector draws on top.
	    _SelectorSprite.depth = _difficultyBubbles.Count + 1;

	    // Clamped on the field rather than through the setter, because the setter would call back
	    // into this method.
	    _selectedDifficulty = Math.Min(_selectedDifficulty, CurrentDifficulty);
	    _selectedDifficulty = Math.Max(_selectedDifficulty, 0);
	    if (_selectedDifficulty >= 0 && _selectedDifficulty < _difficultyBubbles.Count)
	    {
	        // Only x and y follow the bubble; the selector keeps its own z.
	        _Selector.transform.position = new Vector3(_difficultyBubbles[_selectedDifficulty].transform.position.x, _difficultyBubbles[_selectedDifficulty].transform.position.y, _Selector.transform.position.z);
	    }
    }

    private void DifficultyBubble_Clicked(DifficultyBubble difficultyBubble)
    {
        // Goes through the setter, so a value above CurrentDifficulty is ignored.
        SelectedDifficulty = difficultyBubble.Value;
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
            _debugMenu.SetActive(_ShowDebugMenu);
            _debugMenuButtonOn.SetActive(!_ShowDebugMenu);
            _debugMenuButtonOff.SetActive(_ShowDebugMenu);
        }
    }

    public void ToggleUnlockAllDifficulties()
    {
        // Takes effect on the next Update, which sees CurrentDifficulty change and rebuilds the
        // bubbles.
        _unlockAllDifficulties = !_unlockAllDifficulties;
    }
}
