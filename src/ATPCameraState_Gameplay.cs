/*
 * Camera state that points the camera along fixed At and Up vectors on entry. On each Execute,
 * while the main character is not caught, it places the camera target at an offset from the
 * character, and that offset shifts with the character's side speed.
 */
using UnityEngine;

public class ATPCameraState_Gameplay : State
{
  public Vector3 At = new Vector3(0, 0, 1);
  public Vector3 Up = new Vector3(0, 1, 0);

  public ATPMainCharacterControl MainCharacter;

  public float CameraDistanceHint = 10.2f;
  public float DistanceSpeedFactor = 0.2f;

  public float BaseForward = 2.66f;
  public float ForwardSpeedFactor = 0.5f;

  public float BaseHeight = 9.63f;

  private ATPCamera _camera;

  public void Awake()
  {
    _camera = GetComponent<ATPCamera>();
  }

  public override bool In()
  {
    _camera.WantedAt = At;
    _camera.WantedUp = Up;

    return false;
  }


  public override bool Execute()
  {
    // While the character is caught, the wanted position is left untouched, so the camera stays
    // where it was.
    if (MainCharacter.ControlledObject.CatchedBy == null)
    {
      Vector3 wantedPosition = MainCharacter.transform.position;

      wantedPosition += new Vector3(0, BaseHeight, -CameraDistanceHint);
      // Worked example with the defaults and SideSpeed 4: x offset 4*0.5+2.66=4.66, height 9.63, z
      // offset -10.2-0.8=-11.0.
      wantedPosition += new Vector3(MainCharacter.SideSpeed * ForwardSpeedFactor + BaseForward, 0, 0);
      wantedPosition += new Vector3(0, 0, -MainCharacter.SideSpeed * DistanceSpeedFactor);

      _camera.WantedPosition = wantedPosition;
    }

    return true;
  }


  public override void Out()
  {
  }
}
