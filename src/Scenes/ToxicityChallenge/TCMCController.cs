using UnityEngine;

namespace Scenes.ToxicityChallenge
{
	/// <summary>
	/// The runner's controller: turns keys, swipes and taps into lane targets and events.
	/// </summary>
	public static class TCMCController
	{
		public static Object Build()
		{
			GameObject go = new GameObject("TCMCController");
			go.AddComponent<ToxicityChallengeMCController>();
			return go;
		}
	}
}
