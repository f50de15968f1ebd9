// Stand-in for the studio's UrbanAirship push Android bridge (outside code): com.sellaria.UrbanAirship.UrbanAirshipForUnity records the player's choice and prints it.
using System;
using UnityEngine;

namespace com.sellaria.UrbanAirship
{
	[JavaClass("com.sellaria.UrbanAirship.UrbanAirshipForUnity")]
	public sealed class UrbanAirshipForUnity
	{
		public static readonly UrbanAirshipForUnity instance = new UrbanAirshipForUnity();

		public bool PushEnabled { get; private set; }

		public void Init(bool enableLogs)
		{
			Console.WriteLine("[Push] init");
		}

		public void EnablePushNotification()
		{
			PushEnabled = true;
			Console.WriteLine("[Push] enabled");
		}

		public void DisablePushNotification()
		{
			PushEnabled = false;
			Console.WriteLine("[Push] disabled");
		}
	}
}
