/*
 * Tracks when external bundles are ready and then starts loading atlas prefabs and registered
 * assets through BundleDownloadManager. Readiness is set to true either when BundleLibrary reports
 * its local bundle dictionary loaded or when the global download finishes. Each downloaded file is
 * parsed into tags and version and added to BundleLibrary. Assets that register later start
 * loading at once if readiness is already set. On destroy, atlas prefabs are restored.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// This class is responsible for loading external resources from device and give the ability to load it on WEB
/// </summary>
public class CDNBundleManager : ManagerSingleton<CDNBundleManager>
{
	#region Properties

	private bool _isLoaded = false;
	public bool IsLoaded
	{
		get { return _isLoaded; }
		// Both loading passes run before the field changes, so IsLoaded still reads false while
		// they execute.
		private set
		{
			if (value == true)
			{
				StartLoadingAtlasRefs();
				StartAssetsLoading();
			}
			_isLoaded = value;
		}
	}

	#endregion

	#region Main API

	/// <summary>
	/// Both services are created before the coroutine starts, because LoadBundles polls
	/// BundleLibrary.Instance.
	/// </summary>
	private void Start()
	{
		UnityService<BundleDownloadManager>.Instantiate();
		UnityService<BundleLibrary>.Instantiate();
		
		StartCoroutine(LoadBundles());
	}
	
	/// <summary>
	/// Polls once per frame until BundleLibrary has loaded its local dictionary, then sets
	/// IsLoaded, which starts all loading.
	/// </summary>
	public IEnumerator LoadBundles()
	{
		// Wait for init load of local bundles
		while (!UnityService<BundleLibrary>.Instance.LocalBundleDictionaryLoaded)
		{
			yield return null;
		}
		
		IsLoaded = true;
	}
	
	public void Initialize()
	{
		Debug.Log("CDNManager - Initialize");
	}
	
	/// <summary>
	/// Subscribes to download events so each received file is registered in BundleLibrary, and the
	/// manager survives scene changes.
	/// </summary>
	protected override void Init ()
	{
		base.Init();
		Debug.Log("CDNManager - Init");
		
		// Bundles load
		AmpsWrapper.Instance.BundleFileReceivedEvent += DownloadedAtlasFileReceived;
		AmpsWrapper.Instance.GlobalDownloadDidFinishEvent += GlobalDownloadDidFinishEvent;
		
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Uses the names last taken from CDNAtlasConfig; prefabs that are not found in Resources are
	/// skipped.
	/// </summary>
	void OnDestroy()
	{
		foreach (string atlasName in _atlasNames)
		{
			GameObject resource = Resources.Load(atlasName) as GameObject;
			if (resource == null)
			{
				continue;
			}
			CDNAtlasRef atlasRef = resource.GetComponent<CDNAtlasRef>();			
			atlasRef.Restore();
		}
	}
	
	#endregion
		
	#region CDN
	
	private void GlobalDownloadDidFinishEvent()
	{
		Debug.Log("CDNManager - GlobalDownloadDidFinishEvent");
		
		IsLoaded = true;
	}
	
	/// <summary>
	/// Example with a tag character of '_': "dir/ui_hd.3.bundle" gives extension ".bundle", version
	/// 3 and tags "hd".
	/// </summary>
	private void DownloadedAtlasFileReceived(string fileName, string filePath)
	{
		string extension = System.IO.Path.GetExtension(filePath);
		string filePathWithoutExtension = filePath.Remove(filePath.LastIndexOf(extension));
		
		//////////////
		// Version
		int versionIndex = filePathWithoutExtension.LastIndexOf(".") + 1;		
		string versionString = filePathWithoutExtension.Substring(versionIndex, filePathWithoutExtension.Length - versionIndex);
		int version;
		// A file without a numeric version suffix is logged and not added to the library.
		if (int.TryParse(versionString, out version) == false)
		{
			Debug.LogError(string.Format("File version invalid : {0} ({1}) - {2}", versionString, filePathWithoutExtension, filePath));
			return;
		}
		
		//////////////
		// Local Tags
		int localTagsIndex = filePathWithoutExtension.IndexOf(BundleConfig.Instance.TagsDetectionCharacter) + 1;
		// If the tag character is absent, IndexOf returns -1, so the index is 0 and the tags
		// become everything before the version dot.
		string localTags = filePathWithoutExtension.Substring(localTagsIndex, versionIndex - localTagsIndex - 1);
		
		/////////////////
		// Nominal Case
		
		// Create standard url for BundleLibrary : Remove file://localhost because it is only used for downloaded file
		filePath = filePath.Replace("file://localhost", string.Empty);
		
		Debug.Log(string.Format("AddLocalBundleInfo : {0} - {1} - {2} - {3} - {4}", fileName, localTags, filePathWithoutExtension, extension, version));
		UnityService<BundleLibrary>.Instance.AddLocalBundleInfo(fileName, localTags, filePath, BundleInfo.BundleTypes.NotAvailable, version);
	}
	
	#endregion

	#region Atlas
	
	List<string> _atlasNames = new List<string>();
	
	/// <summary>
	/// Atlases are skipped when their prefab is missing, when BundleLibrary has no info for them,
	/// or when the bundle is retina-tagged on a non-retina display.
	/// </summary>
	private void StartLoadingAtlasRefs()
	{
		_atlasNames = CDNAtlasConfig.Instance.AtlasNames;
		
		foreach (string atlasName in _atlasNames)
		{			
			GameObject resource = Resources.Load(atlasName) as GameObject;
			if (resource == null)
			{
				Debug.Log(atlasName);
				continue;
			}
			
			CDNAtlasRef atlasRef = resource.GetComponent<CDNAtlasRef>();

			BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(atlasRef.AtlasName);
			
			if (bundleInfo == null || 
				(bundleInfo.LocalTags.Contains(BundleConfig.Instance.RetinaTag) && BundleConfig.Instance.CurrentRetinaDisplay == false))
			{
				continue;
			}
			
			UnityService<BundleDownloadManager>.Instance.LoadBundle(atlasRef.AtlasName, false, atlasRef.OnAtlasLoaded, atlasRef.OnAtlasLoadFailed);
		}
	}
	#endregion
	
	#region Assets
	
	private List<ICDNAssetInterface> _assetsInfos = new List<ICDNAssetInterface>();
	
	/// <summary>
	/// Loads only the assets registered so far; later registrations are handled by Register.
	/// </summary>
	private void StartAssetsLoading()
	{
		foreach (ICDNAssetInterface assetInfo in _assetsInfos)
		{			
			UnityService<BundleDownloadManager>.Instance.LoadBundle(assetInfo.AssetName, false, assetInfo.OnAssetLoaded, assetInfo.OnAssetLoadFailed);
		}
	}
	
	public void Register(ICDNAssetInterface assetInfo)
	{
		// Duplicates are detected by instance, as Unregister below matches the same instance.
		if (_assetsInfos.Exists(p=> p == assetInfo))
		{
			Debug.LogError(string.Format("CDNBundleManager - You registered CDNAssetInfo {0} twice", assetInfo.GameObjectName));
			return;
		}
		
		_assetsInfos.Add(assetInfo);		
		// If loading has already started, a new asset loads immediately instead of waiting for the
		// next StartAssetsLoading.
		if (IsLoaded == true)
		{
			UnityService<BundleDownloadManager>.Instance.LoadBundle(assetInfo.AssetName, false, assetInfo.OnAssetLoaded, assetInfo.OnAssetLoadFailed);
		}
	}
	
	public void Unregister(ICDNAssetInterface assetInfo)
	{
		// An instance that was never registered, or was already removed, is logged and ignored.
		if (_assetsInfos.Exists(p=> p == assetInfo) == false)
		{
			Debug.LogError(string.Format("CDNBundleManager - CDNAssetInfo {0} unregistered twice", assetInfo.GameObjectName));
			return;
		}
		
		_assetsInfos.Remove(assetInfo);
	}
	#endregion
}
