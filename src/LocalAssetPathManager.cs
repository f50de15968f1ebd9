/*
 * Keeps a saved list of downloaded files and their local paths, and passes each path to the
 * callbacks registered for that file name. Init loads the saved list and subscribes to the
 * download plugin's events. Each received file updates the path in its entry, and the end of the
 * global download marks the manager as loaded. Marking it loaded saves the list to the app's
 * persistent data folder and raises the event of every entry. Entries are created on first lookup
 * and are shared through one static list.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class LocalAssetPathManager : ManagerSingleton<LocalAssetPathManager>
{
	private const string kSaveName = "LocalAssetPathInfoList";

	// data hold the list of all asset/file to be managed
	// we save it to local user documents
	private static LocalAssetPathDatas _localAssetPathData = new LocalAssetPathDatas();

	// ---------------------------------------------------------------------- //

	private bool _isLoaded = false;
	public bool IsLoaded
	{
		get
		{
			return _isLoaded;
		}
		private set
		{
			// Only a true value saves and raises callbacks, and both happen before the field
			// changes, so IsLoaded still reads its old value while they run. Start and the
			// download-finished event each set it to true, so registered callbacks can run more
			// than once.
			if (value)
			{
				Save();
				StartAssetsReplacement();
			}
			_isLoaded = value;
		}
	}

	// ---------------------------------------------------------------------- //

	private void Start()
	{
		IsLoaded = true;
	}

	public void Initialize()
	{
		UnityEngine.Debug.Log("LocalAssetPathManager - Initialize");
	}

	protected override void Init()
	{
		base.Init();

		// load the saved data
		Load();

		UnityEngine.Debug.Log("LocalAssetPathManager - Init");

		ManagerSingletonPlugins<AmpsWrapper>.Instance.DownloadOtherFileReceivedEvent += DownloadedFileReceived;
		ManagerSingletonPlugins<AmpsWrapper>.Instance.GlobalDownloadDidFinishEvent += GlobalDownloadDidFinishEvent;
		DontDestroyOnLoad(this.gameObject);
	}

	private void GlobalDownloadDidFinishEvent()
	{
		UnityEngine.Debug.Log("LocalAssetPathManager - GlobalDownloadDidFinishEvent");
		IsLoaded = true;
	}

	public LocalAssetPathData GetLocalAssetPathInfo(string fileName)
	{
		// Looks up by exact name. An unknown name gets a new entry with a null path, which is
		// added to the list, so even CancelRequest on an unknown name adds an entry.
		int index = _localAssetPathData.Datas.FindIndex(delegate(LocalAssetPathData p) { return fileName == p.FileName; });

		LocalAssetPathData localAssetPathInfo;

		if (index == -1)
		{
			localAssetPathInfo = new LocalAssetPathData();

			localAssetPathInfo.FileName = fileName;
			_localAssetPathData.Datas.Add(localAssetPathInfo);
			
		}
		else
		{
			localAssetPathInfo = _localAssetPathData.Datas[index];
		}

		return localAssetPathInfo;
	}

	private void DownloadedFileReceived(string fileName, string filePath)
	{
		LocalAssetPathData localAssetPathInfo = GetLocalAssetPathInfo(fileName);

		// VERY IMPORTANT, WITHOUT THIS    "file://localhost/Users/..."
		// Will work in the editor, but fails in building mode.
		filePath = filePath.Replace("file://localhost", string.Empty);
		localAssetPathInfo.FilePath = filePath;
	}

	private void StartAssetsReplacement()
	{
		Debug.Log("StartAssetsReplacement element count :" + _localAssetPathData.Datas.Count);
		foreach (var element in _localAssetPathData.Datas)
		{
			element.CallLoad();
		}
	}

	public void RequestForLoad(string fileName, LocalAssetPathData.LocalAssetPathDelegate callback)
	{
		LocalAssetPathData localAssetPathInfo = GetLocalAssetPathInfo(fileName);

		localAssetPathInfo.FileLoaded += callback;

		// If the asset is already in documents, we call it directly, no need to wait until everything
		// has been downloaded
		if (IsLoaded)
		{
			// When the manager is already loaded, the callback runs at once. It also stays
			// subscribed, so a later switch to loaded invokes it again.
			callback(localAssetPathInfo.FileName, localAssetPathInfo.FilePath);
		}
	}

	public void CancelRequest(string fileName, LocalAssetPathData.LocalAssetPathDelegate callback)
	{
		LocalAssetPathData localAssetPathInfo = GetLocalAssetPathInfo(fileName);
		localAssetPathInfo.FileLoaded -= callback;
	}

	// ---------------------------------------------------------------------- //

	public void Save()
	{
		// Writing is skipped unless the singleton reports itself valid.
		if (!LocalAssetPathManager.IsValid())
		{
			return;
		}

		string finalPath = Application.persistentDataPath + "/" + kSaveName;

		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(LocalAssetPathDatas));
			// FileMode.Create overwrites any previous save; exceptions are logged, not rethrown.
			using (Stream fileStream = new FileStream(finalPath, FileMode.Create))
			{
				serializer.Serialize(fileStream, _localAssetPathData);
				fileStream.Close();
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	// ---------------------------------------------------------------------- //

	public void Load()
	{
		string finalPath = Application.persistentDataPath + "/" + kSaveName;

		Debug.Log("LocalAssetPathManager.Load - Trying to load from '" + finalPath + "'");

		try
		{
			// A missing file leaves the current list unchanged.
			if (File.Exists(finalPath))
			{
				Debug.Log("LocalAssetPathManager.Load - There is " + _localAssetPathData.Datas.Count + " files in _localAssetPathData.Datas before the Deserialize");
				XmlSerializer serializer = new XmlSerializer(typeof(LocalAssetPathDatas));
				using (Stream reader = new FileStream(finalPath, FileMode.Open))
				{
					// Call the Deserialize method to restore the object's state.
					_localAssetPathData = serializer.Deserialize(reader) as LocalAssetPathDatas;
					reader.Close();
					Debug.Log("LocalAssetPathManager.Load - There is " + _localAssetPathData.Datas.Count + " files in _localAssetPathData.Datas after the Deserialize");
					for (int i = 0; i < _localAssetPathData.Datas.Count; i++)
					{
						Debug.Log("LocalAssetPathManager.Load - " + i + ") " + _localAssetPathData.Datas[i].FilePath);
					}
				}
			}
			else
			{
				Debug.Log("LocalAssetPathManager.Load - Path not found: '" + finalPath + "', skipping Load.");
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void ResetData()
	{
		string finalPath = Application.persistentDataPath + "/" + kSaveName;

		if (File.Exists(finalPath))
		{
			File.Delete(finalPath);
		}

		// Registered callbacks stay on the old entries, so later replacement runs no longer raise
		// them.
		_localAssetPathData = new LocalAssetPathDatas();
	}
}
