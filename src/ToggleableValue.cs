using UnityEngine;
using System;

public class ToggleableValue : MonoBehaviour
{
	/*
		ToggleableValue simply cycles between a list of possible states. You tell
		the ToggleableValue what the list of values are (via mtsz_ToggleStates),
		and optionally, register a callback which carries out the change.
		
		ApplyValue() calls the registered callback with the index of the
		current value. It is up to the registered callback to decide what to
		do with this.
		
		Unless a callback is registered and causes a specific change, the 
		ToggleableValue will not have any in-game effects.
		
		The Boolean return value of the callback, 'ReturnSuccess' should be true
		if the ToggleableValue was successfully applied to its intended destination,
		and false otherwise. e.g If the callback needs to load in some graphics to
		implement the value, it may return false, and the value will be kept.

		The ToggleableValue class provides: ApplyValue, GetCurrentToggleStateName
		HasToggleStateChanged, RegisterCallback, ToggleValue, and GetToggleState. 
		Most of these are self-explanatory. ToggleValue simply increments the 
		ToggleableValue to the next possible value, rolling back to the first
		after the last, sending the new state to the registered callback.
	 */
	public delegate bool ToggleValueCallback(int ai_NewValue);

	
	/*
		A public variable to set all the possible values.
		Index 0 should be the lowest value, with the value increasing with the
		index.
		e.g.
		0: Off
		1: Low
		2: Medium
		3: High
	*/
	public string[] mtsz_ToggleStates;
	
	// The number of toggle states.
	private int mi_NumToggleStates;
	/// <summary>
	/// Public so it can be preset; GetCurrentToggleStateName indexes with it unchecked, so it must
	/// stay below the state count.
	/// </summary>
	public int mi_CurrentToggleState;
	/* Has ToggleValue cycled the mi_CurrentToggleState to a new value?
		i.e. it may not have happened because the callback refused the new value.
	*/
	private bool mb_ToggleStateChanged;
	
	/*
		An optional callback for the ToggleableValue to call when the player tries
		to apply a new setting. It should carry out whatever functions are re-
		quired to implement the new setting.
	*/
	public ToggleValueCallback mo_Callback;
	
	protected virtual void Awake()
    {
		DebugTools.Assert(mtsz_ToggleStates.Length > 0, string.Format("ToggleableValue {0} mtsz_ToggleStates has 0 Length\n", gameObject.name));
		// Cached once, so resizing mtsz_ToggleStates later changes the names but not the cycle
		// length; an empty array makes ToggleValue divide by zero.
		mi_NumToggleStates = mtsz_ToggleStates.Length;
    }
	
	// Use this for initialization
	protected virtual void Start ()
	{
	}
	
	protected virtual void OnDestroy()
	{
	}

	public string GetCurrentToggleStateName()
	{
		return mtsz_ToggleStates[mi_CurrentToggleState];
	}
	
	// Public interface
	public int GetToggleState()
	{
		return mi_CurrentToggleState;
	}
	
	public bool HasToggleStateChanged()
	{
		return mb_ToggleStateChanged;
	}
	
	// Saves the pointer to the callback function.
	public void RegisterCallback(ToggleValueCallback ao_Callback)
	{
		// Replaces any earlier callback; passing null makes every change count as accepted.
		mo_Callback = ao_Callback;
	}
	
	// Applies the current value by calling the callback, if it exists.
	public bool ApplyValue()
	{
		if (mo_Callback == null)
		{
			// Assume the callback would have returned true.
			return true;
		}
		// Re-sends the current index without moving it or touching mb_ToggleStateChanged.
		return mo_Callback(mi_CurrentToggleState);
	}
	
	/*
		Toggles the value, and (optionally) applies this change by calling the
		callback, if it exists.
	*/
	public bool ToggleValue()
	{
		// With four states, state 3 wraps to 0.
		int new_state = (mi_CurrentToggleState + 1) % mi_NumToggleStates;
		
		if (mo_Callback != null)
		{
			// The callback sees the candidate before it is stored; refusing it leaves
			// mi_CurrentToggleState unchanged.
			mb_ToggleStateChanged = mo_Callback(new_state);
		}
		else
		{
			// Assume the callback would have returned true.
			mb_ToggleStateChanged = true;
		}
		
		if (mb_ToggleStateChanged)
		{
			mi_CurrentToggleState = new_state;
		}

		// The flag is overwritten on every call, so it reflects only the most recent ToggleValue.
		return mb_ToggleStateChanged;
	}

	protected virtual void Update ()
	{
		if (GameFlowManager.IsPaused())
		{
			return;
		}
	}

	protected virtual void FixedUpdate()
	{
		if (GameFlowManager.IsPaused())
		{
			return;
		}
	}
}
