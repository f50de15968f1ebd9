/*
 * Accumulates elapsed time fed by the caller each tick and reports when it reaches a maximum,
 * optionally wrapping around with the overshoot kept; pausing freezes accumulation, and the ratio
 * exposes progress clamped to 0–1.
 */
using UnityEngine;

[System.Serializable]
public class GameTimer
{
  [SerializeField] private float _maxTime;
  [SerializeField] private bool _autoRestart;
  private float _time;

  [HideInInspector]
  public bool IsPaused;

  public GameTimer(float maxTime, bool autoRestart = true)
  {
    _maxTime = maxTime;
    _autoRestart = autoRestart;
  }

  public GameTimer(float duration, bool initialTimeAtMax, bool autoRestart = false) : this(duration, autoRestart)
  {
    if (initialTimeAtMax)
      _time = duration;
  }

  /// <summary>
  /// A value of -1 keeps the current maximum.
  /// </summary>
  public void Restart(float newMaxTime = -1f)
  {
    IsPaused = false;
    _time = 0;

    if (newMaxTime != -1f)
    {
      _maxTime = newMaxTime;
    }
  }

  public float GetCurrentRatio()
  {
    // A zero maximum counts as complete instead of dividing by zero.
    if (_maxTime == 0)
      return 1f;

    return Mathf.Clamp(_time / _maxTime, 0f, 1f);
  }

  public float GetCurrentTime()
  {
    return _time;
  }

  public bool UpdateTimer(float elapsedTime)
  {
    // If we're paused, then return true if the timer was done, don't update it
    if (IsPaused)
      return _time >= _maxTime;

    _time += elapsedTime;

    if (_time < _maxTime)
      return false;

    // If this is an "AutoRestart" timer, keep the remainder of the timer
    if (_autoRestart)
    {
      // With max 2 and time 2.5, the timer restarts at 0.5.
      var leftoverTime = _time;
      Restart();
      _time = leftoverTime - _maxTime;
    }

    return true;
  }

  public void TogglePause()
  {
    IsPaused = !IsPaused;
  }

  public void Finish()
  {
    _time = _maxTime;
  }
}
