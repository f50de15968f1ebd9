using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Base of the tuning data sets. The entries of a JSON object are copied onto the public fields of
/// a new T, nested objects and arrays included, so a field the file leaves out keeps its
/// initializer. The file AMPS delivered last (its path is kept in PlayerPrefs under FileName) is
/// read in preference to the one shipped under Resources.
/// </summary>
public abstract class AssetBundleJSONDataLoader<T> where T : AssetBundleJSONDataLoader<T>, new()
{
	public delegate void DataLoaded(string filePath);

	private static readonly JsonSerializerOptions sJsonOptions = new JsonSerializerOptions { IncludeFields = true };

	private static T sInstance;

	/// <summary>
	/// Loaded on first access, so data read before LoadData (e.g. at boot) is already the file's.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = Read(new T());
			}
			return sInstance;
		}
	}

	protected abstract string ResourcesFileName { get; }

	protected abstract string FileName { get; }

	protected abstract void DownloadFile(string fileName, DataLoaded dataLoadedFun);

	protected abstract void OnTestData();

	/// <summary>
	/// Loads the data if not done yet and asks to be called back when AMPS delivers a new file.
	/// </summary>
	public static void LoadData()
	{
		AssetBundleJSONDataLoader<T> data = Instance;
		data.DownloadFile(data.FileName, OnFileDownloaded);
	}

	private static void OnFileDownloaded(string filePath)
	{
		AssetBundleJSONDataLoader<T> data = Instance;
		PlayerPrefs.SetString(data.FileName, filePath.Replace("file://localhost", string.Empty));
		sInstance = Read(sInstance);
	}

	private static T Read(AssetBundleJSONDataLoader<T> data)
	{
		string json;
		string downloadedPath = PlayerPrefs.GetString(data.FileName);
		if (downloadedPath.Length > 0 && File.Exists(downloadedPath))
		{
			json = File.ReadAllText(downloadedPath);
		}
		else
		{
			// Resources paths are given without the extension.
			json = (Resources.Load(Path.ChangeExtension(data.ResourcesFileName, null)) as TextAsset).text;
		}
		return JsonSerializer.Deserialize<T>(json, sJsonOptions);
	}
}
