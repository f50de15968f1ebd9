using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The stand-in lose screen of Avoid The Parent: its one button returns to the main menu.
	/// </summary>
	public static class TempYouLose
	{
		public static void Build()
		{
			new GameObject("TempYouLose").AddComponent<TempEndScreen>();
		}
	}
}
