/*
 * Start fetches a native Android singleton and initializes it with the log flag. The static
 * methods forward push-notification toggles to that shared object, so Start must have run on some
 * instance first.
 */
using UnityEngine;

public class UrbanAirshipWrapper : MonoBehaviour
{
	private bool enableLogs = true;

    static AndroidJavaObject UrbanAirshipBridge = null;

	void Start ()
	{
        Debug.Log("Calling init for Urban Air Ship");
        UrbanAirshipBridge = new AndroidJavaClass("com.sellaria.UrbanAirship.UrbanAirshipForUnity").GetStatic<AndroidJavaObject>("instance");
		UrbanAirshipBridge.Call("Init", enableLogs);
	}

	public static void EnablePushNotification()
	{
		Debug.Log("UrbanAirshipWrapper.EnablePushNotification()");
		UrbanAirshipBridge.Call("EnablePushNotification");
	}

	public static void DisablePushNotification()
	{
		Debug.Log("UrbanAirshipWrapper.DisablePushNotification()");
		UrbanAirshipBridge.Call("DisablePushNotification");
	}
}
