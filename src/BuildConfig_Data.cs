using System.Text.Json;
using UnityEngine;

/// <summary>
/// Settings fixed when the game is built, read once from Resources/BuildConfig.json. AmpsServer is
/// the address handed to the AMPS plugin.
/// </summary>
public class BuildConfig_Data
{
	public string GameVersion;

	public string AmpsServer;

	public string BurstlyPublisherId;

	public string BurstlyPreGameInterstitialId;

	public string BurstlyMidGameInterstitialId;

	public string BurstlyPostGameInterstitialId;

	public string BurstlyMainMenuBannerId;

	public string BurstlyPauseMenuBannerId;

	public string BurstlyEndLevelMenuBannerId;

	/// <summary>
	/// Shows the debug menu of the level selection.
	/// </summary>
	public bool LevelSelectDebugMenu;

	private static BuildConfig_Data sInstance;

	public static BuildConfig_Data Instance
	{
		get
		{
			if (sInstance == null)
			{
				TextAsset file = Resources.Load("BuildConfig") as TextAsset;
				sInstance = JsonSerializer.Deserialize<BuildConfig_Data>(file.text, new JsonSerializerOptions { IncludeFields = true });
			}
			return sInstance;
		}
	}
}
