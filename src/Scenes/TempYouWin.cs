using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// The stand-in win screen of Avoid The Parent: its one button returns to the main menu.
	/// </summary>
	public static class TempYouWin
	{
		public static void Build()
		{
			new GameObject("TempYouWin").AddComponent<TempEndScreen>();
		}
	}
}
