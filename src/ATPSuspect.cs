/*
 * Detection record for one character. The ratio is kept within [0,1] and never below a floor that
 * is also within [0,1]; raising the floor lifts the ratio with it.
 */
using UnityEngine;
using System.Linq;

public class ATPSuspect
{
  private ATPCharacter _character;
  private float _detectedRatio;
  private float _detectedRatioFloor;

  public ATPSuspect(ATPCharacter character)
  {
    _character = character;
  }


  public ATPCharacter Character
  {
    get
    {
      return _character;
    }
  }


  public float DetectedRatio
  {
    get
    {
      return _detectedRatio;
    }

    set
    {
      _detectedRatio = Mathf.Clamp(value, 0, 1);
      // With a floor of 0.4, assigning 0.1 stores 0.4.
      _detectedRatio = Mathf.Max(_detectedRatio, _detectedRatioFloor);
    }
  }


  public float DetectedRatioFloor
  {
    get
    {
      return _detectedRatioFloor;
    }
    set
    {
      _detectedRatioFloor = Mathf.Clamp(value, 0, 1);
      DetectedRatio = Mathf.Max(DetectedRatio, _detectedRatioFloor);
    }
  }
}
