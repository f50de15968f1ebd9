using UnityEngine;

/// <summary>
/// Belnono's running tuning read from BelnonoSettings.json. Speeds and accelerations are fractions
/// of Belnono's top speed (per second for accelerations); distances are in units from the main
/// character.
/// </summary>
public class Belnono_Data : AssetBundleJSONDataLoader<Belnono_Data>
{
	public float AccelerationPercent;

	public float TopSpeedPercentForRide;

	public float MaxDistanceBetweenCharacters;

	public float DistanceBetweenCharactersForDeceleration;

	public float MinRunSpeedPercent;

	public float MatchCharacterSpeedOffset;

	public float MatchSpeedMultiplier;

	public float SpeedBurstSpeedPercent;

	public float SpeedBurstAccelerationPercent;

	/// <summary>
	/// Fractions of the main character's pounce distance.
	/// </summary>
	public float MinPounceDistancePercentForSpeedBoost;

	public float MaxPounceDistancePercentForSpeedBoost;

	public float SpeedBoostMinDistanceAtMinLevel;

	public float SpeedBoostMaxDistanceAtMinLevel;

	public float SpeedBoostMinDistanceAtMaxLevel;

	public float SpeedBoostMaxDistanceAtMaxLevel;

	/// <summary>
	/// Used by the path followers of both characters.
	/// </summary>
	public float StopMovementDistance;

	protected override string ResourcesFileName
	{
		get
		{
			return "AmpsData/BelnonoSettings.json";
		}
	}

	protected override string FileName
	{
		get
		{
			return "BelnonoSettings.json";
		}
	}

	protected override void DownloadFile(string fileName, AssetBundleJSONDataLoader<Belnono_Data>.DataLoaded dataLoadedFun)
	{
		ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile(fileName, new AmpsWrapperEvent.DataLoaded(dataLoadedFun.Invoke));
	}

	protected override void OnTestData()
	{
	}
}
