/*
 * Holds the values the in-game HUD reads, as properties whose setters store the value and call the
 * inherited UpdateHUD, so a change reaches the display at once. Most setters skip the update when
 * the value is unchanged. RideIndicatorFactor, CurrentPowerup, PercentPowerupLeft, ClockStarted
 * and IsPauseEnabled call UpdateHUD on every assignment, even of the same value.
 */
using UnityEngine;

public class CA_HUDData : DataHUDManager<CA_HUDData>
{
	/// <summary>
	/// Ratio of ride time left; the HUD maps it onto its ride timer slider with a 0.15 lower end.
	/// </summary>
	float _rideTimerRatio = 0.0f;
	public float RideTimerRatio
	{
		get
		{
			return _rideTimerRatio;
		}
		set
		{
			if (_rideTimerRatio != value)
			{
				_rideTimerRatio = value;
				UpdateHUD();
			}
		}
	}
	
	/// <summary>
	/// Starts at 1 and visible, so the game timer shows as full before any value is set.
	/// </summary>
	float _gameTimerRatio = 1.0f;
	public float GameTimerRatio
	{
		get
		{
			return _gameTimerRatio;
		}
		set
		{
			if (_gameTimerRatio != value)
			{
				_gameTimerRatio = value;
				UpdateHUD();
			}
		}
	}
	
	bool _isGameTimerVisible = true;
	public bool IsGameTimerVisible
	{
		get
		{
			return _isGameTimerVisible;
		}
		set
		{
			if (_isGameTimerVisible != value)
			{
				_isGameTimerVisible = value;
				UpdateHUD();
			}
		}
	}

	
	bool _isRidingTime = false;
	public bool IsRidingTime
	{
		get
		{
			return _isRidingTime;
		}
		set
		{
			if (_isRidingTime != value)
			{
				_isRidingTime = value;
				UpdateHUD();
			}
		}
	}
	
	bool _isRideTimerActive = false;
	public bool IsRideTimerActive
	{
		get
		{
			return _isRideTimerActive;
		}
		set
		{
			if (_isRideTimerActive != value)
			{
				_isRideTimerActive = value;
				UpdateHUD();
			}
		}
	}
	
	bool _isTapActivated = false;
	public bool IsTapActivated
	{
		get
		{
			return _isTapActivated;
		}
		set
		{
			if (_isTapActivated != value)
			{
				_isTapActivated = value;
				UpdateHUD();
			}
		}
	}
	
	bool _isLeanLeftActivated = false;
	public bool IsLeanLeftActivated
	{
		get
		{
			return _isLeanLeftActivated;
		}
		set
		{
			if (_isLeanLeftActivated != value)
			{
				_isLeanLeftActivated = value;
				UpdateHUD();
			}
		}
	}
	
	bool _isLeanRightActivated = false;
	public bool IsLeanRightActivated
	{
		get
		{
			return _isLeanRightActivated;
		}
		set
		{
			if (_isLeanRightActivated != value)
			{
				_isLeanRightActivated = value;
				UpdateHUD();
			}
		}
	}

	bool _isPounceActivated = false;
	public bool IsPounceActivated
	{
		get
		{
			return _isPounceActivated;
		}
		set
		{
			if (_isPounceActivated != value)
			{
				_isPounceActivated = value;
				UpdateHUD();
			}
		}
	}
	
	bool _isPowerupPaused = false;
	public bool IsPowerupPaused
	{
		get
		{
			return _isPowerupPaused;
		}
		set
		{
			if (_isPowerupPaused != value)
			{
				_isPowerupPaused = value;
				UpdateHUD();
			}
		}
	}
	
	float _rideIndicatorFactor = 0.0f;
	public float RideIndicatorFactor
	{
		get
		{
			return _rideIndicatorFactor;
		}
		set
		{
			_rideIndicatorFactor = value;
			UpdateHUD();
		}
	}

	/// <summary>
	/// The HUD uses this enum value as an index into its array of powerup indicators.
	/// </summary>
	CollectableType _currentPowerup = CollectableType.None;
	public CollectableType CurrentPowerup
	{
		get
		{
			return _currentPowerup;
		}
		set
		{
			_currentPowerup = value;
			UpdateHUD();
		}
	}
	
	/// <summary>
	/// The HUD compares this with 0.75 to decide when its powerup indicator starts blinking.
	/// </summary>
	float _percentPowerupLeft = 0.0f;
	public float PercentPowerupLeft
	{
		get
		{
			return _percentPowerupLeft;
		}
		set
		{
			_percentPowerupLeft = value;
			UpdateHUD();
		}
	}
	
	bool _clockStarted = false;
	public bool ClockStarted
	{
		get
		{
			return _clockStarted;
		}
		set
		{
			_clockStarted = value;
			UpdateHUD();
		}
	}

	bool _isGoodJobActivated = false;
	public bool IsGoodJobActivated
	{
		get
		{
			return _isGoodJobActivated;
		}
		set
		{
			if (_isGoodJobActivated != value)
			{
				_isGoodJobActivated = value;
				UpdateHUD();
			}
		}
	}

	/// <summary>
	/// Starts enabled. The HUD reads it both to show the pause button and to refuse Pause while it
	/// is false.
	/// </summary>
	bool _isPauseEnabled = true;
	public bool IsPauseEnabled
	{
		get
		{
			return _isPauseEnabled;
		}
		set
		{
			_isPauseEnabled = value;
			UpdateHUD();
		}
	}	
}
