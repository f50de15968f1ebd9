/*
 * Checks network reachability. With no network, it shows a localized Android alert and returns
 * false; otherwise it returns true.
 */
using UnityEngine;

public class SellariaEtceteraWrapper: MonoBehaviour
{
	public static bool CheckInternetAvailability()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showAlert(
				Localization.instance.Get("StoreIapViewNoInternetErrorTitle"),
				Localization.instance.Get("NoNetwork"),
				Localization.instance.Get("ButtonOk")
			);
			return false;
		}

		return true;
	}
}
