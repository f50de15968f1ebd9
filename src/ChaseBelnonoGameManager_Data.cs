/*
 * Holds the chase game's general tuning values: start delays, tutorial timings, fall-off buffers,
 * lean speeds for analog and digital input, share URLs and a difficulty table. The field
 * initializers are the values an instance starts with. The loader base class is given the two file
 * names below. DownloadFile hands the request to the AmpsWrapper singleton, with the loader's own
 * DataLoaded delegate as the callback.
 */
using UnityEngine;

public class ChaseBelnonoGameManager_Data : AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>
{
	/// <summary>
	/// Has no initializer, so it starts at 0, as does its Digital twin; the matching Max fields
	/// start at 9.
	/// </summary>
	public int LevelDiffForMinLeanAdjustSpeedAnalog;

	public int LevelDiffForMinLeanAdjustSpeedDigital;

	/// <summary>
	/// Each share channel has an iOS and an Android entry, and the AppUrl properties below read the
	/// Android ones.
	/// </summary>
	public string iOSAppUrlFacebook = "http://share.example/facebook";

	public string iOSAppUrlTwitter = "http://share.example/twitter";

	public string iOSAppUrlEmail = "http://share.example/email";

	public string AndroidAppUrlFacebook = "http://share.example/facebook";

	public string AndroidAppUrlTwitter = "http://share.example/twitter";

	public string AndroidAppUrlEmail = "http://share.example/email";

	public float PercentBelnonoRideTimeForTiredEffect = 0.3f;

	public float DelayBeforeGameStart = 7f;

	public float TutorialDelayBeforeBelnonoMoveOffScreen = 3f;

	public float DelayToStartRunningAtStart = 1.5f;

	/// <summary>
	/// Paired with MaximumFallOffBuffer and MinimumFallOffBuffer below, which give a range from 1
	/// down to 0.1.
	/// </summary>
	public int DifficultyForMinimumFallOffBuffer = 6;

	public float MaximumFallOffBuffer = 1f;

	public float MinimumFallOffBuffer = 0.1f;

	/// <summary>
	/// Each input kind has four lean speeds: the min and max speed, each at minimum and at maximum
	/// difficulty. For analog, the min speed goes from 1 to 2 and the max speed from 2.5 to 4. The
	/// tutorial uses its own fixed speed.
	/// </summary>
	public float BelnonoMinLeanSpeedAtMinDiffAnalog = 1f;

	public float BelnonoMinLeanSpeedAtMaxDiffAnalog = 2f;

	public int LevelDiffForMaxLeanAdjustSpeedAnalog = 9;

	public float BelnonoMaxLeanSpeedAtMinDiffAnalog = 2.5f;

	public float BelnonoMaxLeanSpeedAtMaxDiffAnalog = 4f;

	public float BelnonoLeanSpeedTutorialAnalog = 2f;

	public float BelnonoMinLeanSpeedAtMinDiffDigital = 0.5f;

	public float BelnonoMinLeanSpeedAtMaxDiffDigital = 1f;

	public int LevelDiffForMaxLeanAdjustSpeedDigital = 9;

	public float BelnonoMaxLeanSpeedAtMinDiffDigital = 0.8f;

	public float BelnonoMaxLeanSpeedAtMaxDiffDigital = 1.35f;

	public float BelnonoLeanSpeedTutorialDigital = 0.5f;

	public float BelnonoLeanRecenterSpeedEndSequence = 2f;

	public float TutorialGoodJobRequiredTimeInCenter = 5f;

