using UnityEngine;

/// <summary>
/// Base of every state a StateMachine runs. A state is a component on the machine's GameObject: the
/// machine calls ResetState and In on entry, Execute every Update (skipped on the entry frame when
/// In returns false), FixedExecute and LateExecute while no switch is queued, and Out on leaving.
/// </summary>
public abstract class State : MonoBehaviour
{
	private StateMachine mo_StateMachine;

	public abstract bool In();

	public abstract void Out();

	/// <summary>
	/// The machine ignores the result; states return false once they have queued a switch.
	/// </summary>
	public virtual bool Execute()
	{
		return true;
	}

	public virtual void FixedExecute()
	{
	}

	public virtual void LateExecute()
	{
	}

	/// <summary>
	/// Runs just before In on every entry. States keep their per-entry data in In, so the base has
	/// nothing to clear.
	/// </summary>
	public virtual void ResetState()
	{
	}

	public StateMachine GetSM()
	{
		// Looked up on first use, since states override Awake and Start without calling a base.
		if (mo_StateMachine == null)
		{
			mo_StateMachine = GetComponent<StateMachine>();
		}
		return mo_StateMachine;
	}

	public string GetStateName()
	{
		return GetType().Name;
	}
}
