using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The loading screen into Avoid The Parent (art left blank, no tweens).
	/// </summary>
	public static class LoadingScreen_AvoidTheParent
	{
		public static Object Build()
		{
			GameObject go = new GameObject("LoadingScreen_AvoidTheParent");
			NGUILoadingScreen screen = go.AddComponent<NGUILoadingScreen>();
			screen.mto_TweensOnLoadComplete = new UITweener[0];
			screen.mto_TweensOnTransitionOut = new UITweener[0];
			return go;
		}
	}
}
