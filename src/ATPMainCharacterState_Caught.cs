/*
 * State the main character enters once something sets CatchedBy. While caught it keeps applying
 * speed input and decay, and nothing in Execute leaves the state. Other states call
 * TransitionToCaught first so being caught wins over any other move.
 */
using UnityEngine;

public class ATPMainCharacterState_Caught : State
{
    private ATPMainCharacterControl _control;
    private ATPMainCharacter _controlledObject;

    public void Awake()
    {
        _control = GetComponent<ATPMainCharacterControl>();
        _controlledObject = _control.ControlledObject;
    }

    public override bool In()
    {
        return false;
    }

    public override bool Execute()
    {
        // Runs on Execute, so the speed still changes and decays while caught.
        _control.ManagerChangeSpeed();

        return true;
    }

    public override void Out()
    {
    }

    /// <summary>
    /// Switches to this state when CatchedBy is set, and returns whether it switched.
    /// </summary>
    public bool TransitionToCaught()
    {
        if (_controlledObject.CatchedBy != null)
        {
            GetSM().ChangeState(this);
            return true;
        }

        return false;
    }
}
