// Stand-in for the referral store ("more games") plugin (outside code): the store is another app, which opens on a later frame and is left at once, so the game is paused and resumed.
using System;
using UnityEngine;

public class ReferralStorePlugin
{
	static readonly ReferralStorePlugin instance = new ReferralStorePlugin();
	public static ReferralStorePlugin Instance { get { return instance; } }

	public void OpenMoreGamesWindow(Action<bool> onShow)
	{
		Console.WriteLine("[ReferralStore] open the more games window");
		NativeSide.Later(() =>
		{
			onShow(true);
			ApplicationPause(true);
			NativeSide.Later(() => ApplicationPause(false));
		});
	}

	// What Unity sends every active object when the app goes to the background and comes back.
	static void ApplicationPause(bool pause)
	{
		foreach (GameObject go in StandIn.SceneObjects())
			if (go.activeInHierarchy) go.SendMessage("OnApplicationPause", pause, SendMessageOptions.DontRequireReceiver);
	}
}
