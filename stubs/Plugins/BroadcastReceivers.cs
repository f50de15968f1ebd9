// Stand-in for the studio's Android broadcast receivers (outside code): headphones, low battery and shutdown menu; they record who registered, and nothing broadcasts.
using UnityEngine;

namespace com.sellaria.headphonedetection
{
	[JavaClass("com.sellaria.headphonedetection.HeadphoneBroadcastReceiver")]
	public sealed class HeadphoneBroadcastReceiver
	{
		// The object told of a change, or null.
		public string Listener { get; private set; }

		public void RegisterReceiver(object activity, string objectName, string pluggedInMethod, string unpluggedMethod) { Listener = objectName; }
		public void UnregisterReceiver(object activity) { Listener = null; }
	}
}

namespace com.sellaria.lowbatterydetection
{
	[JavaClass("com.sellaria.lowbatterydetection.LowBatteryBroadcastReceiver")]
	public sealed class LowBatteryBroadcastReceiver
	{
		public string Listener { get; private set; }

		public void RegisterReceiver(object activity, string objectName, string method) { Listener = objectName; }
		public void UnregisterReceiver(object activity) { Listener = null; }
	}
}

namespace com.sellaria.shutdowndetection
{
	[JavaClass("com.sellaria.shutdowndetection.ShutdownBroadcastReceiver")]
	public sealed class ShutdownBroadcastReceiver
	{
		public string Listener { get; private set; }

		public void RegisterReceiver(object activity, string objectName, string method) { Listener = objectName; }
		public void UnregisterReceiver(object activity) { Listener = null; }
	}
}
