// Stand-in for the studio's Android broadcast receivers (outside code): headphones, low battery and shutdown menu; they take the registrations, and nothing broadcasts.
using UnityEngine;

namespace com.sellaria.headphonedetection
{
	[JavaClass("com.sellaria.headphonedetection.HeadphoneBroadcastReceiver")]
	public sealed class HeadphoneBroadcastReceiver
	{
		public void RegisterReceiver(object activity, string objectName, string pluggedInMethod, string unpluggedMethod) { }
		public void UnregisterReceiver(object activity) { }
	}
}

namespace com.sellaria.lowbatterydetection
{
	[JavaClass("com.sellaria.lowbatterydetection.LowBatteryBroadcastReceiver")]
	public sealed class LowBatteryBroadcastReceiver
	{
		public void RegisterReceiver(object activity, string objectName, string method) { }
		public void UnregisterReceiver(object activity) { }
	}
}

namespace com.sellaria.shutdowndetection
{
	[JavaClass("com.sellaria.shutdowndetection.ShutdownBroadcastReceiver")]
	public sealed class ShutdownBroadcastReceiver
	{
		public void RegisterReceiver(object activity, string objectName, string method) { }
		public void UnregisterReceiver(object activity) { }
	}
}