	/// <summary>
	/// Twenty-one rows, each passing eleven arguments by position, so reordering the
	/// DifficultyLevel parameters changes every row. From the third row on, the last argument drops
	/// by 0.063 per row, from 1.937 to 0.803.
	/// </summary>
	public DifficultyLevel[] DifficultyLevels = new DifficultyLevel[]
	{
		new DifficultyLevel(1f, 90f, 5f, 0f, 12f, 2.5f, 1f, 0, 125000, 150000, 2.5f),
		new DifficultyLevel(1f, 90f, 7f, 0.5f, 12.4f, 0.8f, 1f, 0, 100000, 125000, 2.5f),
		new DifficultyLevel(1f, 90f, 15f, 0.5f, 12.6f, 0.81f, 1f, 0, 110000, 135000, 1.937f),
		new DifficultyLevel(1f, 90f, 15f, 0.5f, 12.8f, 0.82f, 1f, 0, 130000, 155000, 1.874f),
		new DifficultyLevel(1f, 90f, 15f, 0.5f, 13f, 0.83f, 1f, 0, 140000, 165000, 1.811f),
		new DifficultyLevel(1f, 120f, 15f, 0.5f, 13.2f, 0.84f, 1f, 0, 150000, 180000, 1.748f),
		new DifficultyLevel(1f, 120f, 15f, 0.5f, 13.4f, 0.85f, 1f, 0, 160000, 195000, 1.685f),
		new DifficultyLevel(1f, 120f, 15f, 0.5f, 13.6f, 0.86f, 1f, 0, 175000, 210000, 1.622f),
		new DifficultyLevel(1f, 120f, 15f, 0.5f, 13.8f, 0.87f, 1f, 0, 190000, 225000, 1.559f),
		new DifficultyLevel(1f, 120f, 15f, 0.5f, 14f, 0.88f, 1f, 0, 205000, 245000, 1.496f),
		new DifficultyLevel(1f, 150f, 15f, 0.5f, 14f, 0.89f, 1f, 0, 220000, 265000, 1.433f),
		new DifficultyLevel(1f, 150f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 175000, 200000, 1.37f),
		new DifficultyLevel(1f, 150f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 180000, 205000, 1.307f),
		new DifficultyLevel(1f, 150f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 185000, 210000, 1.244f),
		new DifficultyLevel(1f, 150f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 190000, 215000, 1.181f),
		new DifficultyLevel(1f, 180f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 195000, 220000, 1.118f),
		new DifficultyLevel(1f, 180f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 200000, 225000, 1.055f),
		new DifficultyLevel(1f, 180f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 205000, 230000, 0.992f),
		new DifficultyLevel(1f, 180f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 210000, 235000, 0.929f),
		new DifficultyLevel(1f, 180f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 215000, 240000, 0.866f),
		new DifficultyLevel(1f, 180f, 15f, 0.5f, 14f, 0.9f, 1f, 0, 220000, 245000, 0.803f)
	};

	/// <summary>
	/// Returns the Android field; no platform test is made here.
	/// </summary>
	public string AppUrlFacebook
	{
		get
		{
			return this.AndroidAppUrlFacebook;
		}
	}

	public string AppUrlTwitter
	{
		get
		{
			return this.AndroidAppUrlTwitter;
		}
	}

	public string AppUrlEmail
	{
		get
		{
			return this.AndroidAppUrlEmail;
		}
	}

	/// <summary>
	/// Path with the AmpsData folder; FileName below is the same name without that folder.
	/// </summary>
	protected override string ResourcesFileName
	{
		get
		{
			return "AmpsData/GeneralSettings.json";
		}
	}

	protected override string FileName
	{
		get
		{
			return "GeneralSettings.json";
		}
	}

	/// <summary>
	/// Wraps dataLoadedFun.Invoke in an AmpsWrapperEvent.DataLoaded so the wrapper's callback type
	/// can carry the loader's delegate; this compiles only while the two delegate types share a
	/// signature.
	/// </summary>
	protected override void DownloadFile(string fileName, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.DataLoaded dataLoadedFun)
	{
		ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile(fileName, new AmpsWrapperEvent.DataLoaded(dataLoadedFun.Invoke));
	}

	protected override void OnTestData()
	{
	}
}
