/*
 * Student state once CatchedBy is set. Execute does nothing, so the student stays in this state.
 */
using UnityEngine;

public class ATPStudentState_Caught : State
{
    public ATPGameManager GameManager;

    private ATPStudentControl _control;
    private ATPStudent _controlledObject;

    public void Awake()
    {
        _control = GetComponent<ATPStudentControl>();
        _controlledObject = _control.ControlledObject;
    }

    public override bool In()
    {
        return false;
    }

    public override bool Execute()
    {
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
