/*
 * Holds several independent timing helpers. Chrono and Timer only move when the caller feeds them
 * frame deltas through Update. RealTimeTimer, SystemChrono and SystemTimer instead read
 * Time.realtimeSinceStartup, so they need no Update calls. The count-up classes and Timer share
 * the same period arithmetic, and the countdown classes offer matching time-left and percent
 * queries.
 */
using UnityEngine;

public class Chrono
{
	public Chrono()
	{
		this.mb_IsStarted = false;
	}

	/// <summary>
	/// Time accumulates only between Start and Stop. Reset clears the total but keeps the running
	/// state.
	/// </summary>
	public void Update(float af_ElapsedTime)
	{
		if (this.mb_IsStarted)
		{
			this.mf_Time += af_ElapsedTime;
		}
	}

	public void Start()
	{
		this.mb_IsStarted = true;
	}

	public void Reset()
	{
		this.mf_Time = 0f;
	}

	public void Stop()
	{
		this.mb_IsStarted = false;
	}

	public float GetTime()
	{
		return this.mf_Time;
	}

	public float GetTimeInPeriod(float af_Period)
	{
		// The (int) cast drops whole periods: a time of 7.5 with period 2 gives 3 whole periods
		// and 1.5 left over.
		return this.mf_Time - (int)(this.mf_Time / af_Period) * af_Period;
	}

	public float GetTimePercentInPeriod(float af_Period)
	{
		// Same remainder divided by the period, so 7.5 with period 2 gives 0.75.
		return (this.mf_Time - (int)(this.mf_Time / af_Period) * af_Period) / af_Period;
	}

	private float mf_Time;

	private bool mb_IsStarted;
}

public class RealTimeTimer
{
	public RealTimeTimer(float maxTime, bool autoRestart = false)
	{
		this._maxTime = maxTime;
		this._autoRestart = autoRestart;
	}

	/// <summary>
	/// -1 means keep the current duration. _endTime stays 0 until this is first called, so
	/// IsFinished returns true before that.
	/// </summary>
	public void Restart(float newMaxTime = -1f)
	{
		if (newMaxTime != -1f)
		{
			this._maxTime = newMaxTime;
		}
		this._endTime = Time.realtimeSinceStartup + this._maxTime;
	}

	public bool IsFinished()
	{
		bool isFinished = this._endTime <= Time.realtimeSinceStartup;
		// When auto-restart is on, the new period counts from the moment of this check, not from
		// the previous end time.
		if (isFinished && this._autoRestart)
		{
			this.Restart(-1f);
		}
		return isFinished;
	}

	public float GetTimeLeft()
	{
		return Mathf.Max(0f, this._endTime - Time.realtimeSinceStartup);
	}

	public float GetElapsedTime()
	{
		return this._maxTime - this.GetTimeLeft();
	}

	public float GetPercentTimeLeft()
	{
		return this.GetTimeLeft() / this._maxTime;
	}

	public float GetPercentTimeElapsed()
	{
		return this.GetElapsedTime() / this._maxTime;
	}

	[SerializeField]
	private bool _autoRestart;

	private float _endTime;

	[SerializeField]
	private float _maxTime = 1f;
}

public class SystemChrono
{
	public SystemChrono()
	{
	}

	public void Start()
	{
		// Start and Reset both re-stamp the reference time. GetTime is the real time elapsed since
		// the last of those calls.
		this.mf_Time = Time.realtimeSinceStartup;
	}

	public void Reset()
	{
		this.mf_Time = Time.realtimeSinceStartup;
	}

	public float GetTime()
	{
		return Time.realtimeSinceStartup - this.mf_Time;
	}

	public float GetTimeInPeriod(float af_Period)
	{
		return this.GetTime() - (int)(this.GetTime() / af_Period) * af_Period;
	}

	public float GetTimePercentInPeriod(float af_Period)
	{
		return (this.GetTime() - (int)(this.GetTime() / af_Period) * af_Period) / af_Period;
	}

	private float mf_Time;
}

public class SystemTimer
{
	public SystemTimer()
	{
	}

	public SystemTimer(float af_Time)
	{
		this.Start(af_Time);
	}

	public bool IsDone()
	{
		// Done once the real time since the last Start or Reset reaches the stored duration.
		return this.mf_Time <= Time.realtimeSinceStartup - this.mf_StartTime;
	}

