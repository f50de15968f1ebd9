/*
 * Holds the main character's chase tuning: pounce distances, run speed limits, ground test sizes,
 * power-up durations, strafe and slide timings, score rates and an acceleration table. Like the
 * general settings loader, it names a resource path and a download file name. It routes
 * DownloadFile through the AmpsWrapper singleton with the loader's callback.
 */
using UnityEngine;

public class ChaseBelnonoMC_Data : AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>
{
	public float DistanceFromBelnonoForPounce = 2.5f;

	public float DistanceFromBelnonoForPounceMax = 4f;

	public float MinRunSpeedPercent = 0.2f;

	public float SpeedPercentLossPerObstacle = 1f;

	public float StopMovementDistance = 1f;

	public float FollowNodeDistance = 3f;

	public float GroundTestOverlapSphereDepth = 0.01f;

	public float GroundTestSphereRadius = 0.5f;

	public float SpeedBoostTime = 3f;

	public float SpeedBoostSpeedMultiplier = 0.25f;

	public float SpeedBoostInTimePercent = 0.2f;

	public float SpeedBoostOutTimePercent = 0.2f;

	public float CapMagnetTime = 5f;

	public float CapMultiplierTime = 5f;

	public float InvulnerabilityTime = 5f;

	public float StrafeDistance = 2f;

	public float StrafeTime = 0.5f;

	public float StrafeInTimePercent = 0.05f;

	public float StrafeOutTimePercent = 0.2f;

	public float SlideTime = 0.55f;

	public float DistanceFromBelnonoForMinScore = 8f;

	public float ConstantScorePerSecond = 250f;

	public float CoinScoreDuringRun = 100f;

	public float MaxScorePerSecond = 5000f;

	public float PercentTimeLeftForMaximumScoreMultiplier = 1f;

	public float MaximumScoreMultiplier = 1f;

	/// <summary>
	/// This field and the four after it have no initializer, so they start at 0.
	/// </summary>
	public float NearestPositionAddDistance;

	public float MinScorePerSecond;

	public float DistanceFromBelnonoForMaxScore;

	public float PercentTimeLeftForMinimumScoreMultiplier;

	public float MinimumScoreMultiplier;

	/// <summary>
	/// Five pairs: the first value rises from 0 to 1 while the second falls from 20 to 0.
	/// </summary>
	public AccelerationValues[] AccelerationValues = new AccelerationValues[]
	{
		new AccelerationValues(0f, 20f),
		new AccelerationValues(0.5f, 10f),
		new AccelerationValues(0.75f, 3.5f),
		new AccelerationValues(0.875f, 1.5f),
		new AccelerationValues(1f, 0f)
	};

	protected override string ResourcesFileName
	{
		get
		{
			return "AmpsData/MainCharacterSettings.json";
		}
	}

	protected override string FileName
	{
		get
		{
			return "MainCharacterSettings.json";
		}
	}

	/// <summary>
	/// Same forwarding as the general settings loader: the callback is rebuilt as an
	/// AmpsWrapperEvent.DataLoaded from dataLoadedFun.Invoke.
	/// </summary>
	protected override void DownloadFile(string fileName, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.DataLoaded dataLoadedFun)
	{
		ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile(fileName, new AmpsWrapperEvent.DataLoaded(dataLoadedFun.Invoke));
	}

	protected override void OnTestData()
	{
	}
}
