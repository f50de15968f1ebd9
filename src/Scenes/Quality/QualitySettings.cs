using UnityEngine;

namespace Scenes.Quality
{
	/// <summary>
	/// The quality manager that every GameManager spawns: no device is listed for high quality.
	/// </summary>
	public static class QualitySettings
	{
		public static Object Build()
		{
			GameObject go = new GameObject("QualitySettings");
			go.AddComponent<QualityManager>().HighQualityAndroidDevices = new string[0];
			return go;
		}
	}
}