	public void Start(float af_Time)
	{
		DebugTools.Assert(af_Time >= 0f, "Invalid time : " + af_Time + ", SystemTimer time must be >= 0!");
		this.mf_StartTime = Time.realtimeSinceStartup;
		this.mf_Time = af_Time;
		// Reset stamps the start time again after mf_Time is set, so timing begins at the end of
		// Start.
		this.Reset();
	}

	public void Reset()
	{
		this.mf_StartTime = Time.realtimeSinceStartup;
	}

	public float GetTimeLeft()
	{
		return Mathf.Max(0f, this.mf_Time - (Time.realtimeSinceStartup - this.mf_StartTime));
	}

	public float GetElapsedTime()
	{
		return this.mf_Time - this.GetTimeLeft();
	}

	public float GetPercentTimeLeft()
	{
		return this.GetTimeLeft() / this.mf_Time;
	}

	public float GetPercentTimeElapsed()
	{
		return this.GetElapsedTime() / this.mf_Time;
	}

	private float mf_Time;

	private float mf_StartTime;
}

public class Timer
{
	public Timer(float af_Time)
	{
		this.mf_Time = af_Time;
		this.Reset();
	}

	public Timer()
	{
	}

	/// <summary>
	/// Counts down toward 0 and never goes below it. The value from before this step is kept so
	/// that JustPassed can tell which thresholds were crossed. While paused, neither value changes.
	/// </summary>
	public void Update(float af_ElapsedTime)
	{
		if (!this.IsPaused())
		{
			this.mf_PreviousTimer = this.mf_Timer;
			this.mf_Timer = Mathf.Max(this.mf_Timer - af_ElapsedTime, 0f);
		}
	}

	public bool IsDone()
	{
		return this.mf_Timer == 0f;
	}

	public void Start(float af_Time)
	{
		this.mf_Time = af_Time;
		this.Reset();
	}

	public void Reset()
	{
		this.mf_Timer = this.mf_Time;
		this.mf_PreviousTimer = this.mf_Time;
	}

	public float GetTimeLeft()
	{
		return this.mf_Timer;
	}

	public float GetPercentTimeLeft()
	{
		return this.mf_Timer / this.mf_Time;
	}

	public float GetTimeElapsed()
	{
		return this.mf_Time - this.mf_Timer;
	}

	public float GetPercentTimeElapsed()
	{
		return 1f - this.mf_Timer / this.mf_Time;
	}

	public bool JustPassed(float af_time)
	{
		// True only when the countdown went past af_time during the last Update. For example,
		// going from 5 to 4.5 makes JustPassed(4.7) true.
		return af_time >= this.mf_Timer && af_time < this.mf_PreviousTimer;
	}

	public bool JustPassedTimeElapsed(float af_time)
	{
		// The same check measured as elapsed time. With a duration of 5 and a step from 5 to 4.5,
		// elapsed moved from 0 to 0.5, so 0.3 passes.
		return af_time <= this.mf_Time - this.mf_Timer && af_time > this.mf_Time - this.mf_PreviousTimer;
	}

	public void Stop()
	{
		// Only the remaining time is zeroed, so IsDone becomes true and the duration set by Start
		// is kept.
		this.mf_Timer = 0f;
	}

	public string GetSecondsLeftString()
	{
		// Truncates toward zero, so 4.9 seconds left shows as "4".
		return ((float)((int)this.GetTimeLeft())).ToString();
	}

	public string GetTimeLeftString()
	{
		return Tools.GetTimeString_MMSS(this.GetTimeLeft());
	}

	public void SetPause(bool ab_Pause)
	{
		this.mb_Paused = ab_Pause;
	}

	public void TogglePause()
	{
		this.mb_Paused = !this.mb_Paused;
	}

	public bool IsPaused()
	{
		return this.mb_Paused;
	}

	public float GetTimePercentInPeriod(float af_Period)
	{
		return (this.GetTimeElapsed() - (int)(this.GetTimeElapsed() / af_Period) * af_Period) / af_Period;
	}

	public void AddTime(float af_Time)
	{
		// The remaining time is capped at the full duration set by Start or the constructor.
		this.mf_Timer = Mathf.Min(this.mf_Time, this.mf_Timer + af_Time);
	}

	private float mf_Time;

	private float mf_Timer;

	private float mf_PreviousTimer;

	private bool mb_Paused;
}
