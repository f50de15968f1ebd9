/*
 * Smooths a camera toward a target position on every physics step, while the look direction and up
 * vector are applied as they are. Position, look direction and up each have a current value and a
 * wanted value. Setting the current value also sets the wanted one. Setting a wanted value before
 * any current value has been set goes through the current setter, so the first target snaps
 * instead of being approached. Only the position is blended in FixedUpdate. Reset clears the
 * first-set flags and reads all three vectors back from the camera transform.
 */
using UnityEngine;

public class ATPCamera : StateMachine
{
  private Vector3 _position;
  private Vector3 _at;
  private Vector3 _up;

  private Vector3 _wantedPosition;
  private Vector3 _wantedAt;
  private Vector3 _wantedUp;

  /// <summary>
  /// These flags decide whether a wanted value is blended toward or snapped to. They stay false
  /// until the matching current setter runs.
  /// </summary>
  private bool _initedPosition = false;
  private bool _initedAt = false;
  private bool _initedUp = false;


  public Vector3 Position
  {
    get
    {
      return _position;
    }
    set
    {
      _initedPosition = true;
      _position = value;
      WantedPosition = _position;
    }
  }


  public Vector3 WantedPosition
  {
    get
    {
      return _wantedPosition;
    }
    set
    {
      if (_initedPosition)
      {
        _wantedPosition = value;
      }
      else
      {
        Position = value;
      }
    }
  }


  public Vector3 At
  {
    get
    {
      return _at;
    }
    set
    {
      _initedAt = true;
      _at = value;
      WantedAt = _at;
    }
  }


  public Vector3 WantedAt
  {
    get
    {
      return _wantedAt;
    }
    set
    {
      if (_initedAt)
      {
        _wantedAt = value;
      }
      else
      {
        At = value;
      }
    }
  }


  public Vector3 Up
  {
    get
    {
      return _up;
    }
    set
    {
      _initedUp = true;
      _up = value;
      WantedUp = _up;
    }
  }


  public Vector3 WantedUp
  {
    get
    {
      return _wantedUp;
    }
    set
    {
      if (_initedUp)
      {
        _wantedUp = value;
      }
      else
      {
        Up = value;
      }
    }
  }


  // Use this for initialization
  protected override void Awake()
  {
    base.Awake();

    _up = new Vector3(0, 1, 0);
    _at = new Vector3(0, 0, 1);
  }


  protected override void FixedUpdate()
  {
    base.FixedUpdate();

    if (GameFlowManager.IsPaused())
    {
      return;
    }

    // Lerp(wanted, current, 0.01^dt) keeps 0.01^dt of the current position. With dt 0.02 that is
    // about 0.912, so about 99% of the gap closes per second whatever the step size.
    _position = Vector3.Lerp(_wantedPosition, _position, Mathf.Pow(0.01f, Time.fixedDeltaTime));

    // Only the direction of the look target matters here, because it is built as the transform
    // position plus _at.
    camera.transform.LookAt(camera.transform.position + _at, _up);
    camera.transform.position = _position;
  }


  // -----------------------------------------------------
  // Functions
  // -----------------------------------------------------
  public override bool CheckAndExecuteTransition(int au16_TransitionID)
  {
    return false;
  }


  public override void Reset()
  {
    // Clearing the flags makes the first wanted assignment after a reset snap the camera instead
    // of sweeping it from its old spot.
    _initedPosition = _initedAt = _initedUp = false;
    _wantedPosition = _position = camera.transform.position;
    _wantedAt = _at = camera.transform.forward;
    _wantedUp = _up = camera.transform.up;
  }
}
