/*
 * Base character that forwards physics collision callbacks to events and records who caught it and
 * whether it was killed. It also combines detection multipliers, one per owner object, into a
 * single product. Reset restores all of these and reactivates the object; Kill flags the character
 * and deactivates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ATPCharacter : Sellaria_GameObject, IEquatable<ATPCharacter>
{
  public delegate void OnCollisionEnterHandler(Collision collision);
  public event OnCollisionEnterHandler OnPhysicCollisionEnter;

  public delegate void OnCollisionStayHandler(Collision collision);
  public event OnCollisionStayHandler OnPhysicCollisionStay;

  public delegate void OnCollisionExitHandler(Collision collision);
  public event OnCollisionExitHandler OnPhysicCollisionExit;

  private ATPCharacter _catchedBy;
  private bool _killed;
  private float _finalDetectionMultiplier = 1.0f;

  /// <summary>
  /// Holds one entry per owner object, so adding again for the same owner replaces its value
  /// instead of stacking it.
  /// </summary>
  private Dictionary<GameObject, float> _multipliers = new Dictionary<GameObject, float>();

  public ATPCharacter CatchedBy
  {
    get
    {
      return _catchedBy;
    }
    set
    {
      _catchedBy = value;
    }
  }

  public bool Killed
  {
    get
    {
      return _killed;
    }
  }

  public float FinalDetectionMultiplier
  {
    get
    {
      return _finalDetectionMultiplier;
    }
  }

  public override void HandleOnCollisionEnter(Collision collision)
  {
    // An event with no subscribers is null, so it is checked before being raised.
    if (OnPhysicCollisionEnter != null)
    {
      OnPhysicCollisionEnter(collision);
    }
  }


  public override void HandleOnCollisionStay(Collision collision)
  {
    if (OnPhysicCollisionStay != null)
    {
      OnPhysicCollisionStay(collision);
    }
  }


  public override void HandleOnCollisionExit(Collision collision)
  {
    if (OnPhysicCollisionExit != null)
    {
      OnPhysicCollisionExit(collision);
    }
  }


  public virtual void Reset()
  {
    _catchedBy = null;
    _killed = false;

    _finalDetectionMultiplier = 1.0f;

    _multipliers.Clear();

    // Reactivation undoes the SetActive(false) that Kill performs.
    gameObject.SetActive(true);
  }


  public virtual void Kill()
  {
    _killed = true;

    gameObject.SetActive(false);
  }


  public void AddMultiplier(GameObject owner, float multiplier)
  {
    _multipliers[owner] = multiplier;
    UpdateFinalMultiplier();
  }


  public void RemoveMultiplier(GameObject owner)
  {
    _multipliers.Remove(owner);
    UpdateFinalMultiplier();
  }


  /// <summary>
  /// The product is rebuilt from scratch on every change. For example, owners at 0.5 and 2.0 give
  /// 1.0, and an empty set gives 1.0.
  /// </summary>
  private void UpdateFinalMultiplier()
  {
    _finalDetectionMultiplier = 1.0f;

    foreach (var keyValuePair in _multipliers)
    {
      _finalDetectionMultiplier *= keyValuePair.Value;
    }
  }


  /// <summary>
  /// Compares this object's GameObject with the other's CachedGameObject; other is expected to be
  /// non-null.
  /// </summary>
  public bool Equals(ATPCharacter other)
  {
    return gameObject == other.CachedGameObject;
  }
}
