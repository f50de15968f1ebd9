/*
 * Resting state of the main character. Each Execute applies speed input, then tries the
 * transitions in priority order: caught, then jump, then walk.
 */
using UnityEngine;

public class ATPMainCharacterState_Idle : State
{
    private ATPMainCharacterControl _control;

    private ATPMainCharacterState_Jump _stateJump;
    private ATPMainCharacterState_Walk _stateWalk;
    private ATPMainCharacterState_Caught _stateCaught;

    public void Start()
    {
        _control = GetComponent<ATPMainCharacterControl>();

        _stateJump = GetComponent<ATPMainCharacterState_Jump>();
        _stateWalk = GetComponent<ATPMainCharacterState_Walk>();
        _stateCaught = GetComponent<ATPMainCharacterState_Caught>();
    }

    public override bool In()
    {
        return false;
    }

    public override bool Execute()
    {
        _control.ManagerChangeSpeed();

        // Order matters: a pending jump beats walking, and being caught beats both.
        if (_stateCaught.TransitionToCaught()) return true;
        if (_stateJump.TransitionToJump()) return true;
        if (_stateWalk.TransitionToWalk()) return true;

        return true;
    }

    public override void Out()
    {
    }
}
