/*
 * Editor-only display of the current state of a StateMachine on the same GameObject: a fixed
 * on-screen label in each GUI pass and a log line each frame.
 */
using UnityEngine;

class StateMachineDebug : MonoBehaviour
{
	private StateMachine _stateMachine;

	public void Start()
	{
		_stateMachine = GetComponent<StateMachine>();
		DebugTools.Assert(_stateMachine != null, string.Format("{0} StateMachineDebug has no state machine\n", gameObject.name));
		// Destroy self if not running in editor
		if (!Application.isEditor)
		{
			// Outside the editor the component removes itself, so OnGUI and Update stop running.
			Destroy(this);
		}
		return;
	}

	public void OnGUI()
	{
		GUI.skin.font = null;
		if (_stateMachine.GetCurrentState() != null)
		{
			GUI.Label(new Rect(10, 70, 400, 60), _stateMachine.GetCurrentState().GetStateName());
		}
		else
		{
			GUI.Label(new Rect(10, 70, 400, 60), "NULL State!");
		}
		return;
	}

	void Update()
	{
		if (_stateMachine.GetCurrentState() != null)
		{
			Debug.Log(string.Format("{0} - {1}\n", gameObject.name, _stateMachine.GetCurrentState().GetStateName()));
		}
		return;
	}
}
