using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The tutorial movie of the current minigame, then its tutorial run (or back to the stage
	/// selection when it was asked for from there).
	/// </summary>
	public static class PreTutorialMovie
	{
		public static void Build()
		{
			new GameObject("PreTutorialMovieMenu").AddComponent<PreTutorialMovieMenu>();
		}
	}
}
