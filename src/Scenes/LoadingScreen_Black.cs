using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The menus' loading screen: it covers the scene change, then goes. Its background is the CDN
	/// texture named after the bundle that the menus fetch for it.
	/// </summary>
	public static class LoadingScreen_Black
	{
		public static Object Build()
		{
			GameObject go = new GameObject("LoadingScreen_Black");
			NGUILoadingScreen screen = go.AddComponent<NGUILoadingScreen>();
			screen.mto_TweensOnLoadComplete = new UITweener[0];
			screen.mto_TweensOnTransitionOut = new UITweener[0];
			GameObject background = Inspector.Child(go, "Image_Background_Loading");
			background.AddComponent<UITexture>();
			background.AddComponent<CDNUITexture>();
			return go;
		}
	}
}
