/*
 * Default student state. Each Execute only checks whether the student has been caught.
 */
using UnityEngine;

public class ATPStudentState_Reading : State
{
    private ATPStudentState_Caught _stateCaught;

    public void Start()
    {
        _stateCaught = GetComponent<ATPStudentState_Caught>();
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

    public override void Out()
    {
    }
}
