/*
 * A tutorial popup that can pause the game, waits for a timer or a set gesture, and runs lists of
 * game-flow commands on open, on unpause and on close. Open restarts the timers, plays the tweens
 * forward and runs the enter commands, and if _pauseGame is set it mutes pause sound effects,
 * disables the HUD pause control and pauses. Update polls each frame: once unpausing is allowed,
 * it runs the unpause commands a single time, hides the listed objects and resumes play, then
 * closes on the close timer or the gesture. Close plays the tweens backward, lifts the pause state
 * and runs the exit commands.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The values are explicit, so lists serialized in the inspector keep their meaning if members are
/// reordered.
/// </summary>
public enum GameFlowCommand
{
    MoveBelnonoOutScreen = 0,
    CancelMoveBelnonoOutScreen = 1,
    HideGameTimeSlider = 2,
    ShowGameTimeSlider = 3,
    MoveBelnonoNearMC = 4,
    CancelMoveBelnonoNearMC = 5,
    StartTutorial = 6,
    EndTutorial = 7,
    LockInput = 8,
    UnlockInput = 9,
    SwipeLeft = 10,
    SwipeRight = 11,
    SwipeUp = 12,
    SwipeDown = 13,
    GrabBelnono = 14,
    TapToRideActivate = 15,
    DisableRidingTime = 16,
    ActivateRidingTime = 17,
    TapLeft = 18,
    TapRight = 19,
    TutorialComplete = 20,
    MakeBelnonoCatchable = 21,
    MakeBelnonoUncatchable = 22,
}

/// <summary>
/// IsGestureDone never reports None, or any value it does not handle, as done.
/// </summary>
public enum GestureType
{
    None,
    TapOnScreen,
    SwipeLeft,
    SwipeRight,
    SwipeUp,
    SwipeDown,
    TapOnLeftScreen,
    TapOnRightScreen,
    TapOnUpScreen,
    TapOnDownScreen,
}

public class TutorialScreen : UIWindow
{
    /// <summary>
    /// When set, Open pauses the game and the timer or the gesture must unpause it; when clear,
    /// Update treats the screen as unpaused from the first frame.
    /// </summary>
    [SerializeField]
    private bool _pauseGame;
    /// <summary>
    /// When set, _timerToUnpause cannot unpause, which leaves only the gesture.
    /// </summary>
    [SerializeField]
    private bool _disableTimerToUnpause;
    /// <summary>
    /// Advanced in Update only once unpausing is allowed. It is updated before _enableTimerToClose
    /// is tested, so it keeps counting when closing by timer is off.
    /// </summary>
    [SerializeField]
    private GameTimer _timerToClose = new GameTimer(2.0f, false);
    [SerializeField]
    private bool _enableTimerToClose = true;
    [SerializeField]
    private List<UITweener> _tweens = new List<UITweener>();
    /// <summary>
    /// Run by ProcessGameCommand on Open; the unpause list runs on the first unpause of a pausing
    /// screen, and the exit list runs on Close.
    /// </summary>
    [SerializeField]
    private List<GameFlowCommand> _tutorialCommandsEnter = new List<GameFlowCommand>();
    [SerializeField]
    private List<GameFlowCommand> _tutorialCommandsOnUnpause = new List<GameFlowCommand>();
    [SerializeField]
    private List<GameFlowCommand> _tutorialCommandsExit = new List<GameFlowCommand>();
    /// <summary>
    /// Duration that Awake gives _timerToUnpause.
    /// </summary>
    [SerializeField]
    private float _timeToShow = 2;
    /// <summary>
    /// Duration for _timerToEnableInput. IsGestureDone returns false until it is done, so early
    /// touches never count.
    /// </summary>
    [SerializeField]
    private float _timeToFreezeInput;
    /// <summary>
    /// Switched on by Open, and off when a pausing screen unpauses.
    /// </summary>
    [SerializeField]
    private List<GameObject> _toDisableOnTimerUnpause = new List<GameObject>();
    [SerializeField]
    private GestureType _gestureType;
    /// <summary>
    /// Both timers start in Awake with the serialized durations and are reset in Open.
    /// </summary>
    private SystemTimer _timerToUnpause = new SystemTimer();
    private SystemTimer _timerToEnableInput = new SystemTimer();
    /// <summary>
    /// Set to _pauseGame on Open and cleared on the first unpause, so the unpause block in Update
    /// runs at most once per opening.
    /// </summary>
    private bool _unpaused;

    public TutorialScreen()
    {
    }

    public void Awake()
    {
        this._timerToUnpause.Start(this._timeToShow);
        this._timerToEnableInput.Start(this._timeToFreezeInput);
    }

    /// <summary>
    /// Returns false until input is unfrozen. Then it checks the current input against
    /// _gestureType: swipes by classified direction, a plain tap by any press, and side taps by the
    /// sign of the press direction's x or y.
    /// </summary>
    public bool IsGestureDone()
    {
        if (!this._timerToEnableInput.IsDone())
        {
            return false;
        }
        switch (this._gestureType)
        {
            case GestureType.SwipeDown:
            {
                return this.GetSwipeDirection() == SwipeDirection.Down;
            }
            case GestureType.SwipeUp:
            {
                return this.GetSwipeDirection() == SwipeDirection.Up;
            }
            case GestureType.SwipeRight:
            {
                return this.GetSwipeDirection() == SwipeDirection.Right;
            }
            case GestureType.SwipeLeft:
            {
                return this.GetSwipeDirection() == SwipeDirection.Left;
            }
            case GestureType.TapOnScreen:
            {
                return InputController.GetInstance().HasTouchPressed();
            }
            case GestureType.TapOnLeftScreen:
            {
                Vector2 leftDiff;
                // Only a reported press is judged; an x of exactly 0 counts as neither left nor
                // right, and the same holds for y below.
                if (InputController.GetInstance().GetTouchPressDir(out leftDiff))
                {
                    return leftDiff.x < 0f;
                }
                // When no press is reported, control falls through to the final return false.
                break;
            }
            case GestureType.TapOnRightScreen:
            {
                Vector2 rightDiff;
                if (InputController.GetInstance().GetTouchPressDir(out rightDiff))
                {
                    return rightDiff.x > 0f;
                }
                break;
            }
            case GestureType.TapOnUpScreen:
            {
                Vector2 upDiff;
                if (InputController.GetInstance().GetTouchPressDir(out upDiff))
                {
                    return upDiff.y > 0f;
                }
                break;
            }
            case GestureType.TapOnDownScreen:
            {
                Vector2 downDiff;
                if (InputController.GetInstance().GetTouchPressDir(out downDiff))
                {
                    return downDiff.y < 0f;
                }
                break;
            }
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Classifies the swipe by its angle, read as degrees: 320 to 40 is Right, below 140 Up, below
    /// 220 Left, the rest Down, so the Up and Down sectors span 100 degrees and the side sectors
    /// 80; for example 130 is Up and 140 is Left. No swipe gives None.
    /// </summary>
    SwipeDirection GetSwipeDirection()
    {
        SwipeDirection dir = SwipeDirection.None;
        Vector2 swipeDiff;
        if(InputController.GetInstance().GetTouchSwipped(out swipeDiff))
        {
            float angle = VectorTools.GetAbsoluteAngle(swipeDiff);
            // The Right sector wraps around zero, so both ends are tested.
            if (angle <= 40 || angle >= 320)
            {
                dir = SwipeDirection.Right;
            }
            else if (angle < 140)
            {
                dir = SwipeDirection.Up;
            }
            else if (angle < 220)
            {
                dir = SwipeDirection.Left;
            }
            else
            {
                dir = SwipeDirection.Down;
            }
        }

        return dir;
    }

    protected override void Update()
    {
        base.Update();
        // Nothing runs while the window is closed or closing, including the close timer.
        if (this.IsClosedOrClosing)
        {
            return;
        }
        // A screen that does not pause may unpause at once; a pausing one may once its timer is
        // done and allowed, or once the gesture is done.
        bool unpause = (!this._pauseGame || (this._timerToUnpause.IsDone() && !this._disableTimerToUnpause) || this.IsGestureDone());
        if (unpause)
        {
            // Enable(false) hides the listed objects, and the unpause commands run before play
            // resumes.
            if (this._pauseGame && this._unpaused)
            {
                this._unpaused = false;
                TutorialScreen.ProcessGameCommand(this._tutorialCommandsOnUnpause);
                this.Enable(false);
                GameFlowManager.SetPause(false);
            }
            // The gesture can close the screen on the same frame that unpauses it.
            if ((this._timerToClose.UpdateTimer(Time.deltaTime) && this._enableTimerToClose) || this.IsGestureDone())
            {
                this.Close();
            }
        }
    }

    public void Enable(bool active)
    {
        using (List<GameObject>.Enumerator enumerator = this._toDisableOnTimerUnpause.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.SetActive(active);
            }
        }
    }

    /// <summary>
    /// Order: the base opens, the timers reset so they count from now, the listed objects show, the
    /// tweens play forward, and the enter commands run before any pause.
    /// </summary>
    public override void Open()
    {
        base.Open();
        this._timerToUnpause.Reset();
        this._timerToClose.Restart(-1f);
        this._timerToEnableInput.Reset();
        this.Enable(true);
        using (List<UITweener>.Enumerator enumerator = this._tweens.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UITweener current = enumerator.Current;
                current.Play(true);
            }
        }

        TutorialScreen.ProcessGameCommand(this._tutorialCommandsEnter);
        // Arms the one-time unpause in Update only for pausing screens.
        this._unpaused = this._pauseGame;
        if (this._pauseGame)
        {
            // Pausing also sets SFXVolumeForPause to zero and disables the HUD pause control until
            // Close.
            ManagerSingleton<AudioManager>.Instance.SFXVolumeForPause = 0f;
            ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = false;
            GameFlowManager.SetPause(true);
        }
    }

    /// <summary>
    /// For a pausing screen, Close restores SFX volume, resumes play and re-enables the HUD pause
    /// control; the exit commands run last, after the pause is lifted.
    /// </summary>
    public override void Close()
    {
        base.Close();
        using (List<UITweener>.Enumerator enumerator = this._tweens.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UITweener current = enumerator.Current;
                current.Play(false);
            }
        }
        if(this._pauseGame)
        {
            this._timerToUnpause.Reset();
            ManagerSingleton<AudioManager>.Instance.SFXVolumeForPause = 1f;
            GameFlowManager.SetPause(false);
            ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = true;
        }
        TutorialScreen.ProcessGameCommand(this._tutorialCommandsExit);
    }

    /// <summary>
    /// Finished once no tween component is enabled; an empty list counts as finished at once.
    /// </summary>
    public override bool IsTransitionFinished()
    {
        return !this._tweens.Exists(p => p.enabled);
    }

    /// <summary>
    /// Closes unless already closed or closing, so repeated calls close the window once.
    /// </summary>
    public void Next()
    {
        if (this.IsClosedOrClosing)
        {
            return;
        }
        this.Close();
    }

    /// <summary>
    /// Runs the commands in list order. The game manager must be a ChaseBelnonoGameManager for
    /// commands that use the level; an empty list does nothing.
    /// </summary>
    public static void ProcessGameCommand(List<GameFlowCommand> commands)
    {
        // HideGameTimeSlider, ShowGameTimeSlider, TapToRideActivate, DisableRidingTime and
        // ActivateRidingTime touch only other singletons, so a list of just these runs under any
        // game manager.
        ChaseBelnonoGameManager currentLevel = ManagerSingleton<GameManager>.Instance as ChaseBelnonoGameManager;
        using (List<GameFlowCommand>.Enumerator enumerator = commands.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                GameFlowCommand current = enumerator.Current;
                switch (current)
                {
                    case GameFlowCommand.MoveBelnonoOutScreen:
                    {
                        currentLevel.BelnonoControl.ControlledObject.IsNeededOffScreen = true;
                        break;
                    }
                    case GameFlowCommand.CancelMoveBelnonoOutScreen:
                    {
                        currentLevel.BelnonoControl.ControlledObject.IsNeededOffScreen = false;
                        break;
                    }
                    // Moving Belnono near the character also turns on tap to ride, and the cancel
                    // turns it off again.
                    case GameFlowCommand.MoveBelnonoNearMC:
                    {
                        currentLevel.BelnonoControl.ControlledObject.IsNeededNearMC = true;
                        CA_TutorialManager.Instance.IsTapToRideActivated = true;
                        break;
                    }
                    case GameFlowCommand.CancelMoveBelnonoNearMC:
                    {
                        currentLevel.BelnonoControl.ControlledObject.IsNeededNearMC = false;
                        CA_TutorialManager.Instance.IsTapToRideActivated = false;
                        break;
                    }
                    case GameFlowCommand.HideGameTimeSlider:
                    {
                        ManagerSingleton<CA_HUDData>.Instance.IsGameTimerVisible = false;
                        break;
                    }
                    case GameFlowCommand.ShowGameTimeSlider:
                    {
                        ManagerSingleton<CA_HUDData>.Instance.IsGameTimerVisible = true;
                        break;
                    }
                    case GameFlowCommand.StartTutorial:
                    {
                        currentLevel.IsTutorialLevel = true;
                        break;
                    }
                    case GameFlowCommand.EndTutorial:
                    {
                        // IsTutorialLevel is still true while EndGame(true) runs, and is cleared
                        // only afterwards.
                        Debug.Log("EndTutorial\n");
                        currentLevel.EndGame(true);
                        currentLevel.IsTutorialLevel = false;
                        break;
                    }
                    // Swipe commands send events to the main character's event receiver: up sends
                    // ke_Jump, down ke_Slide, and left and right the strafe events.
                    case GameFlowCommand.SwipeUp:
                    {
                        currentLevel.GetMainCharacter().po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_Jump);
                        break;
                    }
                    case GameFlowCommand.SwipeDown:
                    {
                        currentLevel.GetMainCharacter().po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_Slide);
                        break;
                    }
                    case GameFlowCommand.SwipeLeft:
                    {
                        currentLevel.GetMainCharacter().po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft);
                        break;
                    }
                    case GameFlowCommand.SwipeRight:
                    {
                        currentLevel.GetMainCharacter().po_EventReceiver.SendEvent<ChaseBelnonoMCEventList.eEvents>(ChaseBelnonoMCEventList.eEvents.ke_StrafeRight);
                        break;
                    }
                    // LockInput and UnlockInput toggle the main character's IsLockedInput; enter
                    // and exit lists can pair them so input is locked while a screen shows.
                    case GameFlowCommand.LockInput:
                    {
                        currentLevel.GetMainCharacter().IsLockedInput = true;
                        break;
                    }
                    case GameFlowCommand.UnlockInput:
                    {
                        currentLevel.GetMainCharacter().IsLockedInput = false;
                        break;
                    }
                    case GameFlowCommand.TapToRideActivate:
                    {
                        CA_TutorialManager.Instance.IsTapToRideActivated = true;
                        break;
                    }
                    case GameFlowCommand.DisableRidingTime:
                    {
                        CA_TutorialManager.Instance.IsRidingTimeActivated = false;
                        break;
                    }
                    case GameFlowCommand.ActivateRidingTime:
                    {
                        CA_TutorialManager.Instance.IsRidingTimeActivated = true;
                        break;
                    }
                    // Switches the main character's controller straight into the pounce state,
                    // selected by type.
                    case GameFlowCommand.GrabBelnono:
                    {
                        currentLevel.GetMainCharacterController().Control.ChangeState(typeof(ChaseBelnonoMCState_Pounce));
                        break;
                    }
                    // Tap commands call the character's own SendEvent with ChaseBelnonoMC events,
                    // not the event receiver that the swipe commands use.
                    case GameFlowCommand.TapLeft:
                    {
                        currentLevel.GetMainCharacter().SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft);
                        break;
                    }
                    case GameFlowCommand.TapRight:
                    {
                        currentLevel.GetMainCharacter().SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight);
                        break;
                    }
                    // Asks the level to confirm the tutorial end; it does not call EndGame as
                    // EndTutorial does.
                    case GameFlowCommand.TutorialComplete:
                    {
                        currentLevel.ConfirmEndTutorial();
                        break;
                    }
                    case GameFlowCommand.MakeBelnonoCatchable:
                    {
                        // Catchability is the ke_Uncatchable status flag: clearing it makes the
                        // object catchable, and setting it below makes it uncatchable.
                        currentLevel.BelnonoControl.ControlledObject.StatusFlags.ClearFlag(Belnono.eStatusFlags.ke_Uncatchable);
                        break;
                    }
                    case GameFlowCommand.MakeBelnonoUncatchable:
                    {
                        currentLevel.BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_Uncatchable);
                        break;
                    }
                    default:
                    {
                        // The switch is the last statement in the loop, so continue and break both
                        // move on to the next command.
                        continue;
                    }
                }
            }
        }
    }
}
