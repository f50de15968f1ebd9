/*
 * Chooses a Unity quality level for the running device and applies it once. The instance is
 * created by instantiating the "Quality/QualitySettings" resource, and its Awake registers it and
 * sets the level. A device model found in HighQualityAndroidDevices, compared case-insensitively,
 * gets the highest defined quality level; any other device gets level 0.
 */
using UnityEngine;
using System;


public class QualityManager : MonoBehaviour
{		
	public string[] HighQualityAndroidDevices;
	public bool UseHighResShadow = true;
 
	//Allow access as a singleton.
	public static string SingletonName 
	{
		get 
		{
			return "QualityManagerSingleton";
		}
	}
	
	protected static QualityManager _instance = null;
	public static bool IsValid()
	{
		return _instance != null;
	}

	public static QualityManager Instance
	{
		get
		{
			Instantiate();
			return _instance;
		}
	}
	
	
	public static void Instantiate()
	{
		if (_instance != null)
			return;
		
		// _instance is not set here; it is assigned in the clone's Awake.
		Instantiate (Resources.Load ("Quality/QualitySettings"));
	}
	
	protected void Awake()
	{
		_instance = this;

		int qualityIndex = GetQualityForCurrentDevice();
		QualitySettings.SetQualityLevel(qualityIndex);
		UseHighResShadow = true;
	}

	
	public bool StringListContains(ref string[] p_DeviceList)
	{
		foreach (string devicename in p_DeviceList)
		{
		    if (SystemInfo.deviceModel.ToLower() == devicename.ToLower())
			{
				return true;
			}
		}
		return false;
	}
	
	
	public int GetQualityForCurrentDevice()
	{
		string currentDeviceModel = SystemInfo.deviceModel.ToLower();
		
		foreach (string devicename in HighQualityAndroidDevices)
		{
            // List entries are trimmed before comparing, but the device model is not, and
            // StringListContains trims neither side.
            if (devicename.ToLower().Trim() == currentDeviceModel)
			{
				//return the maximum quality
				return QualitySettings.names.Length - 1;
			}
		}
		
		//return the minimum quality
		return 0;
	}	
}
