using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The loading screen into Toxicity Challenge (art left blank, no tweens).
	/// </summary>
	public static class LoadingScreen_ToxicityChallenge
	{
		public static Object Build()
		{
			GameObject go = new GameObject("LoadingScreen_ToxicityChallenge");
			NGUILoadingScreen screen = go.AddComponent<NGUILoadingScreen>();
			screen.mto_TweensOnLoadComplete = new UITweener[0];
			screen.mto_TweensOnTransitionOut = new UITweener[0];
			return go;
		}
	}
}
