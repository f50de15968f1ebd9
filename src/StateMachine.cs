/*
 * Runs a state machine whose states are State components on the same GameObject. Requests only
 * queue a pending next state, and Update applies it: Out on the old state, then ResetState and In
 * on the new one, then Execute, looping while In or Execute queue another change. FixedUpdate and
 * LateUpdate forward to the current state only when no change is pending. Subclasses supply
 * CheckAndExecuteTransition, which ExecuteTransitions calls once per set bit of a mask.
 */
using UnityEngine;

public abstract class StateMachine : MonoBehaviour
{
	public bool mb_AutoStartStateMachine = true;

	public State mo_StartState;

	public bool mb_EnableStateChange = true;

	/// <summary>
	/// ANDed into every transition mask; all bits are set by default, so every transition ID is
	/// allowed until a subclass clears some.
	/// </summary>
	protected uint mu32_AvailableAction = 0xFFFFFFFF;

	private State mo_CurrentState;

	private State mo_NextState;

	private State mo_LastState;

	public bool mb_Debug;

	public bool mb_DebugStateChanges;

	private bool mb_EnableUpdate;

	private bool mb_IsStarted;

	private bool mb_IsStarting;

	private bool mb_PauseUpdate;

	protected virtual void Awake()
	{
		mb_IsStarted = false;
		if (mo_StartState == null)
		{
			DebugTools.Warning($"StateMachine {base.gameObject.name} Has no start state!");
		}
	}

	protected virtual void Start()
	{
		if (mb_AutoStartStateMachine)
		{
			StartStateMachine();
		}
	}

	protected virtual void OnDestroy()
	{
	}

	public bool IsStarted()
	{
		// Returns the update flag rather than mb_IsStarted, so EnableUpdate(false) makes this
		// report false.
		return mb_EnableUpdate;
	}

	public virtual void StartStateMachine()
	{
		DebugTools.Assert(!mb_IsStarted, "State machine is already started!");
		mb_EnableUpdate = true;
		mo_CurrentState = null;
		mo_LastState = null;
		mo_NextState = mo_StartState;
		mb_IsStarted = false;
		mb_IsStarting = true;
	}

	public virtual void StopStateMachine()
	{
		mb_EnableUpdate = false;
		mb_IsStarted = false;
		mb_IsStarting = false;
		if (mo_CurrentState != null)
		{
			// The fields are cleared before Out runs, so code called from Out sees a machine with
			// no current state.
			State state = mo_CurrentState;
			mo_CurrentState = null;
			mo_NextState = null;
			mo_LastState = null;
			state.Out();
		}
	}

	public void RestartStateMachine()
	{
		StopStateMachine();
		StartStateMachine();
	}

	public void SetStartState(System.Type type)
	{
		mo_StartState = (State)GetComponent(type);
	}

	protected virtual void Update()
	{
		if (GameFlowManager.IsPaused() || mb_PauseUpdate || !mb_EnableUpdate)
		{
			return;
		}
		// The first Update after starting only queues the start state and returns, so the start
		// state's In runs on the following frame.
		if (mb_IsStarting)
		{
			ChangeState(mo_StartState);
			mb_IsStarting = false;
			mb_IsStarted = true;
			return;
		}
		do
		{
			if (mo_NextState != null)
			{
				if (mo_CurrentState != null)
				{
					mo_CurrentState.Out();
				}
				if (mb_DebugStateChanges)
				{
					Debug.Log($"{mo_CurrentState} -> {mo_NextState} \n");
				}
				mo_LastState = mo_CurrentState;
				mo_CurrentState = mo_NextState;
				mo_NextState = null;
				mo_CurrentState.ResetState();
				// In returns whether Execute should also run this frame; if In queued another
				// state, the loop moves to it without executing this one.
				bool executeOnEntry = mo_CurrentState.In();
				if (mo_NextState == null)
				{
					if (!executeOnEntry)
					{
						break;
					}
					mo_CurrentState.Execute();
				}
			}
			else if (mo_CurrentState != null)
			{
				mo_CurrentState.Execute();
			}
		}
		while (mo_NextState != null);
	}

	protected virtual void FixedUpdate()
	{
		if (!mb_PauseUpdate && mb_EnableUpdate && mo_CurrentState != null && mo_NextState == null)
		{
			mo_CurrentState.FixedExecute();
		}
	}

	protected virtual void LateUpdate()
	{
		if (!mb_PauseUpdate && mb_EnableUpdate && mo_CurrentState != null && mo_NextState == null)
		{
			mo_CurrentState.LateExecute();
		}
	}

	public void EnableUpdate(bool enable)
	{
		mb_EnableUpdate = enable;
	}

	public void PauseUpdate(bool pause)
	{
		mb_PauseUpdate = pause;
	}

	public bool ExecuteTransitions(uint au32_transitionsToCheck)
	{
		au32_transitionsToCheck &= mu32_AvailableAction;
		// Bits are tried from lowest to highest and the first successful transition ends the scan,
		// so a mask of 0b0110 tries ID 2 before ID 4.
		for (int i = 0; i < 32; i++)
		{
			if (System.Convert.ToBoolean(au32_transitionsToCheck & (1 << i)) && CheckAndExecuteTransition(1 << i))
			{
				return true;
			}
		}
		return false;
	}

	public bool ChangeState(System.Type type)
	{
		if (mb_EnableStateChange)
		{
			// The type must be a component on this GameObject; otherwise this returns false and
			// the pending state is unchanged.
			State state = (State)GetComponent(type);
			if (state != null)
			{
				mo_NextState = state;
				return true;
			}
		}
		return false;
	}

	public bool ChangeState(State state)
	{
		if (mb_EnableStateChange && state != null)
		{
			mo_NextState = state;
			return true;
		}
		return false;
	}

	public State GetCurrentState()
	{
		return mo_CurrentState;
	}

	public State GetNextState()
	{
		return mo_NextState;
	}

	public State GetLastState()
	{
		return mo_LastState;
	}

	public abstract bool CheckAndExecuteTransition(int au16_TransitionID);

	public virtual void Reset()
	{
		if (mo_CurrentState != null)
		{
			mo_CurrentState.Out();
			mo_CurrentState = null;
		}
		// Only queues the start state for the next Update, and does nothing while
		// mb_EnableStateChange is false.
		ChangeState(mo_StartState);
	}

	public void SMDebug(string asz_debugString)
	{
		if (mb_Debug)
		{
			Debug.Log($"{asz_debugString}\n");
		}
	}
}
