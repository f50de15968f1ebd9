using System;
using System.Collections.Generic;

/// <summary>
/// The list of bundles with their versions, tags and dependencies, as saved in the local cache
/// and as served next to the remote bundles (XML, with an Entries list).
/// </summary>
[Serializable]
public class UnityBundleDictionary
{
	[Serializable]
	public class Entry
	{
		public string ID;
		/// <summary>
		/// All tags in one string, as after the tag character in the file name ("hd" in
		/// "Atlas_MainMenu+hd").
		/// </summary>
		public string Tag;
		/// <summary>
		/// With the extension; relative to the cache folder and the remote path, or a full path
		/// when IsDirectPath.
		/// </summary>
		public string Path;
		public BundleInfo.BundleTypes BundleType;
		public int Version;
		public long AssetFileSize;
		public DateTime LastUsed;
		public DateTime LastAssetModification;
		public bool IsDirectPath;
		public bool IsInitialBundle;
		/// <summary>
		/// Tagged names of the bundles this one needs.
		/// </summary>
		public List<string> Dependencies = new List<string>();
		public List<string> Tags = new List<string>();
	}

	public List<Entry> Entries = new List<Entry>();
}
