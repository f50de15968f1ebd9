/*
 * Walking state of the main character. Every frame it reports noise in proportion to its speed and
 * checks for the caught and jump transitions. Physics steps apply speed changes and push the
 * rigidbody sideways.
 */
using UnityEngine;

public class ATPMainCharacterState_Walk : State
{
    private ATPMainCharacterControl _control;
    private ATPMainCharacter _controlledObject;
    private ATPMainCharacterState_Jump _stateJump;

    private ATPMainCharacterState_Caught _stateCaught;

    public void Start()
    {
        _control = GetComponent<ATPMainCharacterControl>();
        _stateJump = GetComponent<ATPMainCharacterState_Jump>();

        _controlledObject = _control.ControlledObject;

        _stateCaught = GetComponent<ATPMainCharacterState_Caught>();
    }

    public override bool In()
    {
        return false;
    }

    public override bool Execute()
    {
        // For example, speed 4, penalty 0.05 and deltaTime 0.016 give 0.0032 per frame, which is
        // about 0.2 per second.
        _controlledObject.GameManager.SoundEvent(_controlledObject, Mathf.Abs(_control.SideSpeed) * _controlledObject.SpeedDectectionPenalty * Time.deltaTime);

        if (_stateCaught.TransitionToCaught()) return true;
        if (_stateJump.TransitionToJump()) return true;

        return true;
    }

    public override void FixedExecute()
    {
        _control.ManagerChangeSpeed();
        _control.MoveSide();
    }

    public override void Out()
    {
    }

    /// <summary>
    /// Any nonzero speed, negative included, enters this state.
    /// </summary>
    public bool TransitionToWalk()
    {
        if (_control.SideSpeed != 0)
        {
            GetSM().ChangeState(this);
            return true;
        }

        return false;
    }
}
