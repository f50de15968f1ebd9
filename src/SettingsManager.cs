/*
 * Holds the player's audio, accelerometer and subtitle settings and keeps them in an XML file in
 * the persistent data folder. The GameSettings constructor applies factory defaults, so
 * XmlSerializer, which builds objects through that constructor, leaves any element missing from
 * the file at its default. On Init the manager survives scene loads and then rebuilds its
 * settings: defaults first, then the file loaded over them, then volumes pushed to AudioManager
 * and the result saved back. Load must run before ApplyGameSettings, or the stored volumes would
 * be overwritten by defaults.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

// serializable class
[Serializable]
public class GameSettings : ICloneable {
	public bool UseAccelerometer;
	public float AccelerometerSensitivity;
	public bool EnableSubtitles;
	public float MusicVolume;
	public float SFXVolume;

	public GameSettings() {
		FactoryReset();
	}

	public void FactoryReset() {
		UseAccelerometer = false;
		AccelerometerSensitivity = 0.5f;
		EnableSubtitles = false;
		MusicVolume = 1.0f;
		SFXVolume = 1.0f;
	}

	/// <summary>
	/// Every field is a value type, so the copy is fully independent of the original.
	/// </summary>
	public object Clone() {
		GameSettings pSettingsCopy = new GameSettings();
		pSettingsCopy.UseAccelerometer = UseAccelerometer;
		pSettingsCopy.AccelerometerSensitivity = AccelerometerSensitivity;
		pSettingsCopy.EnableSubtitles = EnableSubtitles;
		pSettingsCopy.MusicVolume = MusicVolume;
		pSettingsCopy.SFXVolume = SFXVolume;
		return pSettingsCopy;
	}
}

internal class SettingsManager : ManagerSingleton<SettingsManager>
{
	private const string kSaveName = "SavedGameSettings";

	private GameSettings _gameSettings;

	public GameSettings GameSettings
	{
		get { return _gameSettings; }
		set { _gameSettings = value; }
	}

	protected override void Init()
	{
		base.Init();
		
		DontDestroyOnLoad(gameObject);
		ResetGameSettings();
	}

	public void ResetGameSettings()
	{
		_gameSettings = new GameSettings();
		// Replaces the defaults only when the file exists and parses; otherwise the defaults set
		// just above stay.
		Load();
		ApplyGameSettings();
	}

	public void ApplyGameSettings()
	{
		ManagerSingleton<AudioManager>.Instance.MusicVolume = _gameSettings.MusicVolume;
		ManagerSingleton<AudioManager>.Instance.SFXVolume = _gameSettings.SFXVolume;
		// Applying always saves as well, so startup rewrites the settings file each time.
		Save();
	}


	// Save data in XML format.
	public void Save()
	{
		// Skips writing when no valid SettingsManager singleton exists.
		if(ManagerSingleton<SettingsManager>.IsValid() == false)
			return;
		
		string SavedGameSettingsPath = Application.persistentDataPath + "/" + kSaveName;

		try
		{
			//Serialize the file
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameSettings));
			// FileMode.Create truncates any existing file, so no separate delete is needed.
			FileStream serializationStream = new FileStream( SavedGameSettingsPath, FileMode.Create);
			xmlSerializer.Serialize(serializationStream, _gameSettings);
			serializationStream.Close();
		}
		catch(System.Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void Load()
	{
		string SavedGameSettingsPath = Application.persistentDataPath + "/" + kSaveName;
		try
		{
			//Deserialize the file
			if (File.Exists(SavedGameSettingsPath))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameSettings));
				FileStream deserializationStream = new FileStream( SavedGameSettingsPath, FileMode.Open);

				// If parsing throws, _gameSettings keeps the value it had before this call.
				_gameSettings = xmlSerializer.Deserialize(deserializationStream) as GameSettings;
				deserializationStream.Close();
			}
		}
		catch(System.Exception e)
		{
			Debug.LogException(e);
		}
	}
	
	public void ResetData()
	{
		string SavedGameSettingsPath = Application.persistentDataPath + "/" + kSaveName;
		
		//Remove File
		if (File.Exists(SavedGameSettingsPath))
		{
			File.Delete(SavedGameSettingsPath);
		}
		
		// Only the in-memory values are reset; volumes are not pushed to AudioManager and no file
		// is written until ApplyGameSettings or Save runs.
		_gameSettings.FactoryReset();
	}
}
