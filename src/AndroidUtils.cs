using UnityEngine;

/// <summary>
/// Access to the Android side that the Java plugins need.
/// </summary>
public static class AndroidUtils
{
	/// <summary>
	/// The activity the game runs in, which the broadcast receivers register with.
	/// </summary>
	public static AndroidJavaObject GetAndroidActivity()
	{
		return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
	}
}
