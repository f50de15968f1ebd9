using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The menus' loading screen: it covers the scene change, then goes.
	/// </summary>
	public static class LoadingScreen_Black
	{
		public static Object Build()
		{
			GameObject go = new GameObject("LoadingScreen_Black");
			NGUILoadingScreen screen = go.AddComponent<NGUILoadingScreen>();
			screen.mto_TweensOnLoadComplete = new UITweener[0];
			screen.mto_TweensOnTransitionOut = new UITweener[0];
			return go;
		}
	}
}
