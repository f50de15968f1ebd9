/*
 * Librarian state that moves to a point at the selected suspect's x, set DistanceFromBack along
 * Forward from the librarian's start. Once there, it marks the suspect caught and drives it upward
 * each frame. When the suspect rises above height 30 the state kills it and switches back to
 * Search. Out clears the selection, so Search chooses afresh.
 */
using UnityEngine;

public class ATPLibrarianState_ThrowOut : State
{
  /// <summary>
  /// Execute runs the move phase first and then the throw phase.
  /// </summary>
  private ATPLibrarianState_ThrowOut.InnerState _state;

  private ATPLibrarianControl _control;
  private ATPLibrarian _controlledObject;

  public float MaxSpeed = 20.0f;
  public float Acceleration = 45.0f;

  public float DistanceFromBack = 8.0f;

  private Vector3 _suspectLastPosition;

  // -----------------------------------------------------
  // Monobehaviours
  // -----------------------------------------------------
  public void Awake()
  {
    _control = GetComponent<ATPLibrarianControl>();
    _controlledObject = _control.ControlledObject;
  }


  // -----------------------------------------------------
  // State Functions
  // -----------------------------------------------------
  public override bool In()
  {
    _state = InnerState.MovingToTarget;
    // With the defaults, the offset from the start is (0, 3.36, -8). The x is taken from the
    // suspect on entry and is not updated afterwards.
    _suspectLastPosition = _controlledObject.OriginalStartPosition + _control.Forward * DistanceFromBack;
    _suspectLastPosition.x = _controlledObject.SuspectToThrowOut.Character.transform.position.x;

    return false;
  }


  public override bool Execute()
  {
    _controlledObject.ManageDetectionRatio();

    if (_state == InnerState.MovingToTarget)
    {
      if (_control.MoveToPosition3D(_suspectLastPosition, Acceleration, MaxSpeed))
      {
        _state = InnerState.ThrowingOutTarget;
        // Setting CatchedBy stops the gameplay camera from following a caught main character.
        _controlledObject.SuspectToThrowOut.Character.CatchedBy = _controlledObject;
      }
    }

    if (_state == InnerState.ThrowingOutTarget)
    {
      // Velocity is overwritten every frame, so the suspect rises at a steady 20 units per second
      // until the height check passes.
      _controlledObject.SuspectToThrowOut.Character.rigidbody.velocity = new Vector3(0.0f, 20.0f, 0.0f);

      if (_controlledObject.SuspectToThrowOut.Character.transform.position.y > 30.0f)
      {
        _controlledObject.SuspectToThrowOut.Character.Kill();
        GetSM().ChangeState(typeof(ATPLibrarianState_Search));
      }
    }

    return true;
  }


  public override void FixedExecute()
  {
  }


  public override void Out()
  {
    _controlledObject.SuspectToThrowOut = null;
  }

  // -----------------------------------------------------
  // Functions
  // -----------------------------------------------------
  public bool TransitionToThrow()
  {
    // Search calls this every frame; it changes state only when a suspect is selected.
    if (_controlledObject.SuspectToThrowOut != null)
    {
      GetSM().ChangeState(this);
      return true;
    }

    return false;
  }


  // ------------------------------------------
  // Inner classes
  // ------------------------------------------
  private enum InnerState
  {
    MovingToTarget = 0,
    ThrowingOutTarget = 1
  }
}
