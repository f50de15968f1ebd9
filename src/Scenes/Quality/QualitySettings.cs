using UnityEngine;

namespace Scenes.Quality
{
	/// <summary>
	/// The quality manager that the main menu and every GameManager spawn, with the phones (as
	/// SystemInfo.deviceModel names them) that get the highest quality level.
	/// </summary>
	public static class QualitySettings
	{
		public static Object Build()
		{
			GameObject go = new GameObject("QualitySettings");
			go.AddComponent<QualityManager>().HighQualityAndroidDevices = new string[] { "LGE Nexus 5", "asus Nexus 7", "samsung GT-I9505" };
			return go;
		}
	}
}
