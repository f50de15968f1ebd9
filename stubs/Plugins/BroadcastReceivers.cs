// Stand-in for the studio's Android broadcast receivers (outside code): headphones, low battery and shutdown menu, and
// Android's status bar. Each receiver keeps the object and methods it was registered with; the device's events (the
// player's `device` commands) reach that object by name on the next frame, as the Java receivers send them.
using System.Collections.Generic;
using UnityEngine;

public abstract class AndroidBroadcastReceiver
{
	static List<AndroidBroadcastReceiver> registered = new List<AndroidBroadcastReceiver>();
	string objectName;
	string[] methods;

	protected void Register(string objectName, params string[] methods)
	{
		this.objectName = objectName;
		this.methods = methods;
		registered.Add(this);
	}

	public void UnregisterReceiver(object activity) => registered.Remove(this);

	// The stand-in's own: the device raises the event of the receivers of type T; which = the registered method to call.
	public static void Broadcast<T>(int which = 0) where T : AndroidBroadcastReceiver
	{
		foreach (AndroidBroadcastReceiver r in registered.ToArray())
			if (r is T)
				StandIn.UnitySendMessage(r.objectName, r.methods[which], "");
	}

	// The stand-in's own: Android shows or hides the status bar; the game's settings object hears it.
	public static void StatusBar(bool visible) =>
		StandIn.UnitySendMessage("AndroidSettingsManagerSingleton", "StatusBarVisibilityChanged", visible ? "true" : "false");
}

namespace com.sellaria.headphonedetection
{
	[JavaClass("com.sellaria.headphonedetection.HeadphoneBroadcastReceiver")]
	public sealed class HeadphoneBroadcastReceiver : AndroidBroadcastReceiver
	{
		public void RegisterReceiver(object activity, string objectName, string pluggedInMethod, string unpluggedMethod) =>
			Register(objectName, pluggedInMethod, unpluggedMethod);
	}
}

namespace com.sellaria.lowbatterydetection
{
	[JavaClass("com.sellaria.lowbatterydetection.LowBatteryBroadcastReceiver")]
	public sealed class LowBatteryBroadcastReceiver : AndroidBroadcastReceiver
	{
		public void RegisterReceiver(object activity, string objectName, string method) => Register(objectName, method);
	}
}

namespace com.sellaria.shutdowndetection
{
	[JavaClass("com.sellaria.shutdowndetection.ShutdownBroadcastReceiver")]
	public sealed class ShutdownBroadcastReceiver : AndroidBroadcastReceiver
	{
		public void RegisterReceiver(object activity, string objectName, string method) => Register(objectName, method);
	}
}
