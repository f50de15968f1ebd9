/*
 * AmpsWrapperEvent holds the callbacks for one file. AmpsWrapper is a persistent singleton: its
 * Init attaches an AmpsEventListener, initializes AmpsBinding and subscribes to the listener's
 * static events. DownloadFiles and DownloadFile clear _isDownloadFinished, and a finish, cancel or
 * failed check sets it again. Each received file goes to callbacks registered for its name;
 * otherwise it goes to the bundle or other-file event. Update turns an update check that receives
 * no result within six seconds into a failure.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class AmpsWrapperEvent
{
    // Custom events
    public delegate void DataLoaded(string filePath);
    public event DataLoaded dataLoadedEvent;
    /// <summary>
    /// True when no handler was ever added or all have been removed.
    /// </summary>
    private bool IsEventRemoved { get { return (dataLoadedEvent == null); } }

    /// <summary>
    /// Returns false instead of invoking a null delegate, letting the caller log the case.
    /// </summary>
    public bool CallDataLoadedEvent(string filePath)
    {
        if (IsEventRemoved)
        {
            return false;
        }
        
        dataLoadedEvent(filePath);
        return true;
    }
}

public class AmpsWrapper : ManagerSingletonPlugins<AmpsWrapper>
{
    public event System.Action<string, string> BundleFileReceivedEvent;
    public event System.Action<string, string> DownloadOtherFileReceivedEvent;
    public event System.Action GlobalDownloadDidFinishEvent;
    public static event System.Action<bool> CheckForUpdateResult;


    /// <summary>
    /// Calls are compiled out, arguments included, unless DEBUG_AMPS is defined.
    /// </summary>
    [Conditional("DEBUG_AMPS")]
    static public void DebugLogAmpsWrapper(string message)
    {
        Debug.Log(string.Format("{0} {1}", "AmpsWrapper", message));
    }

   
	bool _isDownloadFinished;
    public bool IsDownloadFinished { get { return _isDownloadFinished; } set { _isDownloadFinished = value; } }

    public int CurrentDownloadRatio { get; set; }

    /// <summary>
    /// -1 means no check is pending. A positive value is the start time stamped by
    /// AmpsGameManager.CheckForUpdate.
    /// </summary>
    public float CheckForUpdateLastTime = -1.0f;
    public const float CHECK_FOR_UPDATE_TIMEOUT = 6.0f;

    /// <summary>
    /// Set true only by CheckForUpdateSucceed. It is set false by Init and by GlobalDownloadFinish,
    /// which every failed check also reaches.
    /// </summary>
    private bool _isCheckForUpdateFinished = true;
    public bool IsUpdateAvailable { get { return _isCheckForUpdateFinished; } }

    /// <summary>
    /// Keyed by the filename passed to RegisterDownloadFile; entries are only ever added.
    /// </summary>
    private Dictionary<string, AmpsWrapperEvent> _dataLoadedEvents = new Dictionary<string, AmpsWrapperEvent>();

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<AmpsEventListener>();

        AmpsBinding.AmpsManager_Init(SingletonName, BuildConfig_Data.Instance.GameVersion, true);
        
		_isDownloadFinished = false;

		// The listener events are static, so these instance handlers are attached to shared
		// events.
		AmpsEventListener.downloadFileFinished += DownloadedFileReceived;

        AmpsEventListener.globalDownloadDidFinishEvent += GlobalDownloadFinish;
        // A cancelled download is handled exactly like a completed one.
        AmpsEventListener.downloadDidCancelEvent += GlobalDownloadFinish;
        AmpsEventListener.downloadDidCompletePercentageEvent += DownloadDidCompletePercentageEvent;
        
        AmpsEventListener.checkForUpdateSucceedEvent += CheckForUpdateSucceed;
        AmpsEventListener.checkForUpdateFailedEvent += CheckForUpdateFailed;

        _isCheckForUpdateFinished = false;
        CurrentDownloadRatio = 0;
    }

    public void Update()
    {
        // timeout for weither the check update result wasn't received before the timeout. 
        // considered as a network problem ( wifi connected no internet access)
        if (CheckForUpdateLastTime > 0 && (Time.realtimeSinceStartup - CheckForUpdateLastTime) > CHECK_FOR_UPDATE_TIMEOUT)
        {
            CheckForUpdateFailed();
        }     
    }

    public void CheckForUpdateSucceed()
    {
        CheckForUpdateLastTime = -1.0f;
        _isCheckForUpdateFinished = true;

        // CheckForUpdateResult is static, so its subscribers hear results from whichever instance
        // raises it.
        if (CheckForUpdateResult != null)
            CheckForUpdateResult(true);
    }

    public void CheckForUpdateFailed()
    {
        CheckForUpdateLastTime = -1.0f;

        if (CheckForUpdateResult != null)
            CheckForUpdateResult(false);

        // Failure also counts as the end of downloading, so listeners waiting on
        // GlobalDownloadDidFinishEvent are released.
        GlobalDownloadFinish();
    }

    public void GlobalDownloadFinish()
    {
        _isDownloadFinished = true;
        _isCheckForUpdateFinished = false;

        if (GlobalDownloadDidFinishEvent != null)
            GlobalDownloadDidFinishEvent();
    }

    public void DownloadFiles()
    {
        _isDownloadFinished = false;

		AmpsBinding.AmpsManager_DownloadFiles();
    }

    public bool DownloadFile(List<string> files)
    {
        bool isDownloaded = false;
        foreach (string filename in files)
        {
            // The non-short-circuit |= requests every file, and any single true makes the result
            // true. An empty list returns false and leaves the flag untouched.
            isDownloaded |= AmpsBinding.AmpsManager_DownloadFile(filename);
        }

        if (isDownloaded)
        {
            _isDownloadFinished = false;
            Debug.Log("DownloadAsset():_isDownloadFinished==" + _isDownloadFinished.ToString());
		}

        return isDownloaded;
    }

    public void StopAllDownload()
    {
        // The flag is set locally right away, before the native stop is requested.
        _isDownloadFinished = true;
        AmpsBinding.AmpsManager_StopAllDownloads();
    }

    /// <summary>
    /// if data not downloaded see after in CDNBundleManager...
    /// </summary>
    public void RegisterDownloadFile(string filename, AmpsWrapperEvent.DataLoaded dataLoadedFun)
    {
        if (_dataLoadedEvents.ContainsKey(filename))
        {
            // Extra callbacks for the same file are combined on one event, so all of them run when
            // it arrives.
            _dataLoadedEvents[filename].dataLoadedEvent += dataLoadedFun;
        }
        else
        {
            AmpsWrapperEvent newEvent = new AmpsWrapperEvent();
            newEvent.dataLoadedEvent += dataLoadedFun;
            _dataLoadedEvents.Add(filename, newEvent);
        }
    }


    public void DownloadedFileReceived(string filename, string filePath)
    {
        if (!_dataLoadedEvents.ContainsKey(filename))
        {
            // Example: an unregistered bundle with no bundle subscriber falls through to
            // DownloadOtherFileReceivedEvent. The error is logged only when that event also has no
            // subscriber.
            if (IsBundle(filename, filePath) && BundleFileReceivedEvent != null)
            {
                BundleFileReceivedEvent(filename, filePath);
            }
            else if (DownloadOtherFileReceivedEvent != null)
            {
                DownloadOtherFileReceivedEvent(filename, filePath);
            }
            else
            {
                Debug.LogError(string.Format("{0} - file downloaded but not order by AmpsWrapper... Programmer Error : {1}", this.GetType(), filename));
            }
            return;
        }

        // Reached when a file was registered but all of its handlers have since been removed.
        if (!_dataLoadedEvents[filename].CallDataLoadedEvent(filePath))
        {
            Debug.LogError(string.Format("{0} - file downloaded but event removed... Programmer Error : {1}", this.GetType(), filename));
            return;
        }

    }

    private void DownloadDidCompletePercentageEvent(int percent)
    {
        CurrentDownloadRatio = percent;
    }

    private bool IsBundle(string filename, string filePath)
    {
        bool isBundle;
        string bundleExtension;
        // Only the extension of filePath (with its leading dot) is used; the returned
        // bundleExtension is discarded.
        BundleInfo.GetTypeFromExtension(System.IO.Path.GetExtension(filePath), out isBundle, out bundleExtension);

        return isBundle;
    }
}
