/*
 * Librarian character that keeps one detection record per registered character. Each ratio decays
 * over time, and the main character's floor rises while it is at minimal speed. Sound events are
 * passed on to subscribers such as the search state. Awake stores the start position and rotation,
 * so Reset can return there, clear the records and reset the control.
 */
using System.Collections.Generic;
using UnityEngine;

public class ATPLibrarian : ATPCharacter
{
  public delegate void SoundEventHandler(ATPCharacter character, float power);
  public event SoundEventHandler OnSoundEvent;

  public ATPGameManager GameManager;
  public ATPLibrarianControl Control;

  public float DetectionDecreaseRate = 0.2f;

  private Dictionary<ATPCharacter, ATPSuspect> _suspects = new Dictionary<ATPCharacter, ATPSuspect>();
  private ATPSuspect _suspectToThrowOut;
  private Quaternion _originalRotation;
  private Vector3 _originalStartPosition;

  public Vector3 OriginalStartPosition
  {
    get
    {
      return _originalStartPosition;
    }
  }

  public Dictionary<ATPCharacter, ATPSuspect> Suspects
  {
    get
    {
      return _suspects;
    }
  }

  public ATPSuspect SuspectToThrowOut
  {
    get
    {
      return _suspectToThrowOut;
    }
    set
    {
      _suspectToThrowOut = value;
    }
  }

  /// <summary>
  /// Null while no suspect is selected, so callers can compare against it without a separate check.
  /// </summary>
  public ATPCharacter CharacterToThrowOut
  {
    get
    {
      if (_suspectToThrowOut == null)
      {
        return null;
      }

      return _suspectToThrowOut.Character;
    }
  }


  protected override void Awake()
  {
    base.Awake();

    _originalRotation = transform.localRotation;
    _originalStartPosition = transform.position;
  }


  public override void Reset()
  {
    base.Reset();

    transform.position = _originalStartPosition;
    transform.localRotation = _originalRotation;

    // Because the records are cleared here, every character must be registered again after a
    // reset.
    Suspects.Clear();
    Control.Reset();
  }


  public void RegisterSuspect(ATPCharacter character)
  {
    // A repeat registration is ignored, so the existing ratios survive.
    if (Suspects.ContainsKey(character))
    {
      return;
    }

    Suspects.Add(character, new ATPSuspect(character));
  }


  public ATPSuspect GetSuspect(ATPCharacter character)
  {
    if (Suspects.ContainsKey(character))
    {
      return Suspects[character];
    }

    return null;
  }


  public void ManageDetectionRatio()
  {
    foreach (var suspectPair in _suspects)
    {
      if (suspectPair.Value.Character == GameManager.MainCharacter && GameManager.MainCharacter.IsAtMinimalSpeed())
      {
        // The floor rises by 0.0166 per second at minimal speed, reaching about 1.0 after 60
        // seconds, and nothing here lowers it.
        suspectPair.Value.DetectedRatioFloor += 0.0166f * Time.deltaTime;
      }

      // The ratio setter clamps to the floor. Ratio 0.5, floor 0.3, rate 0.2 and dt 0.1 give 0.48;
      // ratio 0.31 would stop at 0.3.
      suspectPair.Value.DetectedRatio -= DetectionDecreaseRate * Time.deltaTime;
    }
  }


  public void SoundEvent(ATPCharacter character, float power)
  {
    if (OnSoundEvent != null)
    {
      OnSoundEvent(character, power);
    }
  }
}
