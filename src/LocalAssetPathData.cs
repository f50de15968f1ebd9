/*
 * Holds one file's name and local path, plus an event that listeners subscribe to; CallLoad raises
 * that event with both values. LocalAssetPathDatas wraps the list of entries for XML saving.
 */
using System;

[Serializable]
public class LocalAssetPathData
{
	public string FileName;
	public string FilePath;

	// ---------------------------------------------------------------------- //

	public delegate void LocalAssetPathDelegate(string fileName, string filePath);

	public event LocalAssetPathDelegate FileLoaded;

	// ---------------------------------------------------------------------- //

	public void CallLoad()
	{
		UnityEngine.Debug.Log(string.Format("LocalAssetPathInfo - CallLoad {0}, {1}", FileLoaded != null, FileName));

		// With no subscribers, nothing happens beyond the log line.
		if (FileLoaded != null)
		{
			FileLoaded(FileName, FilePath);
		}
	}
}

[Serializable]
public class LocalAssetPathDatas
{
	public System.Collections.Generic.List<LocalAssetPathData> Datas = new System.Collections.Generic.List<LocalAssetPathData>();
}
