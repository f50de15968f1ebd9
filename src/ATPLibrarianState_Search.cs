/*
 * Librarian patrol state. Each frame it finds the suspect with the highest detection ratio,
 * selects it for throwing out once that ratio reaches 1, decays all ratios, and lets the throw-out
 * state take over when a suspect is selected. Physics steps alternate between moving to a random
 * point near the main character and waiting. While the state is active it listens for sound events
 * and raises the matching character's ratio.
 */
using System;
using UnityEngine;

public class ATPLibrarianState_Search : State
{
  private ATPLibrarianState_ThrowOut _stateThrowOut;
  private ATPLibrarianControl _control;
  private ATPLibrarian _controlledObject;

  public float TimeBetweenEachMovement = 1.0f;
  public float RadiusAroundTheSuspects = 15.0f;
  public float MaxSpeed = 15.0f;
  public float Acceleration = 3.0f;
  private float _timeWaitingUntilNextMovement;

  private bool _movingTowardTarget;

  private Vector3 _wantedPosition;

  // -----------------------------------------------------
  // Monobehaviours
  // -----------------------------------------------------
  public void Awake()
  {
    _stateThrowOut = GetComponent<ATPLibrarianState_ThrowOut>();
    _control = GetComponent<ATPLibrarianControl>();
    _controlledObject = _control.ControlledObject;
  }


  // -----------------------------------------------------
  // State Functions
  // -----------------------------------------------------
  public override bool In()
  {
    // Moving starts out true, so the first physics step heads straight for the new point; the
    // timer is only used after an arrival sets it.
    _timeWaitingUntilNextMovement = -1;
    _movingTowardTarget = true;

    _wantedPosition = AcquireNewPosition();

    // The handler is attached in In and detached in Out, so sounds count only while this state is
    // active.
    _control.ControlledObject.OnSoundEvent += OnSoundEvent;

    return false;
  }


  public override bool Execute()
  {
    ATPSuspect maxSuspect = null;

    foreach (var suspectPair in _controlledObject.Suspects)
    {
      // Ties keep the entry seen first in dictionary order.
      if (maxSuspect == null || suspectPair.Value.DetectedRatio > maxSuspect.DetectedRatio)
      {
        maxSuspect = suspectPair.Value;
      }
    }

    // Ratios are capped at 1, so reaching 1.0 means fully detected.
    if (maxSuspect != null && maxSuspect.DetectedRatio >= 1.0f)
    {
      _controlledObject.SuspectToThrowOut = maxSuspect;
    }

    _controlledObject.ManageDetectionRatio();

    // Switches to the throw-out state only when a suspect has been selected.
    if (_stateThrowOut.TransitionToThrow())
    {
      return true;
    }

    return true;
  }


  public override void FixedExecute()
  {
    if (!_movingTowardTarget)
    {
      _timeWaitingUntilNextMovement -= Time.fixedDeltaTime;

      // After TimeBetweenEachMovement seconds of waiting, a new point is chosen and movement
      // resumes.
      if (_timeWaitingUntilNextMovement <= 0)
      {
        _movingTowardTarget = true;
        _wantedPosition = AcquireNewPosition();
      }
    }

    if (_movingTowardTarget)
    {
      if (_control.MoveToPosition3D(_wantedPosition, Acceleration, MaxSpeed))
      {
        _movingTowardTarget = false;
        _timeWaitingUntilNextMovement = TimeBetweenEachMovement;
      }
    }
  }


  public override void Out()
  {
    _control.ControlledObject.OnSoundEvent -= OnSoundEvent;
  }
  // -----------------------------------------------------
  // Functions
  // -----------------------------------------------------
  private void OnSoundEvent(ATPCharacter character, float power)
  {
    ATPSuspect suspect = _controlledObject.GetSuspect(character);

    if (suspect != null)
    {
      // For example, power 0.3 with a multiplier of 0.5 adds 0.15, and the sum is clamped to 1.
      suspect.DetectedRatio += power * suspect.Character.FinalDetectionMultiplier;
    }
  }


  public Vector3 AcquireNewPosition()
  {
    Vector3 newPosition = _controlledObject.OriginalStartPosition;

    // x follows the main character, while y and z start from the librarian's start position.
    newPosition.x = _controlledObject.GameManager.MainCharacter.transform.position.x;

    newPosition.x = UnityEngine.Random.Range(newPosition.x - RadiusAroundTheSuspects, newPosition.x + RadiusAroundTheSuspects);

    // Pushes the point along Forward by 7 times the main character's ratio. A ratio of 0.5 moves
    // it 1.47 up and 3.5 along -z. The main character must be registered here.
    newPosition += _control.Forward * _controlledObject.GetSuspect(_controlledObject.GameManager.MainCharacter).DetectedRatio * 7.0f;

    return newPosition;
  }


  void OnDrawGizmos()
  {
    Gizmos.DrawSphere(_wantedPosition, 0.1F);
  }
}
