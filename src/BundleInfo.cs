/*
 * Tracks one asset bundle's local and remote metadata and loads the bundle into memory. The
 * constructor and SetInfos split the path, work out the cache location and type, and drop the
 * local state when no cached file is found. Callers queue callbacks with AddLoadingRequest, then
 * drive LoadFromLocal or Download as coroutines; apart from the resources and bundle-provider
 * cases, both go through DownloadURL, which waits on LoadDependencies, fetches through WWW and
 * fires the queued callbacks. The _isLoading flag, the _www request and the _loadRequests list are
 * shared by these steps, and the list is emptied after each success. A remote download with commit
 * turns the remote info into local info and writes the bytes to the cache after the callbacks have
 * run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BundleInfo
{
    /// <summary>
    /// NotAvailable must stay 0: SetInfos treats that value as "type not given" and replaces it
    /// with the type derived from the extension.
    /// </summary>
    public enum BundleTypes
    {
        NotAvailable = 0,
        Prefab = 1,
        Scene = 2,

        // Content
        Texture2D = 3,
        Audio = 4,
        Tracker = 5,

        Mesh = 6,
        Material = 7,
    }

    public enum ErrorCode
    {
        BundleNameDoesNotExist = 0,
        CannotFindBundleLocally,
        WWWError,
        BundleLoadError,
    }

    /// <summary>
    /// customData is whatever object was passed to AddLoadingRequest, handed back unchanged to the
    /// callback.
    /// </summary>
    public delegate void OnBundleLoadSucceededDelegate(BundleInfo bundleInfo, object customData);
    public delegate void OnBundleLoadFailedDelegate(BundleInfo bundleInfo, ErrorCode errorCode, string error, object customData);

    /// <summary>
    /// One queued caller: its success and failure callbacks plus its own custom data; either
    /// callback may be null.
    /// </summary>
    struct LoadingRequest
    {
        public OnBundleLoadSucceededDelegate OnSuccess;
        public OnBundleLoadFailedDelegate OnFailure;
        public object CustomData;
    };

    string _id;
    string _tag;
    /// <summary>
    /// Built once in the constructor as the id, followed by the tag separator and the tag when a
    /// tag is present; dependency lists and scene loading refer to a bundle by this name.
    /// </summary>
    string _name;
    /// <summary>
    /// Holds the path without its final extension; the extension is kept separately in
    /// _bundleExtension.
    /// </summary>
    string _bundlePath;
    string _bundleExtension;
    BundleTypes _bundleType;

    int _localVersion = 0;
    long _localSize = 0;
    List<string> _localDependencies = new List<string>();
    List<string> _localTags = new List<string>();
    /// <summary>
    /// Cleared again by SetInfos when no cached file can be found, even if the caller said the
    /// bundle was local.
    /// </summary>
    bool _hasLocalBundle = false;
    /// <summary>
    /// Set only when the cached file is missing at the default path and a bundle provider exists;
    /// _localCachePath then points at the provider's path.
    /// </summary>
    bool _hasBundleProvider = false;

    string _localCachePath;
    bool _isDirectPath;
    bool _isInitialBundle;
    DateTime _lastUsedUTC = DateTime.Now.ToUniversalTime();

    AssetBundle _unityAssetBundle;
    UnityEngine.Object _unityAsset;

    // Use to store downloads on this platform
    WWW _www;
    /// <summary>
    /// Set when LoadFromLocal or Download starts and cleared on each finishing path; while it is
    /// true both entry points refuse to start again.
    /// </summary>
    bool _isLoading = false;

    int _remoteVersion = 0;
    long _remoteSize = 0;
    List<string> _remoteDependencies = new List<string>();
    List<string> _remoteTags = new List<string>();
    /// <summary>
    /// Counts only failed remote downloads; failures while reading the local file are not counted.
    /// </summary>
    int _downloadFailures;
    /// <summary>
    /// Filled by AddLoadingRequest and emptied after a successful load, so each request is answered
    /// by the next success.
    /// </summary>
    List<LoadingRequest> _loadRequests = new List<LoadingRequest>();

    public BundleInfo(string id, string tag, string bundlePath, BundleTypes bundleType, bool directPath, bool isInitialBundle,
        bool local, int version, long size, DateTime lastUsedUTC, List<string> tags, List<string> dependencies)
    {
        _id = id;
        _tag = tag;
        // For example id "menu" with tag "fr" gives a Name of "menu", the separator character,
        // then "fr"; an empty or null tag leaves Name equal to the id.
        _name = id;
        if (!String.IsNullOrEmpty(tag))
        {
            _name += BundleConfig.Instance.TagsDetectionCharacter + tag;
        }

        SetInfos(bundlePath, bundleType, directPath, isInitialBundle, local, version, size, lastUsedUTC, tags, dependencies);
    }

    public string ID { get { return _id; } }
    public string Tag { get { return _tag; } }
    public string Name { get { return _name; } }
    public string BundlePath { get { return _bundlePath; } }
    public string BundleExtension { get { return _bundleExtension; } }
    public BundleTypes BundleType { get { return _bundleType; } }
    public UnityEngine.Object Asset { get { return _unityAsset; } }

    public bool HasLocalBundle { get { return _hasLocalBundle; } }
    public bool HasBundleProvider { get { return _hasBundleProvider; } }

    public bool IsDirectPath { get { return _isDirectPath; } }
    public bool IsInitialAsset { get { return _isInitialBundle; } }
    public string LocalCachePath { get { return _localCachePath; } }
    public DateTime LastUsedUTC { get { return _lastUsedUTC; } }
    
    public int LocalVersion { get { return _localVersion; } internal set { _localVersion = value; } }
    public long LocalSize { get { return _localSize; } set { _localSize = value; } }
    public List<string> LocalDependencies { get { return _localDependencies; } internal set { _localDependencies = value; } }
    public List<string> LocalTags { get { return _localTags; } internal set { _localTags = value; } }

    public bool IsLoaded
    {
        // A bundle counts as loaded when its main asset is held, or, for scenes, when the
        // AssetBundle is held or a provider that does not use normal bundles serves it, since such
        // scenes never get a main asset.
        get { return _unityAsset != null || (BundleType == BundleTypes.Scene && _unityAssetBundle!=null) || (BundleType == BundleTypes.Scene && HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles); }
    }

    public bool IsLoading { get { return _isLoading; } }
    /// <summary>
    /// False before any request starts and after DisposeOfWWWData has released the request.
    /// </summary>
    public bool IsDoneLoading { get { return _www != null && _www.isDone; } }

    public int RemoteVersion { get { return _remoteVersion; } set { _remoteVersion = value; } }
    public long RemoteSize { get { return _remoteSize; } set { _remoteSize = value; } }
    public List<string> RemoteDependencies { get { return _remoteDependencies; } internal set { _remoteDependencies = value; } }
    public List<string> RemoteTags { get { return _remoteTags; } internal set { _remoteTags = value; } }
    public int DownloadFailures { get { return _downloadFailures; } }

    public float DownloadProgress
    {
        // Without an active request the progress is 1 if the bundle is already loaded, otherwise
        // 0.
        get { return _www == null ? (IsLoaded ? 1 : 0) : _www.progress; }
    }

    /// <summary>
    /// The extension is matched without regard to case, with or without a leading dot.
    /// isBundleEncoded is true only for the bundle-encoded extension. bundleExtension is always the
    /// encoded extension of that family, for example ".png" gives ".tx2d", and unknown extensions
    /// give ".na".
    /// </summary>
    public static BundleTypes GetTypeFromExtension(string extension, out bool isBundleEncoded, out string bundleExtension)
    {
        // A null extension throws here. An empty one becomes "." and falls through to the default
        // case.
        extension = extension.ToLowerInvariant();
        if (!extension.StartsWith("."))
            extension = "." + extension;

        // Bundle encoded
        switch (extension)
        {
            // Scenes
            case ".unity3d":
                isBundleEncoded = true;
                bundleExtension = ".unity3d";
                return BundleTypes.Scene;
            case ".unity":
                isBundleEncoded = false;
                bundleExtension = ".unity3d";
                return BundleTypes.Scene;

            // Prefabs
            case ".bundle":
                isBundleEncoded = true;
                bundleExtension = ".bundle";
                return BundleTypes.Prefab;
            case ".prefab":
                isBundleEncoded = false;
                bundleExtension = ".bundle";
                return BundleTypes.Prefab;

            // Textures
            case ".tx2d":
                isBundleEncoded = true;
                bundleExtension = ".tx2d";
                return BundleTypes.Texture2D;

            case ".psd":
            case ".tiff":
            case ".jpg":
            case ".tga":
            case ".png":
            case ".gif":
            case ".bmp":
            case ".iff":
            case ".pict":
                isBundleEncoded = false;
                bundleExtension = ".tx2d";
                return BundleTypes.Texture2D;

            // Sound
            case ".audio":
                isBundleEncoded = true;
                bundleExtension = ".audio";
                return BundleTypes.Audio;
            case ".aiff":
            case ".wav":
            case ".mp3":
            case ".ogg":
                isBundleEncoded = false;
                bundleExtension = ".audio";
                return BundleTypes.Audio;

            // Tracker
            case ".tracker":
                isBundleEncoded = true;
                bundleExtension = ".tracker";
                return BundleTypes.Tracker;
            case ".xm":
            case ".mod":
            case ".it":
            case ".s3m":
                isBundleEncoded = false;
                bundleExtension = ".tracker";
                return BundleTypes.Tracker;

            // Mesh
            case ".mesh":
                isBundleEncoded = true;
                bundleExtension = ".mesh";
                return BundleTypes.Mesh;
            case ".fbx":
            case ".dae":
            case ".3ds":
            case ".dxf":
            case ".obj":
            case ".ma":
            case ".mb":
            case ".c4d":
            case ".max":
            case ".jas":
            case ".lxo":
            case ".blend":
                isBundleEncoded = false;
                bundleExtension = ".mesh";
                return BundleTypes.Mesh;

            // Material
            case ".material":
                isBundleEncoded = true;
                bundleExtension = ".material";
                return BundleTypes.Material;
            case ".mat":
                isBundleEncoded = false;
                bundleExtension = ".material";
                return BundleTypes.Material;

            // SetInfos passes string.Empty for paths without a dot, so such bundles get
            // NotAvailable and ".na" from here.
            default:
                isBundleEncoded = false;
                bundleExtension = ".na";
                return BundleTypes.NotAvailable;
        }
    }


    internal void SetInfos(string bundlePath, BundleTypes bundleType, bool isDirectPath, bool isInitialBundle, bool local, int version, long size, DateTime lastUsedUTC, List<string> tags, List<string> dependencies)
    {
        // Splits at the last dot, so "ui/menu.bundle" gives _bundlePath "ui/menu" and
        // _bundleExtension ".bundle"; "ui/menu" keeps the whole path and an empty extension.
        int index = bundlePath.LastIndexOf('.');
        if (index != -1)
        {
            _bundlePath = bundlePath.Substring(0, index);
            _bundleExtension = Path.GetExtension(bundlePath);
        }
        else
        {
            _bundlePath = bundlePath;
            _bundleExtension = string.Empty;
        }
        
        
        _bundleType = bundleType;
        // A direct path is used as given. Otherwise the cache path rebuilds the relative path
        // under the persistent data folder, so "ui/menu.bundle" becomes persistentDataPath, the
        // cache folder name, then "ui/menu.bundle", joined with '/'.
        if (isDirectPath)
        {
            _localCachePath = bundlePath;
        }
        else
        {
            _localCachePath = Application.persistentDataPath + '/' + BundleConfig.Instance.BundlesCacheFolder + '/' + BundlePath + BundleExtension;
        }

        // Only the local branch updates the direct-path and initial flags and the last-used time;
        // a remote entry leaves them at their earlier values and fills just the remote fields.
        if (local)
        {
            _hasLocalBundle = true;
            _lastUsedUTC = lastUsedUTC;
            _isDirectPath = isDirectPath;
            _isInitialBundle = isInitialBundle;
            _localTags = tags;
            _localDependencies = dependencies;
            _localSize = size;
            _localVersion = version;
            // Initial bundles are read from Resources and never looked up on disk, so their local
            // state is kept as given.
            if (!_isInitialBundle)
            {
                // When the default cache file is missing, the provider's path for the original
                // bundle path replaces it, if a provider exists.
                if (!File.Exists(LocalCachePath))
                {
                    if (BundleLibrary.BundleProvider != null)
                    {
                        _localCachePath = BundleLibrary.BundleProvider.GetPath(bundlePath);
                        _hasBundleProvider = true;
                    }
                }

                // If neither the cache nor the provider path exists, the entry stops counting as
                // local and its size and version drop to 0.
                if (!File.Exists(LocalCachePath))
                {
                    if (BundleConfig.Instance.IsVerbose)
                        Debug.Log("Could not find cached asset at: " + LocalCachePath);

                    _hasLocalBundle = false;
                    _hasBundleProvider = false;
                    _localSize = 0;
                    _localVersion = 0;
                }
                else if (_localSize == 0)
                {
                    _localSize = new FileInfo(LocalCachePath).Length;
                }
            }
        }
        else
        {
            _remoteTags = tags;
            _remoteDependencies = dependencies;
            _remoteSize = size;
            _remoteVersion = version;
        }

        bool isBundleEncoded = false;
        string encodedExtension = string.Empty;
        // The extension always sets isBundleEncoded; its type is used only when no type was passed
        // in.
        BundleTypes fileExtensionType = GetTypeFromExtension(_bundleExtension, out isBundleEncoded, out encodedExtension);

        // bundleType will be 0 is value not explicitly set.
        if (_bundleType == BundleTypes.NotAvailable)
        {
            _bundleType = fileExtensionType;
        }

        // A raw source format such as "logo.png" on a non-initial bundle becomes NotAvailable,
        // even if Texture2D was passed in, unless a provider that does not use normal bundles
        // serves it.
        if (!_isInitialBundle && !isBundleEncoded)
        {
            // Only use the special libraries for retrieving assets if is not set to NormalBundles
            if (!HasBundleProvider || BundleLibrary.BundleProvider.IsNormalBundles)
            {
                // We don't deal to any other format than the ones supported via 'bundle encoding'
                _bundleType = BundleTypes.NotAvailable;
            }
        }
    }

    public void WipeLocalAsset()
    {
        // Keeps dependencies and initial (Resources) bundles on disk.
        WipeLocalAsset(false, false);
    }

    public void WipeLocalAsset(bool wipeDependencies, bool deleteEvenInitial)
    {
        // Each dependency is wiped recursively, with the same flags, only when
        // IsADependencyOnALocalBundle returns false for it; unknown names are skipped.
        if (wipeDependencies)
        {
            foreach (string bundle in _localDependencies)
            {
                BundleInfo assetDependency = BundleLibrary.Instance.GetBundleInfo(bundle, true);
                if (assetDependency != null)
                {
                    if (!assetDependency.IsADependencyOnALocalBundle())
                    {
                        assetDependency.WipeLocalAsset(true, deleteEvenInitial);
                    }
                }
            }
        }

        // Unloading comes before the initial-asset check, so even a protected initial bundle is
        // released from memory, including the objects loaded from it.
        UnloadBundle(true);

        // Safe assets are those in the Reaources folder that shouldn't be deleted
        if (IsInitialAsset && !deleteEvenInitial)
            return;

        // Without a provider the cached file is deleted here. With one, the provider's WipeAsset
        // result decides whether the local state below is reset, and a false result leaves it as
        // it was.
        if (!HasBundleProvider)
        {
            if (File.Exists(LocalCachePath))
                File.Delete(LocalCachePath);
        }

        // Alert that the asset was wiped
        if (!HasBundleProvider || BundleLibrary.BundleProvider.WipeAsset(BundlePath))
        {
            _hasLocalBundle = false;
            _localVersion = 0;
            _localSize = 0;
            // The last-used time is reset to the minimum DateTime value.
            _lastUsedUTC = new DateTime(0);
        }
    }

    public void UnloadBundle(bool unloadAllLoadedObjects)
    {
        // Does nothing when no AssetBundle is held; an asset obtained from a provider without an
        // AssetBundle stays in _unityAsset.
        if (_unityAssetBundle != null)
        {
            _unityAsset = null;
            _unityAssetBundle.Unload(unloadAllLoadedObjects);
            _unityAssetBundle = null;
        }
    }
    
    public bool IsADependencyOnALocalBundle()
    {
        // Scans the bundle entries of every platform dictionary and matches by Name, so the tag is
        // part of the match; any bundle with a local copy counts, this one included.
        foreach (KeyValuePair<string, BundleLibrary.BundleDictionary> platformBundles in BundleLibrary.Instance.BundleInfos)
        {
            foreach (KeyValuePair<string, BundleInfo> bundlePair in platformBundles.Value)
            {
                BundleInfo bundleInfo = bundlePair.Value;
                if (bundleInfo.HasLocalBundle && bundleInfo.LocalDependencies.Contains(Name))
                    return true;
            }
        }
        return false;
    }

    public void LoadLevel()
    {
        // Does nothing unless the bundle is loaded and is a scene.
        if (IsLoaded && BundleType == BundleTypes.Scene)
        {
            // Only use the special libraries for retrieving assets if is not 'NormalBundles'
            if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
            {
                // The provider is given the path with its extension, while the Unity call below
                // uses Name as the scene name.
                BundleLibrary.BundleProvider.LoadScene(BundlePath + BundleExtension);
            }
            else
            {
                Application.LoadLevel(Name);
            }
        }
    }

    public void LoadLevelAdditive()
    {
        if (IsLoaded && BundleType == BundleTypes.Scene)
        {
            // Only use the special libraries for retrieving assets if is not 'NormalBundles'
            if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
            {
                BundleLibrary.BundleProvider.LoadSceneAdditive(BundlePath + BundleExtension);
            }
            else
            {
                Application.LoadLevelAdditive(Name);
            }
        }
    }
    
    public void AddLoadingRequest(OnBundleLoadSucceededDelegate onSuccess, OnBundleLoadFailedDelegate onFailure, object customData)
    {
        // Requests are only stored here; they run when a later load succeeds or fails, so they
        // should be added before LoadFromLocal or Download is started.
        LoadingRequest loadingRequest = new LoadingRequest();
        loadingRequest.OnSuccess = onSuccess;
        loadingRequest.OnFailure = onFailure;
        loadingRequest.CustomData = customData;
        _loadRequests.Add(loadingRequest);
    }

    public IEnumerable<BundleInfo> GetDependenciesToDownload(bool updateIfAvailable, bool localAssetFirst)
    {
        // Lazy depth-first walk over the remote dependency list: each dependency's own missing
        // dependencies are yielded before the dependency itself.
        foreach (string dependency in RemoteDependencies)
        {
            BundleInfo assetInfoDependency = BundleLibrary.Instance.GetBundleInfo(dependency, localAssetFirst);
            // Unknown dependencies and those served by a provider are skipped, and so are their
            // sub-dependencies.
            if (assetInfoDependency != null && !assetInfoDependency.HasBundleProvider)// don't download if it has bundle provider
            {
                // or are not ready or need to be updated
                if (!assetInfoDependency.HasLocalBundle || (updateIfAvailable && assetInfoDependency.LocalVersion < assetInfoDependency.RemoteVersion))
                {
                    // Resolve sub dependencies
                    foreach (BundleInfo subAssetInfo in assetInfoDependency.GetDependenciesToDownload(updateIfAvailable, localAssetFirst))
                    {
                        yield return subAssetInfo;
                    }
                    yield return assetInfoDependency;
                }
            }
        }
    }

    public long GetDependenciesToDownloadSize(bool updateIfAvailable, bool localAssetFirst)
    {
        long totalSize = 0;
        foreach (BundleInfo dependency in GetDependenciesToDownload(updateIfAvailable, localAssetFirst))
        {
            // Adds up the remote sizes of the bundles yielded by GetDependenciesToDownload, in the
            // same walk order.
            totalSize += dependency.RemoteSize;
        }
        return totalSize;
    }

    public int CalculateBundleTagWeight()
    {
        int weight = 0;
        string language = BundleConfig.Instance.CurrentLanguage.ToString();
        string iDeviceGen = BundleConfig.Instance.CurrentiDeviceGeneration.ToString();
        // The resolution tag is compared as width, delimiter, height, for example "1024", the
        // delimiter, then "768".
        string resolution = BundleConfig.Instance.CurrentResolutionWidth.ToString() + BundleTags.kResolutionDelimiter + BundleConfig.Instance.CurrentResolutionHeight.ToString();

        // Each tag earns the weight of the first category it matches in this chain, so a tag equal
        // to both the language and a user tag is counted only as language.
        foreach (string tag in _localTags)
        {
            if (tag == BundleConfig.Instance.RetinaTag)
            {
                if (BundleConfig.Instance.CurrentRetinaDisplay)
                {
                    weight += BundleConfig.Instance.WeightOfRetinaDisplay;
                }
                else if (BundleConfig.Instance.CurrentRetinaDisplayConstrained)
                {
                    // On a non-retina device, a retina-tagged bundle is rejected with int.MinValue
                    // when retina is constrained; when it is not constrained the tag simply adds
                    // nothing.
                    return int.MinValue;
                }
            }
            else if (tag == language)
            {
                weight += BundleConfig.Instance.WeightOfLanguage;
            }
            else if (BundleConfig.Instance.CurrentiDeviceGeneration != BundleTags.iDeviceGeneration.Unknown && tag == iDeviceGen)
            {
                weight += BundleConfig.Instance.WeightOfiDeviceGeneration;
            }
            else if (tag == resolution)
            {
                weight += BundleConfig.Instance.WeightOfResolution;
            }
            else if (BundleConfig.Instance.CurrentTags.Contains(tag) && BundleConfig.Instance.WeightOfTags.ContainsKey(tag))
            {
                // User defined weights
                weight += BundleConfig.Instance.WeightOfTags[tag];
            }
        }

        // Decrease the score if it does not match a Retina configuration.
        if (!_localTags.Contains(BundleConfig.Instance.RetinaTag))
        {
            if (!BundleConfig.Instance.CurrentRetinaDisplay)
            {
                weight += BundleConfig.Instance.WeightOfRetinaDisplay;
            }
            else if (BundleConfig.Instance.CurrentRetinaDisplayConstrained)
            {
                return int.MinValue;
            }
        }

        return weight;
    }

    public UnityBundleDictionary.Entry GenerateBundleDictionaryInfo()
    {
        // Describes the local state only; the remote version and size are not written.
        UnityBundleDictionary.Entry entry = new UnityBundleDictionary.Entry();
        entry.ID = _id;
        entry.Tag = _tag;
        entry.Path = _bundlePath + _bundleExtension;
        entry.BundleType = _bundleType;
        entry.Version = _localVersion;
        entry.AssetFileSize = _localSize;
        entry.LastUsed = _lastUsedUTC;
        entry.LastAssetModification = new DateTime(0);
        entry.IsDirectPath = _isDirectPath;
        entry.IsInitialBundle = _isInitialBundle;
        
        // The dependency and tag lists are copied into new lists, so later changes to this
        // bundle's lists do not reach the entry.
        entry.Dependencies = new List<string>();
        entry.Dependencies.AddRange(LocalDependencies);
        
        entry.Tags = new List<string>();
        entry.Tags.AddRange(LocalTags);

        return entry;
    }


    internal IEnumerator LoadFromLocal()
    {
        // A repeated call only logs a warning; requests queued meanwhile wait for the load already
        // running.
        if (IsLoading || IsLoaded)
        {
            Debug.LogWarning("Spamming call to AssetBundleDownload.Init() for bundle:" + Name + " if you want to reset it, reallocate it with new.");
            yield break;
        }

        // Flag to avoid spamming and indicate we are trying to load this bundle
        _isLoading = true;

        if (BundleConfig.Instance.IsVerbose)
            Debug.Log("Loading: " + Name + (_isInitialBundle ? " resources folder: " + BundlePath : (" url: file:///" + LocalCachePath)));

        // Only use the special libraries for retrieving assets if is not 'NormalBundles'
        if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
        {
            // Wait until dependency is downloaded
            while(!LoadDependencies(true))
            {
                yield return null;
            }
            
            // Scenes get no asset here; IsLoaded counts them as loaded through the provider
            // clause.
            if (BundleType != BundleTypes.Scene)
                _unityAsset = BundleLibrary.BundleProvider.LoadAsset(BundlePath, BundleExtension);

            _lastUsedUTC = DateTime.Now.ToUniversalTime();
            _isLoading = false;

            CallSuccessDelegates();
            _loadRequests.Clear();
        }
        else
        {
            // When platform is initial asset load from resource folder
            if (_isInitialBundle)
            {
                // Resources paths take no extension, so the bundle is read as a TextAsset from the
                // initial output folder joined with BundlePath.
                string file = BundleConfig.Instance.InitialBundlesOutputFolder + '/' + BundlePath;

                TextAsset textAsset = Resources.Load(file) as TextAsset;
                if (textAsset == null)
                {
                    _isLoading = false;

                    CallFailureDelegates(ErrorCode.BundleLoadError, "Could not load resources file at: " + file);
                    yield break;
                }

                AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(textAsset.bytes);
                while (!request.isDone)
                {
                    yield return null;
                }

                // GetAssetFromAssetBundle clears _isLoading on success and on failure.
                if (!GetAssetFromAssetBundle(request.assetBundle))
                {
                    _isLoading = false;

                    CallFailureDelegates(ErrorCode.BundleLoadError, "Could not load resources file (broken bundle) at: " + file);
                    yield break;
                }
                else
                {
                    CallSuccessDelegates();
                    _loadRequests.Clear();
                }
            }
            else
            {
                // Ensure the asset is available/downloaded/complete
                if (!File.Exists(LocalCachePath))
                {
                    _isLoading = false;

                    CallFailureDelegates(ErrorCode.CannotFindBundleLocally, "Couldn't find asset at: " + LocalCachePath);
                    yield break;
                }

                // Reads the cached file through a file URL with localURL true, so dependencies are
                // resolved from local data and nothing is committed or saved.
                foreach (object loadingYield in DownloadURL("file:///" + LocalCachePath, true, false))
                {
                    yield return loadingYield;
                }
            }
        }
    }

    internal IEnumerator Download(bool commitRemoteToLocal)
    {
        // Like LoadFromLocal, a repeated call only logs a warning.
        if (IsLoading || IsLoaded)
        {
            Debug.LogWarning("Spamming call to AssetBundleDownload.Init() for bundle:" + Name + " if you want to reset it, reallocate it with new.");
            yield break;
        }

        if (String.IsNullOrEmpty(BundleConfig.Instance.BundlePath))
        {
            Debug.LogWarning("Bundle path not set for current platform: " + Application.platform);
            yield break;
        }

        // Flag to avoid spamming and indicate we are trying to load this bundle
        _isLoading = true;

        // For example BundlePath "ui/menu", extension ".bundle" and remote version 3 give the base
        // path, '/', then "ui/menu.3.bundle"; version 0 gives "ui/menu.bundle".
        string url = BundleConfig.Instance.BundlePath + '/' + BundlePath;

        // Append version if it has a positive number, this versioning allows for cache busting.
        if (_remoteVersion != 0)
            url += "." + _remoteVersion;

        url += _bundleExtension;

        // System.Uri needs an absolute URI here and throws otherwise; AbsoluteUri returns the
        // escaped form.
        url = new System.Uri(url).AbsoluteUri;

        if (BundleConfig.Instance.IsVerbose)
            Debug.Log("Loading: " + Name + " url: " + url);

        foreach (object loadingYield in DownloadURL(url, false, commitRemoteToLocal))
        {
            yield return loadingYield;
        }
    }

    internal void CommitRemoteToLocal()
    {
        if (_www != null)
        {
            // Implicit wipe of current version; the bundle just taken from the download stays loaded
            AssetBundle downloaded = _unityAssetBundle;
            _unityAssetBundle = null;
            WipeLocalAsset();
            _unityAssetBundle = downloaded;

            // Commit to disk remote version info
            _localVersion = _remoteVersion;
            // The local size is taken from the downloaded byte count, not from RemoteSize.
            _localSize = _www.bytes.Length;
            // The local lists now refer to the same list objects as the remote ones; they are not
            // copied.
            _localDependencies = _remoteDependencies;
            _localTags = _remoteTags;

            // Indicates that the asset is valid
            _hasLocalBundle = true;
        }
    }

    /// <summary>
    /// Needs _www to still hold its data, so it has to run before DisposeOfWWWData.
    /// </summary>
    internal void SaveBundleToLocalCache()
    {
        if (_www != null)
        {
            string localPath = LocalCachePath;
            if (BundleConfig.Instance.IsVerbose)
                Debug.Log("Saving to local cache " + localPath);

            // Ensure directory is present
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));

            // Save bundle to disk
            File.WriteAllBytes(localPath, _www.bytes);
        }
    }

    /// <summary>
    /// Returns false when no request is held, for example after DisposeOfWWWData.
    /// </summary>
    internal bool GetAssetFromWWW()
    {
        if (_www != null)
        {
            return GetAssetFromAssetBundle(_www.assetBundle);
        }
        return false;
    }

    internal bool GetAssetFromAssetBundle(AssetBundle assetBundle)
    {
        try
        {
            _unityAssetBundle = assetBundle;
            // LoadAll runs before mainAsset is read; any exception, including a null bundle, is
            // caught and reported as false with all load state cleared.
            _unityAssetBundle.LoadAll();

            _unityAsset = _unityAssetBundle.mainAsset;
        }
        catch (Exception e)
        {
            Debug.LogError("Failure loading: " + Name + " " + e.Message);
            _unityAssetBundle = null;
            _unityAsset = null;
            _isLoading = false;

            return false;
        }

        // Both outcomes clear _isLoading, so the caller does not need to reset it.
        _lastUsedUTC = DateTime.Now.ToUniversalTime();
        _isLoading = false;

        return true;
    }

    // Dispose of assets to save on memory
    internal void DisposeOfWWWData()
    {
        // Also clears _isLoading so a later load can start; does nothing when no request is held.
        if (_www != null)
        {
            _isLoading = false;
            _www.Dispose();
            _www = null;
        }
    }

    IEnumerable DownloadURL(string assetURL, bool localURL, bool commitRemoteToLocal)
    {
        // Wait until dependency is downloaded
        while(!LoadDependencies(localURL))
        {
            // Each frame this yields null until LoadDependencies reports that every dependency is
            // loaded; it also starts loads for dependencies that are missing.
            yield return null;
        }

        _www = new WWW(assetURL);

        // Yielding the WWW lets the coroutine runner resume only after the request has finished.
        yield return _www;

        // On a request error the failure callbacks run, remote failures are counted, and the
        // request is released; the queued requests stay in the list.
        if (_www.error != null)
        {
            CallFailureDelegates(ErrorCode.WWWError, "DebugLogWWWError, www.error='" + _www.error + "' file=" + assetURL);
            if (!localURL)
                _downloadFailures++;

            _isLoading = false;
            _www.Dispose();
            _www = null;

            yield break;
        }

        AssetBundleRequest request = null;
        try
        {
            // Loads the object named by the file part of Name without its extension, so "ui/menu"
            // looks for "menu" as a GameObject; the request is awaited below, but its result is
            // never read.
            request = _www.assetBundle.LoadAsync(Path.GetFileNameWithoutExtension(Name), typeof(GameObject));
        }
        catch(Exception e)
        {
            CallFailureDelegates(ErrorCode.BundleLoadError, "DebugLogWWWError, www.error='" + e.Message + "'");
            if (!localURL)
                _downloadFailures++;

            _isLoading = false;
            _www.Dispose();
            _www = null;

            yield break;
        }

        yield return request;

        // A local read always takes the asset, answers the requests and then releases the WWW
        // data.
        if(localURL)
        {
            if(!GetAssetFromWWW())
            {
                CallFailureDelegates(ErrorCode.BundleLoadError, "Error");
                DisposeOfWWWData();
                _isLoading = false;
                yield break;
            }

            CallSuccessDelegates();
            _loadRequests.Clear();
            DisposeOfWWWData();
        }
        else
        {
            // Save assets to disk
            if (commitRemoteToLocal)
            {
                if (!GetAssetFromWWW())
                {
                    CallFailureDelegates(ErrorCode.BundleLoadError, "Error");
                    DisposeOfWWWData();
                    _isLoading = false;
                    yield break;
                }
                CommitRemoteToLocal();
            }
        
            CallSuccessDelegates();
            _loadRequests.Clear();

            // Saving to disk must be done after callback to give a chance to the developer to decrypt the data and save correctly.
            if (commitRemoteToLocal)
            {
                SaveBundleToLocalCache();
                DisposeOfWWWData();
            }
        }
    }

    void CallSuccessDelegates()
    {
        // An exception in one callback is logged and does not stop the others; the list is not
        // cleared here.
        foreach (LoadingRequest loadingRequest in _loadRequests)
        {
            if (loadingRequest.OnSuccess != null)
            {
                try
                {
                    loadingRequest.OnSuccess(this, loadingRequest.CustomData);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }

    void CallFailureDelegates(ErrorCode errorCode, string error)
    {
        // Failure callbacks run in queue order; when none is set the error is logged as a warning
        // so it is not lost.
        bool hadAtLestOne = false;
        foreach (LoadingRequest loadingRequest in _loadRequests)
        {
            if (loadingRequest.OnFailure != null)
            {
                hadAtLestOne = true;
                try
                {
                    loadingRequest.OnFailure(this, errorCode, error, loadingRequest.CustomData);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        if (!hadAtLestOne)
            Debug.LogWarning("Error: " + errorCode + " msg: " + error);
    }

    bool LoadDependencies(bool local)
    {
        // Local loads follow the local dependency list and downloads follow the remote one.
        List<string> dependencies = local?LocalDependencies:RemoteDependencies;
        foreach (string bundle in dependencies)
        {
            BundleInfo assetDependency = BundleLibrary.Instance.GetBundleInfo(bundle, local);
            if (assetDependency == null)
            {
                // A dependency that cannot be found is logged and then treated as satisfied.
                Debug.LogError("Could not find dependency: " + bundle);
                continue;
            }

            // Nested dependencies are checked first, so the deepest unloaded bundle starts loading
            // before its parents.
            if (!assetDependency.LoadDependencies(local))
                return false;

            // Start a load only if it is neither loaded nor already loading; another request may be
            // downloading it.
            if (!assetDependency.IsLoaded)
            {
                // Loading starts only for a remote walk, or when the dependency has a local copy;
                // in local mode a dependency without one is not started here, yet the method still
                // returns false while it is unloaded.
                if (!local || assetDependency.HasLocalBundle)
                {
                    if (!assetDependency.IsLoading)
                    {
                        BundleDownloadManager.Instance.LoadBundle(assetDependency.Name, false, null, null, null);
                    }
                }
                // Returns at the first unloaded dependency, so dependencies are started one at a
                // time in list order across successive polls.
                return false;
            }
        }

        // True only when every dependency that was found, and its own dependencies, are loaded.
        return true;
    }
}
