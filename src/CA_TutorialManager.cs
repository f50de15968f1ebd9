/*
 * Tutorial UI singleton that shows and hides tutorial windows by name and sends lists of game-flow
 * commands to TutorialScreen. Scene triggers call TriggerEnter and TriggerExit with a state name,
 * and game code calls the Start* methods to show a given window. StartTutorial first runs Reset,
 * which returns to the start window and sends a fixed command list, and then sends the serialized
 * start commands. EndTutorial sends the same fixed list with EndTutorial appended. A scene
 * instance registers itself in Init; if none has, Instance loads one from a resource prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class CA_TutorialManager : UIManager
{
    #region vars
    [SerializeField]
    UIWindow _tapToRideWindow;

    [SerializeField]
    UIWindow _startRideWindow;

    [SerializeField]
    UIWindow _startTapingRightWindow;

    [SerializeField]
    UIWindow _startTapingLeftWindow;

    [SerializeField]
    UIWindow _gotHimWindow;

    [SerializeField]
    UIWindow _tutorialCompleteWindow;

    [SerializeField]
    List<GameFlowCommand> _tutorialCommandOnStart = new List<GameFlowCommand>();

    string _currentTutorialName;
    /// <summary>
    /// Cleared by StartTapToRide and Reset; it is only set to true through the public property.
    /// </summary>
    bool _isTapToRideActivated = false;
    /// <summary>
    /// Starts true and is changed only through the property; Reset leaves it as it is.
    /// </summary>
    bool _isRidingTimeActivated = true;
    GameObject _lastGameObject;
    #endregion

    #region properties
    public string CurrentTutorialName
    {
        get
        {
            return _currentTutorialName;
        }
        private set
        {
            _currentTutorialName = value;
        }
    }

    public bool IsTapToRideActivated
    {
        get
        {
            return _isTapToRideActivated;
        }
        set
        {
            _isTapToRideActivated = value;
        }
    }

    public bool IsRidingTimeActivated
    {
        get
        {
            return _isRidingTimeActivated;
        }
        set
        {
            _isRidingTimeActivated = value;
        }
    }
    #endregion

    #region core

    protected override void Start()
    {
        base.Start();
    }

    protected override void Init()
    {
        // Registering here means Instance only falls back to loading the prefab when no scene
        // object has run Init.
        _ownInstance = this;
    }

    public void Update()
    {
    }

    /// <summary>
    /// Method called by the trigger
    /// </summary>
    public void TriggerEnter(GameObject go, string stateName)
    {
        // A second enter from the same object is ignored until its TriggerExit clears
        // _lastGameObject, so the window is not shown again.
        if (_lastGameObject == go)
        {
            return;
        }

        _lastGameObject = go;

        ShowWindow(stateName);
    }

    /// <summary>
    /// Method called by the trigger
    /// </summary>
    public void TriggerExit(GameObject go, string stateName)
    {
        // Only the last entered object clears the guard, but the named window is hidden whichever
        // object leaves.
        if (_lastGameObject == go)
            _lastGameObject = null;

        HideWindow(stateName);
    }

    public void StartTutorial()
    {
        // first, reset.
        Instance.Reset();

        // The serialized start commands are sent after the command list from Reset, so they follow
        // that baseline.
        TutorialScreen.ProcessGameCommand(_tutorialCommandOnStart);
    }

    public void EndTutorial()
    {
        List<GameFlowCommand> listCommand = new List<GameFlowCommand>();
        listCommand.Add(GameFlowCommand.CancelMoveBelnonoOutScreen);
        listCommand.Add(GameFlowCommand.ShowGameTimeSlider);
        listCommand.Add(GameFlowCommand.CancelMoveBelnonoNearMC);
        listCommand.Add(GameFlowCommand.UnlockInput);

        // EndTutorial goes last, after the same four commands that Reset sends.
        listCommand.Add(GameFlowCommand.EndTutorial);

        TutorialScreen.ProcessGameCommand(listCommand);
    }

    /// <summary>
    /// called when we detect the wizz
    /// </summary>
    public void StartTapToRide()
    {
        _isTapToRideActivated = false;

        // The serialized window's GameObject name is the key passed to ShowWindow, in the same way
        // trigger state names are.
        ShowWindow(_tapToRideWindow.name);
    }

    public void StartRiding()
    {
        ShowWindow(_startRideWindow.name);
    }

    public void StartTapingRight()
    {
        ShowWindow(_startTapingRightWindow.name);
    }

    public void StartTapingLeft()
    {
        ShowWindow(_startTapingLeftWindow.name);
    }

    public void StartGotHim()
    {
        ShowWindow(_gotHimWindow.name);
    }

    public void StartTutorialComplete()
    {
        ShowWindow(_tutorialCompleteWindow.name);
    }
        
    #endregion

    #region Singleton

    static CA_TutorialManager _ownInstance = null;

    public static CA_TutorialManager Instance
    {
        get
        {
            // Instantiate singleton if not already instantiated in scene.
            if (_ownInstance == null)
            {
                // Fallback when no scene instance exists: the manager is loaded from the resource
                // prefab and then flagged as not the singleton.
                _ownInstance = GameObjectTools.InstanciateFromRessource<CA_TutorialManager>("UIWindow/CA_TutorialManager");
                _ownInstance.IsTheSingleton = false;
            }

            return _ownInstance;
        }
    }

    public static bool IsValid()
    {
        // Uses UnityEngine.Object's bool conversion, so this is false for a null or destroyed
        // instance; unlike Instance, it never creates one.
        return (bool)_ownInstance;
    }

    public void Reset()
    {
        // Puts the UI back on StartWindow before the command list is sent.
        ShowWindowInternal(StartWindow, true);

        _isTapToRideActivated = false;

        List<GameFlowCommand> listCommand = new List<GameFlowCommand>();
        listCommand.Add(GameFlowCommand.CancelMoveBelnonoOutScreen);
        listCommand.Add(GameFlowCommand.ShowGameTimeSlider);
        listCommand.Add(GameFlowCommand.CancelMoveBelnonoNearMC);
        listCommand.Add(GameFlowCommand.UnlockInput);

        TutorialScreen.ProcessGameCommand(listCommand);
    }
    #endregion
}
