/*
 * Main character state with no physics step, so neither speed nor movement is applied. Execute
 * only checks for the caught transition.
 */
using UnityEngine;

public class ATPMainCharacterState_Crash : State
{
    /// <summary>
    /// Found on the same object in Awake.
    /// </summary>
    private ATPMainCharacterState_Caught _stateCaught;

    public void Awake()
    {
        _stateCaught = GetComponent<ATPMainCharacterState_Caught>();
    }

    public override bool In()
    {
        return false;
    }

    public override bool Execute()
    {
        if (_stateCaught.TransitionToCaught()) return true;

        return true;
    }

    public override void FixedExecute()
    {

    }

    public override void Out()
    {

    }
}
