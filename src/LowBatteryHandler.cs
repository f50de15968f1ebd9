/*
 * On Start, creates an Android Java broadcast receiver and registers it with the current activity,
 * this GameObject's name and the callback method name OnLowBattery; OnDestroy unregisters it. When
 * OnLowBattery is called, it runs the assigned delegate if one is set. The string argument is
 * never read.
 */
using UnityEngine;

public class LowBatteryHandler : MonoBehaviour 
{
	public static bool TriggeredOutsideGameplay = false;
		
	public delegate void LowBatteryDelegate();
	
	// On low battery action delegate
	public LowBatteryDelegate mo_OnLowBatteryMethod = null;
		
	AndroidJavaObject mLowBatteryReceiver = null;

	// Use this for initialization
	void Start () 
	{
		if (Debug.isDebugBuild)
			Debug.Log("LowBatteryHandler - creating 'LowBatteryBroadcastReceiver' instance");
			
		mLowBatteryReceiver = new AndroidJavaObject( "com.sellaria.lowbatterydetection.LowBatteryBroadcastReceiver" );
		
		if (Debug.isDebugBuild)
			Debug.Log("LowBatteryHandler - registering with 'RegisterReceive'");
			
		mLowBatteryReceiver.Call("RegisterReceiver", AndroidUtils.GetAndroidActivity(), gameObject.name , "OnLowBattery");
	}
	
	void OnDestroy()
	{
		if (mLowBatteryReceiver != null)
		{
			mLowBatteryReceiver.Call("UnregisterReceiver", AndroidUtils.GetAndroidActivity() );
		}   
	}

	public void OnLowBattery(string asz_Empty)
	{
		if (mo_OnLowBatteryMethod != null)
		{
			mo_OnLowBatteryMethod();
		}
	}
}
