/*
 * Loads bundles by name: from memory, from the local cache, or by download, with at most eight
 * downloads in flight and a pause switch that holds new downloads back. Each request becomes a
 * DownloadBundle coroutine that waits for the bundle dictionaries, then either joins a load
 * already in progress or registers its callbacks on the BundleInfo and starts a load. Group loads
 * made through LoadBundlesAndDependencies send every member's result to a DownloadBundleHelper.
 * The helper reports once for the whole group, commits and caches the bundles only when all
 * succeed, and frees their download data over later frames. Update drops a helper once that
 * clean-up is done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

////////////////////////////////////////////////////////////

public class BundleDownloadManager : UnityService<BundleDownloadManager>
{
	/// <summary>
	/// Collects the outcome of a group of bundle loads. Each member's callback increments a success
	/// or error counter. The first failure is reported at once, and when the counts reach the group
	/// size the clean-up coroutines are started on the manager.
	/// </summary>
	public class DownloadBundleHelper
	{
		private List<BundleInfo>							_bundles;
		private List<BundleInfo>							_dependencies;

		private int											_successCount;
		private int											_errorCount;
		private	bool										_finished;
		private bool										_readyToDelete;

		private BundleInfo.OnBundleLoadSucceededDelegate	_onBundleLoadSucceeded;
		private BundleInfo.OnBundleLoadFailedDelegate		_onBundleLoadFailed;
		private object 										_customData;

	public DownloadBundleHelper(List<BundleInfo> bundles, List<BundleInfo> dependencies, BundleInfo.OnBundleLoadSucceededDelegate onBundleLoadSucceeded, BundleInfo.OnBundleLoadFailedDelegate onBundleLoadFailed, object customData)
		{
			_bundles = bundles;
			_dependencies = dependencies;
			_onBundleLoadSucceeded = onBundleLoadSucceeded;
			_onBundleLoadFailed = onBundleLoadFailed;
			_customData = customData;
		}

		public bool Finished { get { return _finished; } }
		public int TotalCompleted { get { return _successCount + _errorCount; } }
		public int TotalNumberOfBundles { get { return _bundles.Count + _dependencies.Count; } }
		
		/// <summary>
		/// Set only when the group was built from exactly one requested bundle; with several, the
		/// group callbacks receive null.
		/// </summary>
		public BundleInfo MainBundleInfo { get { return _bundles.Count == 1 ? _bundles[0] : null; } }
		public bool ReadyToDelete { get { return _readyToDelete; } }
		
		/// <summary>
		/// Average of every member's DownloadProgress; for example, two bundles at 1.0 and 0.5 give
		/// 0.75.
		/// </summary>
		public float GetProgress()
		{
			float total = 0;
			foreach(var bundleInfo in _bundles)
			{
				total += bundleInfo.DownloadProgress;
			}
			
			foreach(var bundleInfo in _dependencies)
			{
				total += bundleInfo.DownloadProgress;
			}
			
			return total / TotalNumberOfBundles;
		}
		
		#region Internal Stuff
		/// <summary>
		/// Wired as each member's success callback. The per-bundle arguments are ignored and only
		/// the count matters.
		/// </summary>
		internal void OnBundleLoadSucceeded(BundleInfo bundleInfo, object customData)
		{
			_successCount++;
			CheckCompletion();
		}
		
		internal void OnBundleLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
		{
			_errorCount++;
			
			// This is a bit stupid, but we only want to call it only if it is the very first error, not when subsequent bundles error
			if (_errorCount == 1 && _onBundleLoadFailed != null)
			{
				// The group's failure callback gets the first error's code and message, but it
				// receives MainBundleInfo rather than the bundle that failed.
				_onBundleLoadFailed.Invoke(MainBundleInfo, errorCode, error, _customData);
			}
			
			CheckCompletion();
		}
		
		/// <summary>
		/// Runs after every member result and acts only once all have reported. If there was any
		/// error, the failure was already reported, so only the download data is freed. Otherwise
		/// every asset is extracted first. Only if all extractions succeed are the bundles
		/// committed, the success callback fired and caching started. A single failed extraction
		/// reports BundleLoadError and unloads the whole group.
		/// </summary>
		internal void CheckCompletion()
		{
			if (TotalCompleted == TotalNumberOfBundles)
			{
				if (_errorCount != 0)
				{
					// Dispose of all the data as we shouldnt need it anymore
					UnityService<BundleDownloadManager>.Instance.StartCoroutine(DisposeOfWWWData());
				}
				else
				{
					// Check if the assets are ready (avoid missing bundles errors)
					bool ready = true;
					
					// Every bundle and dependency must produce its asset. If any fails, the group
					// is unloaded and the failure callback is invoked instead.
					foreach(var bundleInfo in _bundles)
					{
						if (!bundleInfo.GetAssetFromWWW())
						{
							ready = false;
							break;
						}
					}
					
					if (ready)
					{
						foreach(var bundleInfo in _dependencies)
						{
							if (!bundleInfo.GetAssetFromWWW())
							{
								ready = false;
								break;
							}
						}
					}
					
					if (ready)
					{
						foreach(var bundleInfo in _bundles)
						{
							bundleInfo.CommitRemoteToLocal();
						}
	
						foreach(var bundleInfo in _dependencies)
						{
							bundleInfo.CommitRemoteToLocal();
						}
						
						if (_onBundleLoadSucceeded != null)
						{
							_onBundleLoadSucceeded.Invoke(MainBundleInfo, _customData);
						}
	
						// Dispose needs to happen AFTER the callbacks, otherwise this may block other loading in the callback
						UnityService<BundleDownloadManager>.Instance.StartCoroutine(SaveBundlesToCache());
					}
					else
					{
						if (_onBundleLoadFailed != null)
						{
							_onBundleLoadFailed.Invoke(MainBundleInfo, BundleInfo.ErrorCode.BundleLoadError, "Error", _customData);
						}
						UnityService<BundleDownloadManager>.Instance.StartCoroutine(UnloadBundles());
					}
				}
				
				// Set for every outcome, even though the clean-up coroutines started above finish
				// on later frames; ReadyToDelete marks that later point.
				_finished = true;
			}
		}
		#endregion Internal Stuff
				
		#region Iterators
		/// <summary>
		/// Dependencies are handled first, one bundle per frame. The save, unload and error paths
		/// all end here, and ReadyToDelete then lets Update remove the helper.
		/// </summary>
		internal IEnumerator DisposeOfWWWData()
		{
			foreach(var bundleInfo in _dependencies)
			{
				bundleInfo.DisposeOfWWWData();
				yield return null;
			}
			
			foreach(var bundleInfo in _bundles)
			{
				bundleInfo.DisposeOfWWWData();
				yield return null;
			}

			_readyToDelete = true;
		}
		
		/// <summary>
		/// Saves one bundle per frame, dependencies first, and starts DisposeOfWWWData only after
		/// every bundle has been saved.
		/// </summary>
		internal IEnumerator SaveBundlesToCache()
		{
			foreach(var bundleInfo in _dependencies)
			{
				bundleInfo.SaveBundleToLocalCache();
				yield return null;
			}
			
			foreach(var bundleInfo in _bundles)
			{
				bundleInfo.SaveBundleToLocalCache();
				yield return null;
			}

			UnityService<BundleDownloadManager>.Instance.StartCoroutine(DisposeOfWWWData());
		}
		
		/// <summary>
		/// Unloads each bundle with false passed, one per frame, then frees the download data.
		/// </summary>
		internal IEnumerator UnloadBundles()
		{
			foreach(var bundleInfo in _dependencies)
			{
				bundleInfo.UnloadBundle(false);
				yield return null;
			}
			
			foreach(var bundleInfo in _bundles)
			{
				bundleInfo.UnloadBundle(false);
				yield return null;
			}

			UnityService<BundleDownloadManager>.Instance.StartCoroutine(DisposeOfWWWData());
		}
		#endregion Iterators
	}

	public enum DownloadStatus
	{
		Idle,
		Paused,
		Downloading
	};

	public const int kNumberOfParallelDownloads = 8;
	
	private bool _paused;
	private DownloadStatus _downloadStatus;
	/// <summary>
	/// Names of bundles whose downloads are in flight; the throttle in DownloadBundle counts the
	/// entries here.
	/// </summary>
	private List<string> _currentDownloads = new List<string>();
	private List<DownloadBundleHelper> _downloadBundleHelpers = new List<DownloadBundleHelper>();
	
	public BundleDownloadManager()
	{
	}

	/// <summary>
	/// Pausing keeps new requests waiting in DownloadBundle's throttle loop before they start a
	/// download. Unpausing resets the status to Idle only if it was Paused.
	/// </summary>
	public bool Paused
	{
		get
		{
			return _paused;
		}
		set
		{
			_paused = value;
			if (_paused)
			{
				_downloadStatus = DownloadStatus.Paused;
			}
			else if (_downloadStatus == DownloadStatus.Paused)
			{
				_downloadStatus = DownloadStatus.Idle;
			}
		}
	}
	
	public DownloadStatus Status { get { return _downloadStatus; } }
	public int DownloadingCount { get { return _currentDownloads.Count; } }

	/// <summary>
	/// Removes finished helpers. The index advances only when nothing was removed, because RemoveAt
	/// shifts the next helper into slot i.
	/// </summary>
	public override void Update()
	{
		for (int i = 0; i < _downloadBundleHelpers.Count; )
		{
			if (_downloadBundleHelpers[i].ReadyToDelete)
			{
				_downloadBundleHelpers.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// Each ID is loaded independently, so the callbacks fire once per bundle rather than once for
	/// the whole set.
	/// </summary>
	public void LoadBundles(IEnumerable<string> bundleIDs, bool updateIfAvailable, BundleInfo.OnBundleLoadSucceededDelegate successCallback, BundleInfo.OnBundleLoadFailedDelegate failureCallback, object customData)
	{
		foreach(var bundleName in bundleIDs)
		{
			LoadBundle(bundleName, updateIfAvailable, successCallback, failureCallback, customData);
		}
	}

	/// <summary>
	/// Single loads commit remote data to local themselves, unlike group members, whose helper
	/// commits them.
	/// </summary>
	public void LoadBundle(string bundleID, bool updateIfAvailable, BundleInfo.OnBundleLoadSucceededDelegate successCallback = null, BundleInfo.OnBundleLoadFailedDelegate failureCallback = null, object customData = null)
	{
		LoadBundle(bundleID, updateIfAvailable, successCallback, failureCallback, customData, true, false);
	}
	
	public DownloadBundleHelper LoadBundleAndDependencies(string bundleID, bool updateIfAvailable, BundleInfo.OnBundleLoadSucceededDelegate successCallback, BundleInfo.OnBundleLoadFailedDelegate failureCallback, object customData)
	{
		return LoadBundlesAndDependencies(new string[] { bundleID }, updateIfAvailable, successCallback, failureCallback, customData);
	}
	
	/// <summary>
	/// All lookups happen before anything starts, so an unknown ID reports BundleNameDoesNotExist
	/// with a null bundle and returns null without loading any of the others. A dependency shared
	/// between bundles is kept once. Dependencies are requested before the main bundles, and
	/// committing is left to the helper.
	/// </summary>
	public DownloadBundleHelper LoadBundlesAndDependencies(IEnumerable<string> bundleIDs, bool updateIfAvailable, BundleInfo.OnBundleLoadSucceededDelegate successCallback, BundleInfo.OnBundleLoadFailedDelegate failureCallback, object customData)
	{
		// Gather all the bundles and their dependencies
		List<BundleInfo> bundles = new List<BundleInfo>();
		List<BundleInfo> dependencies = new List<BundleInfo>();
		foreach (string bundleID in bundleIDs)
		{
			// Get the bundle to load
			BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleID, false);
			// Make sure we got it
			if (bundleInfo == null)
			{
				if (failureCallback != null)
				{
					failureCallback(null, BundleInfo.ErrorCode.BundleNameDoesNotExist, string.Concat("Bundle: ",bundleID," does not exist"), customData);
				}
				return null;
			}
			bundles.Add(bundleInfo);

			// Get the dependencies
			IEnumerable<BundleInfo> toDownload = bundleInfo.GetDependenciesToDownload(updateIfAvailable, false);
			foreach(var dependency in toDownload)
			{
				if (!dependencies.Contains(dependency))
				{
					dependencies.Add(dependency);
				}
			}
		}
		
		DownloadBundleHelper helper = new DownloadBundleHelper(bundles, dependencies, successCallback, failureCallback, customData);
		
		foreach(var dependency in dependencies)
		{
			LoadBundle(dependency.Name, updateIfAvailable, helper.OnBundleLoadSucceeded, helper.OnBundleLoadFailed, null, false, false);
		}

		foreach(var bundle in bundles)
		{
			LoadBundle(bundle.Name, updateIfAvailable, helper.OnBundleLoadSucceeded, helper.OnBundleLoadFailed, null, false, false);
		}

		_downloadBundleHelpers.Add(helper);

		return helper;
	}

	/// <summary>
	/// Answers in the same call only when the bundle is loaded, needs no update and has no
	/// dependencies left to download. Anything else goes through the DownloadBundle coroutine,
	/// whose callbacks may fire frames later.
	/// </summary>
	private void LoadBundle(string bundleID, bool updateIfAvailable, BundleInfo.OnBundleLoadSucceededDelegate successCallback, BundleInfo.OnBundleLoadFailedDelegate failureCallback, object customData, bool commitRemoteToLocal, bool localAssetFirstOnTags)
	{
		// Check if we already have it
		BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleID, localAssetFirstOnTags);
		if (bundleInfo != null && bundleInfo.IsLoaded && (!updateIfAvailable || bundleInfo.LocalVersion >= bundleInfo.RemoteVersion) && bundleInfo.GetDependenciesToDownload(updateIfAvailable, localAssetFirstOnTags).Count() == 0)
		{
			// No need to update - just return
			if (successCallback != null)
			{ 
				successCallback(bundleInfo, customData);
			}
		}
		else
		{
			if (BundleConfig.Instance.IsVerbose)
				Debug.Log("RequestDownloadBundleCoroutine " + bundleID);
			StartCoroutine(DownloadBundle(bundleID, successCallback, failureCallback, customData, updateIfAvailable, commitRemoteToLocal, localAssetFirstOnTags));
		}
	}

	/// <summary>
	/// Tries, in order: already loaded, joining an in-flight load, loading from the local cache,
	/// then downloading. The version test is skipped when updateIfAvailable is false, so local
	/// version 3 with remote version 5 counts as up to date unless an update was asked for.
	/// </summary>
	private IEnumerator DownloadBundle(string bundleName, BundleInfo.OnBundleLoadSucceededDelegate successCallback, BundleInfo.OnBundleLoadFailedDelegate failureCallback, object customData, bool updateIfAvailable, bool commitRemoteToLocal, bool localAssetFirstOnTags)
	{
		// We have to wait until we load the local bundle dictionary
		while(!UnityService<BundleLibrary>.Instance.LocalBundleDictionaryLoaded)
			yield return null;
		
		// Looked up only after the wait above, because before the local dictionary loads a cached
		// bundle would not be found.
		BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleName, localAssetFirstOnTags);

		// Bundle not available locally so need to go get it from the net
		if (bundleInfo == null)
		{
			// We have to wait until we get the remote bundle dictionary
			if (BundleConfig.Instance.UseRemoteDictionary)
			{
				while(!UnityService<BundleLibrary>.Instance.RemoteBundleDictionaryDownloaded)
					yield return null;
			}
			
			// Try to get the remote bundle info
			bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleName, localAssetFirstOnTags);
			
			// Still dont exist
			if (bundleInfo == null)
			{
				string error = "AssetBundleDownloadManager cannot find bundle with name: " + bundleName;
				if (failureCallback != null)
				{
					// bundleInfo is null here, so the failure callback receives no bundle.
					failureCallback.Invoke(bundleInfo, BundleInfo.ErrorCode.BundleNameDoesNotExist, error, customData);
				}
				else
				{
					Debug.LogError(error);
				}
				yield break;
			}
		}

		// Check if the bundle has already been loaded then no need to do anything else
		if (bundleInfo.IsLoaded && (!updateIfAvailable || bundleInfo.LocalVersion >= bundleInfo.RemoteVersion))
		{
			if (successCallback != null)
				successCallback.Invoke(bundleInfo, customData);
			yield break;
		}

		// Check if the bundle is already loading then no need to do anything else
		if (bundleInfo.IsLoading)
		{
			// Adds this caller's callbacks to the running load instead of starting a second one.
			bundleInfo.AddLoadingRequest(successCallback, failureCallback, customData);
			yield break;
		}

		// Load from the local cache when it is up to date
		if (bundleInfo.HasLocalBundle && (!updateIfAvailable || bundleInfo.LocalVersion >= bundleInfo.RemoteVersion))
		{
			if (BundleConfig.Instance.IsVerbose)
				Debug.Log("Loading bundle [" + bundleName + "] from local cache");

			bundleInfo.AddLoadingRequest(successCallback, failureCallback, customData);
			StartCoroutine(bundleInfo.LoadFromLocal());
			yield break;
		}

		// Wait until we are allowed to download more
		while(_currentDownloads.Count >= kNumberOfParallelDownloads || _downloadStatus == DownloadStatus.Paused)
		{
			yield return null;
		}

		// Another request may have started this bundle while we waited
		if (bundleInfo.IsLoading)
		{
			bundleInfo.AddLoadingRequest(successCallback, failureCallback, customData);
			yield break;
		}

		if (BundleConfig.Instance.IsVerbose)
			Debug.Log("Downloading bundle [" + bundleName + "] from remote location");

		// Registered before the download starts so the throttle counts it straight away. The name
		// is removed once IsLoading clears, whatever the result.
		_currentDownloads.Add(bundleName);
		bundleInfo.AddLoadingRequest(successCallback, failureCallback, customData);
		StartCoroutine(bundleInfo.Download(commitRemoteToLocal));
		
		// Wait until the download is complete
		while(bundleInfo.IsLoading)
		{
			yield return null;
		}

		_currentDownloads.Remove(bundleName);
	}
}
