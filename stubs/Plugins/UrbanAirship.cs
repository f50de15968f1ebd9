// Stand-in for the studio's UrbanAirship push Android bridge (outside code): com.sellaria.UrbanAirship.UrbanAirshipForUnity prints the player's choice.
using System;
using UnityEngine;

namespace com.sellaria.UrbanAirship
{
	[JavaClass("com.sellaria.UrbanAirship.UrbanAirshipForUnity")]
	public sealed class UrbanAirshipForUnity
	{
		public static readonly UrbanAirshipForUnity instance = new UrbanAirshipForUnity();

		public void Init(bool enableLogs)
		{
			Console.WriteLine("[Push] init");
		}

		public void EnablePushNotification()
		{
			Console.WriteLine("[Push] enabled");
		}

		public void DisablePushNotification()
		{
			Console.WriteLine("[Push] disabled");
		}
	}
}
