/*
 * On Start, creates an Android Java shutdown broadcast receiver and registers it with the current
 * activity, this GameObject's name and the method name OnShutdownMenu; OnDestroy unregisters it.
 * When OnShutdownMenu is called, it runs the assigned delegate if one is set. The string argument
 * is never read.
 */
using UnityEngine;

public class ShutdownMenuHandler : MonoBehaviour {

	public delegate void ShutdownMenuDelegate();
	
	// On shutdown menu action delegate
	public ShutdownMenuDelegate mo_OnShutdownMenuMethod = null;
		
	AndroidJavaObject mShutdownMenuReceiver = null;

	// Use this for initialization
	void Start () 
	{
		Debug.Log("ShutdownMenuHandler - creating 'LowBatteryBroadcastReceiver' instance");
			
		mShutdownMenuReceiver = new AndroidJavaObject( "com.sellaria.shutdowndetection.ShutdownBroadcastReceiver" );
			
		Debug.Log("ShutdownMenuHandler - registering with 'RegisterReceive' " + gameObject.name + ".OnShutdownMenu()");
			
		mShutdownMenuReceiver.Call("RegisterReceiver", AndroidUtils.GetAndroidActivity(), gameObject.name, "OnShutdownMenu");
	}

	void OnDestroy()
	{
		if (mShutdownMenuReceiver != null)
		{
			mShutdownMenuReceiver.Call("UnregisterReceiver", AndroidUtils.GetAndroidActivity() );
		}   
	}

	public void OnShutdownMenu(string asz_Empty)
	{
		if (mo_OnShutdownMenuMethod != null)
		{
			mo_OnShutdownMenuMethod();
		}
	}
}
