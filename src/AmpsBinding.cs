/*
 * Wraps a native Android object, fetched through AndroidJavaClass from its static "instance"
 * field, behind static calls. AmpsManager_Init must come first: it fetches and caches that object
 * once, then forwards the given singleton name, log flag, server address from BuildConfig_Data,
 * fixed strings and version. Every other method checks the cached object and does nothing (or
 * returns false) until Init has run.
 */
using UnityEngine;
using System;
using System.Xml.XPath;


public static class AmpsBinding
{
    private static AndroidJavaObject bridge = null;

	public static void AmpsManager_Init(string ampsManagerSingletonName, string version, bool logsEnabled = true)
	{
        if (bridge == null)
        {
            Debug.Log("--------------------------------------------------------------------- AMPS- SELLARIA INSTANCE--------------------");
            bridge = new AndroidJavaClass("com.sellaria.ampsbridge.AmpsBridgeForUnity").GetStatic<AndroidJavaObject>("instance");
        }
        
		// Runs on every Init call, including repeats, and reuses the cached object rather than
		// fetching it again.
		bridge.Call("AmpsManager_Init", ampsManagerSingletonName, logsEnabled, BuildConfig_Data.Instance.AmpsServer, "ge", "hq", "1.0", "android", "0480x0800", version);

	}

	public static void AmpsManager_DownloadFiles()
	{
        if (bridge != null)
        {
            bridge.Call("AmpsManager_DownloadFiles");
        }
	}

    public static bool AmpsManager_DownloadFile(String filename)
    {
        if (bridge != null)
        {
            // Returns false both when Init has not run and when the native side reports false.
            return bridge.Call<bool>("AmpsManager_DownloadFile", filename);
        }

        return false;
    }

    public static void AmpsManager_StopAllDownloads()
    {
        if (bridge != null)
        {
		    bridge.Call("AmpsManager_StopAllDownloads");
        }
	}

	public static void AmpsManager_CheckForUpdates(bool isSkippingCheckForUpdate = false, bool isInternetAvailable = true)
	{
        if (bridge != null)
        {
		    bridge.Call("AmpsManager_CheckForUpdates", isSkippingCheckForUpdate);
        }
	}

	public static void AddSkipBackupAttributeToItemAtURL(string assetpath)
	{
	}
}
