using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Knows every bundle by ID, each with its tagged variants ("Atlas_MainMenu", "Atlas_MainMenu+hd").
/// The bundles on the device are listed in the local dictionary (BundlesDictionaryName in the cache
/// folder), read when the library wakes and saved when one is added and when the application
/// pauses or quits. With UseRemoteDictionary, the dictionary at the remote path adds the bundles
/// that can be downloaded, and a cached bundle older than its remote version is downloaded again at
/// once.
/// </summary>
public class BundleLibrary : UnityService<BundleLibrary>
{
	public class BundleDictionary : Dictionary<string, BundleInfo>
	{
	}

	/// <summary>
	/// Nothing in the game installs one; every use checks for it.
	/// </summary>
	public static IBundleProvider BundleProvider { get; }

	private Dictionary<string, BundleDictionary> _bundleInfos = new Dictionary<string, BundleDictionary>();

	/// <summary>
	/// By bundle ID, then by tagged name.
	/// </summary>
	public Dictionary<string, BundleDictionary> BundleInfos { get { return _bundleInfos; } }

	public bool LocalBundleDictionaryLoaded { get; private set; }

	/// <summary>
	/// Set once the download of the remote dictionary has ended, whether it worked or not.
	/// </summary>
	public bool RemoteBundleDictionaryDownloaded { get; private set; }

	private static string LocalDictionaryPath
	{
		get { return Application.persistentDataPath + '/' + BundleConfig.Instance.BundlesCacheFolder + '/' + BundleConfig.Instance.BundlesDictionaryName; }
	}

	void Awake()
	{
		if (File.Exists(LocalDictionaryPath))
		{
			foreach (UnityBundleDictionary.Entry entry in Parse(File.ReadAllBytes(LocalDictionaryPath)).Entries)
			{
				Add(new BundleInfo(entry.ID, entry.Tag, entry.Path, entry.BundleType, entry.IsDirectPath, entry.IsInitialBundle, true, entry.Version, entry.AssetFileSize, entry.LastUsed, entry.Tags, entry.Dependencies));
			}
		}
		LocalBundleDictionaryLoaded = true;
	}

	public override void Start()
	{
		if (BundleConfig.Instance.UseRemoteDictionary)
		{
			StartCoroutine(DownloadRemoteDictionary());
		}
	}

	public override void OnApplicationPauseOrQuit()
	{
		SaveLocalDictionary();
	}

	/// <summary>
	/// A tagged name gives that variant. A bare ID gives the variant that suits the device best by
	/// BundleInfo.CalculateBundleTagWeight, leaving out the ones it rules out; with
	/// localAssetFirst, a variant on the device comes before any other.
	/// </summary>
	public BundleInfo GetBundleInfo(string bundleName, bool localAssetFirst = false)
	{
		int tagIndex = bundleName.IndexOf(BundleConfig.Instance.TagsDetectionCharacter);
		BundleDictionary variants;
		BundleInfo best = null;
		if (!_bundleInfos.TryGetValue(tagIndex < 0 ? bundleName : bundleName.Substring(0, tagIndex), out variants))
		{
			return null;
		}
		if (tagIndex >= 0)
		{
			variants.TryGetValue(bundleName, out best);
			return best;
		}

		int bestWeight = 0;
		foreach (BundleInfo info in variants.Values)
		{
			int weight = info.CalculateBundleTagWeight();
			if (weight == int.MinValue)
			{
				continue;
			}
			if (best == null || (localAssetFirst && info.HasLocalBundle != best.HasLocalBundle ? info.HasLocalBundle : weight > bestWeight))
			{
				best = info;
				bestWeight = weight;
			}
		}
		return best;
	}

	/// <summary>
	/// Records a bundle file delivered outside the library (by AMPS), at its own full path; tags
	/// are separated by the tag character.
	/// </summary>
	public void AddLocalBundleInfo(string fileName, string tags, string filePath, BundleInfo.BundleTypes bundleType, int version)
	{
		List<string> tagList = new List<string>(tags.Split(BundleConfig.Instance.TagsDetectionCharacter, StringSplitOptions.RemoveEmptyEntries));
		Add(new BundleInfo(fileName, tags, filePath, bundleType, true, false, true, version, 0, DateTime.UtcNow, tagList, new List<string>()));
		SaveLocalDictionary();
	}

	private void Add(BundleInfo bundleInfo)
	{
		BundleDictionary variants;
		if (!_bundleInfos.TryGetValue(bundleInfo.ID, out variants))
		{
			variants = new BundleDictionary();
			_bundleInfos.Add(bundleInfo.ID, variants);
		}
		variants[bundleInfo.Name] = bundleInfo;
	}

	private IEnumerator DownloadRemoteDictionary()
	{
		WWW www = new WWW(new Uri(BundleConfig.Instance.BundlePath + '/' + BundleConfig.Instance.BundlesDictionaryName).AbsoluteUri);
		yield return www;

		if (www.error != null)
		{
			Debug.LogError("BundleLibrary - remote dictionary not downloaded: " + www.error);
		}
		else
		{
			foreach (UnityBundleDictionary.Entry entry in Parse(www.bytes).Entries)
			{
				BundleInfo remote = new BundleInfo(entry.ID, entry.Tag, entry.Path, entry.BundleType, entry.IsDirectPath, entry.IsInitialBundle, false, entry.Version, entry.AssetFileSize, entry.LastUsed, entry.Tags, entry.Dependencies);
				BundleDictionary variants;
				BundleInfo known;
				if (_bundleInfos.TryGetValue(remote.ID, out variants) && variants.TryGetValue(remote.Name, out known))
				{
					known.RemoteVersion = remote.RemoteVersion;
					known.RemoteSize = remote.RemoteSize;
					known.RemoteTags = remote.RemoteTags;
					known.RemoteDependencies = remote.RemoteDependencies;
				}
				else
				{
					// The variant choice weighs the local tags; a bundle not on the device is weighed
					// by its remote ones.
					remote.LocalTags = remote.RemoteTags;
					Add(remote);
				}
			}
			foreach (BundleDictionary variants in _bundleInfos.Values)
			{
				foreach (BundleInfo bundleInfo in variants.Values)
				{
					if (bundleInfo.HasLocalBundle && bundleInfo.LocalVersion < bundleInfo.RemoteVersion)
					{
						UnityService<BundleDownloadManager>.Instance.LoadBundle(bundleInfo.Name, true);
					}
				}
			}
		}
		www.Dispose();
		RemoteBundleDictionaryDownloaded = true;
	}

	private void SaveLocalDictionary()
	{
		UnityBundleDictionary dictionary = new UnityBundleDictionary();
		foreach (BundleDictionary variants in _bundleInfos.Values)
		{
			foreach (BundleInfo bundleInfo in variants.Values)
			{
				if (bundleInfo.HasLocalBundle)
				{
					dictionary.Entries.Add(bundleInfo.GenerateBundleDictionaryInfo());
				}
			}
		}
		Directory.CreateDirectory(Path.GetDirectoryName(LocalDictionaryPath));
		using (Stream stream = new FileStream(LocalDictionaryPath, FileMode.Create))
		{
			new XmlSerializer(typeof(UnityBundleDictionary)).Serialize(stream, dictionary);
		}
	}

	private static UnityBundleDictionary Parse(byte[] xml)
	{
		return (UnityBundleDictionary)new XmlSerializer(typeof(UnityBundleDictionary)).Deserialize(new MemoryStream(xml));
	}
}
