using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The intro movie, one of the list in turn, then the main menu.
	/// </summary>
	public static class Movie
	{
		public static void Build()
		{
			MovieMenu movie = new GameObject("MovieMenu").AddComponent<MovieMenu>();
			Inspector.Set(movie, "_nextScene", "MainMenu");
			Inspector.Set(movie, "_loadingScreenPrefab", "LoadingScreen_Black");
			Inspector.Set(movie, "_movieNames", new[] { "Video_Intro_1", "Video_Intro_2" });
		}
	}
}
