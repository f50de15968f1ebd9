/*
 * Holds the bundle system's settings as a single, lazily created instance. The constructor loads a
 * UnityBundleConfig asset from Resources, or a blank default when it is absent. It caches the
 * remote path for the running platform and the per-tag weights, then fills the current device tags
 * from the system language, screen size and platform. Most properties read straight from the
 * loaded asset. BundlePath, WeightOfTags and CurrentTags return the cached copies instead, and
 * callers can overwrite the Current* values after construction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

////////////////////////////////////////////////////////////

public class BundleConfig
{
	private UnityBundleConfig _config;
	/// <summary>
	/// Stays empty when BundleRemotePaths has no entry for the running platform.
	/// </summary>
	private string _cachedBundlesPath = string.Empty; // Runtime will pick the value of current platform
	/// <summary>
	/// Built from the asset's TagWeight list; a tag listed twice keeps the weight of its last
	/// entry.
	/// </summary>
	private Dictionary<string, int> _cachedTagWeights = new Dictionary<string, int>();
	private List<string> _currentTags = new List<string>();

	/// <summary>
	/// Runs once, on the first read of Instance, so screen size and language are sampled at that
	/// moment; later changes are only picked up if SetDefaultTags is called again.
	/// </summary>
	private BundleConfig()
	{
		LoadConfiguration();

		SetDefaultTags();
	}

	private static BundleConfig _instance = null;
	public UnityBundleConfig.VersioningSystems VersioningSystem { get { return _config.VersioningSystem; } }
	public int ConfigVersion { get { return _config.Version; } }
	public bool IsRetinaInEditor { get { return _config.IsRetinaInEditor; } }
	public bool UseRemoteDictionary { get { return _config.UseRemoteDictionary; } }
	public bool UseUnityProject { get { return _config.UseUnityProject; } }
	public bool IsVerbose { get { return _config.IsVerbose; } }
	public bool UseTagsInFilename { get { return _config.UseTagsInFilename; } }
	public string RetinaTag { get { return _config.RetinaTag; } }
	public int WeightOfRetinaDisplay { get { return _config.WeightOfRetinaDisplay; } }
	public int WeightOfLanguage { get { return _config.WeightOfLanguage; } }
	public int WeightOfiDeviceGeneration { get { return _config.WeightOfiDeviceGeneration; } }
	public int WeightOfResolution { get { return _config.WeightOfResolution; } }
	public Dictionary<string, int> WeightOfTags { get { return _cachedTagWeights; } }
	public int WeightOfOtherTags { get { return _config.WeightOfOtherTags; } }
	public float DownloadRetryDelay { get { return _config.DownloadRetryDelay; } }
	public int DownloadMaxNumRetries { get { return _config.DownloadMaxNumRetries; } }
	public string BundlePath { get { return _cachedBundlesPath; } } // Reference this one only. The other keeps the full list of platforms
	public string BundlesSourceFolder { get { return _config.BundlesSourceFolder; } }
	public string BundlesArtifactsFolder { get { return _config.BundlesArtifactsFolder; } }
	public string BundlesOutputFolder { get { return _config.BundlesOutputFolder; } }
	public string BundlesCacheFolder { get { return _config.BundlesCacheFolder; } }
	public string BundlesDictionaryName { get { return _config.BundlesDictionaryName; } }

	public string InitialBundlesSourceFolder { get { return _config.InitialBundlesSourceFolder; } }
	public string InitialBundlesDictionaryName { get { return _config.InitialBundlesDictionaryName; } }
	public string InitialBundlesOutputFolder { get { return _config.InitialBundlesOutputFolder; } }
	
	/// <summary>
	/// Only the first character of the configured string is used.
	/// </summary>
	public char TagsDetectionCharacter { get { return _config.TagsDetectionCharacter[0]; } }
	public string P4Port { get { return _config.P4Port; } }
	public string P4User { get { return _config.P4User; } }
	public string P4Password { get { return _config.P4Password; } }
	public string P4Path { get { return _config.P4Path; } }

	// Setting Tags
	public bool CurrentRetinaDisplay { get; set; }
	public bool CurrentRetinaDisplayConstrained { get; set; }
	public Locales.Code CurrentLanguage { get; set; }
	public BundleTags.iDeviceGeneration CurrentiDeviceGeneration { get; set; }
	public List<string> CurrentTags { get { return _currentTags; } }
	public int CurrentResolutionWidth { get; set; }
	public int CurrentResolutionHeight { get; set; }

	/// <summary>
	/// Created on first access, and every later read returns the same object, so the configuration
	/// asset is loaded once per instance.
	/// </summary>
	public static BundleConfig Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BundleConfig();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Can be called again to resample language and screen size. CurrentRetinaDisplay is only set
	/// to true here, and only on IPhonePlayer; on other platforms it keeps its previous value,
	/// which is false on a fresh instance. CurrentTags is left untouched.
	/// </summary>
	public void SetDefaultTags()
	{
		CurrentRetinaDisplayConstrained 	= false;
		CurrentLanguage 					= Locales.FromSystemLanguage(Application.systemLanguage);
		CurrentResolutionWidth				= Screen.width;
		CurrentResolutionHeight				= Screen.height;

		CurrentiDeviceGeneration			= BundleTags.iDeviceGeneration.Unknown;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			CurrentRetinaDisplay	= true;
		}
	}

	private void LoadConfiguration()
	{
        // The as-cast yields null both when the asset is missing and when it has another type, and
        // both cases fall back to a default instance.
        _config = Resources.Load("Services/BundleManager") as UnityBundleConfig;

		// Make sure the configuration is valid
		if (_config == null)
		{
			// Create a default configuration
			_config = ScriptableObject.CreateInstance<UnityBundleConfig>();
		}

		// Setup the platform info
		RuntimePlatform currentPlatform = Application.platform;
		// The first entry whose Platform matches wins, and later matches are ignored.
		foreach (var item in _config.BundleRemotePaths)
		{
			if (item.Platform == currentPlatform)
			{
				_cachedBundlesPath = item.Path;
				break;
			}
		}

		// Cache the tag weights
		foreach (UnityBundleConfig.TagWeight item in _config.WeightOfTags)
		{
			_cachedTagWeights[item.Tag] = item.Weight;
		}
	}
}
