/*
 * Persistent singleton that loads four JSON data sets and fixes the bundle resolution settings at
 * Init, then drives update checks. The first CheckForUpdate call initializes the local path and
 * CDN managers once and asks the native side for updates. Later calls clear the "needed" flag and
 * ask again. OnApplicationPause sets that flag when the app resumes at least a minute after the
 * last check. Callers read IsCheckForUpdateNeeded to decide whether to call again. Each check also
 * stamps AmpsWrapper's start time, which arms its timeout.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmpsGameManager : ManagerSingleton<AmpsGameManager>
{
    /// <summary>
    /// Static, so it is shared by all instances and the one-time branch in CheckForUpdate runs only
    /// once.
    /// </summary>
    private static bool sIsAlreadyInitialized = false;

	bool _isCheckForUpdatesNeeded;

    public bool IsCheckForUpdateNeeded
    {
        get { return _isCheckForUpdatesNeeded; }
    }
    /// <summary>
    /// In seconds, measured against Time.realtimeSinceStartup.
    /// </summary>
    private const float kMinimalTimeBeforeRefreshAssetServer = 60.0f;
    private float _lastUpdatedTime;

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
        AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.LoadData();
        AssetBundleJSONDataLoader<Belnono_Data>.LoadData();
        AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.LoadData();
        AssetBundleJSONDataLoader<AdManager_Data>.LoadData();

        // These values are set regardless of the device's actual screen.
        BundleConfig.Instance.CurrentRetinaDisplay = true;
        BundleConfig.Instance.CurrentResolutionWidth = 1136;
        BundleConfig.Instance.CurrentResolutionHeight = 640;
  }
	
	public void CheckForUpdate()
	{
        _lastUpdatedTime = Time.realtimeSinceStartup;
        // A positive stamp tells AmpsWrapper.Update that a check is pending; it reports failure if
        // no result arrives within its timeout.
        AmpsWrapper.Instance.CheckForUpdateLastTime = Time.realtimeSinceStartup;

	    if ( !sIsAlreadyInitialized )
	    {
            LocalAssetPathManager.Instance.Initialize();
            CDNBundleManager.Instance.Initialize();
	        sIsAlreadyInitialized = true;

            // When game lauched, we asked the server whether an update is needed
            AmpsBinding.AmpsManager_CheckForUpdates(false, Application.internetReachability != NetworkReachability.NotReachable);

	        return;
	    }

		// This only logs; the check still goes ahead below.
		if (!_isCheckForUpdatesNeeded)
		{
            Debug.Log("AmpsGameManager - CheckForUpdateIfNeeded - _isCheckForUpdatesNeeded == FALSE ???? Why are you checking this again ? (use IsCheckForUpdateNeeded before)");
		}

        Debug.Log("AmpsGameManager - CheckForUpdateIfNeeded - AmpsManager_CheckForUpdates");

		_isCheckForUpdatesNeeded = false;

		AmpsBinding.AmpsManager_CheckForUpdates(false, Application.internetReachability != NetworkReachability.NotReachable);
	}

	public void DownloadAssets()
	{
		AmpsWrapper.Instance.DownloadFiles();
	}

    public bool DownloadAsset(List<string> files)
    {
        return AmpsWrapper.Instance.DownloadFile(files);
    }

	public void StopAllDownload()
	{
		AmpsWrapper.Instance.StopAllDownload();
	}

    public void DisplayInitMessage()
    { }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // Example: the last check was at 100 s. Resuming at 130 s gives 30 < 60, so it
            // returns. Resuming at 170 s gives 70, so the flag is set. Pausing (pause true) never
            // changes anything.
            if (Time.realtimeSinceStartup - _lastUpdatedTime < kMinimalTimeBeforeRefreshAssetServer)
            {
                // IAP Screen cause this,  do not re-check AMPS Asset
                return;
            }

            _isCheckForUpdatesNeeded = true;
        }
    }
}
