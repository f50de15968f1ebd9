using UnityEngine;

namespace Scenes.ToxicityChallenge
{
	/// <summary>
	/// The runner's control: its state machine with the six states on the same object, starting in Run.
	/// </summary>
	public static class TCMCControl
	{
		public static Object Build()
		{
			GameObject go = new GameObject("TCMCControl");
			ToxicityChallengeMCControl control = go.AddComponent<ToxicityChallengeMCControl>();
			go.AddComponent<ToxicityChallengeMCState_Death>();
			go.AddComponent<ToxicityChallengeMCState_Hurt>();
			go.AddComponent<ToxicityChallengeMCState_Idle>();
			go.AddComponent<ToxicityChallengeMCState_Jump>();
			go.AddComponent<ToxicityChallengeMCState_Slide>();
			control.mo_StartState = go.AddComponent<ToxicityChallengeMCState_Run>();
			return go;
		}
	}
}
