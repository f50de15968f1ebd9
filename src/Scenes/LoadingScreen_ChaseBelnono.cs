using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The overlay shown while the chase loads (blank art): it outlives the scene change and waits
	/// for the track generator through LoadingScreen.CallBackLoadingScreen.
	/// </summary>
	public static class LoadingScreen_ChaseBelnono
	{
		public static Object Build()
		{
			GameObject root = new GameObject("LoadingScreen_ChaseBelnono");
			root.AddComponent<LoadingScreen>();
			return root;
		}
	}
}
