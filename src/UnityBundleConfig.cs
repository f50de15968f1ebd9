using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings of the bundle system, kept as the Resources asset "Services/BundleManager". The field
/// initializers are the settings of a default instance: no remote path and no remote dictionary.
/// </summary>
public class UnityBundleConfig : ScriptableObject
{
	public enum VersioningSystems
	{
		None
	}

	[System.Serializable]
	public class TagWeight
	{
		public string Tag;
		public int Weight;
	}

	/// <summary>
	/// Base URL of the bundles (and of the remote dictionary) for one platform.
	/// </summary>
	[System.Serializable]
	public class BundleRemotePath
	{
		public RuntimePlatform Platform;
		public string Path;
	}

	public int Version = 1;
	public VersioningSystems VersioningSystem = VersioningSystems.None;
	public bool IsRetinaInEditor;
	public bool UseRemoteDictionary;
	public bool UseUnityProject;
	public bool IsVerbose;
	public bool UseTagsInFilename = true;

	/// <summary>
	/// Only the first character is used: it separates a bundle's name from its tags, as in
	/// "Atlas_MainMenu+hd".
	/// </summary>
	public string TagsDetectionCharacter = "+";
	public string RetinaTag = "hd";

	public int WeightOfRetinaDisplay = 8;
	public int WeightOfLanguage = 4;
	public int WeightOfiDeviceGeneration = 2;
	public int WeightOfResolution = 2;
	public int WeightOfOtherTags = 1;
	public List<TagWeight> WeightOfTags = new List<TagWeight>();

	public float DownloadRetryDelay = 1f;
	public int DownloadMaxNumRetries = 3;
	public List<BundleRemotePath> BundleRemotePaths = new List<BundleRemotePath>();

	public string BundlesSourceFolder = "Bundles";
	public string BundlesArtifactsFolder = "BundlesArtifacts";
	public string BundlesOutputFolder = "BundlesOutput";
	/// <summary>
	/// Under persistentDataPath; holds the downloaded bundles and the local dictionary.
	/// </summary>
	public string BundlesCacheFolder = "Bundles";
	public string BundlesDictionaryName = "BundleDictionary.xml";

	public string InitialBundlesSourceFolder = "InitialBundles";
	public string InitialBundlesDictionaryName = "InitialBundleDictionary";
	/// <summary>
	/// Under Resources; holds the bundles shipped with the game.
	/// </summary>
	public string InitialBundlesOutputFolder = "InitialBundles";

	public string P4Port = string.Empty;
	public string P4User = string.Empty;
	public string P4Password = string.Empty;
	public string P4Path = string.Empty;
}
