using UnityEngine;

/// <summary>
/// Which ads are shown and how often, read from AdManagerSettings.json.
/// </summary>
public class AdManager_Data : AssetBundleJSONDataLoader<AdManager_Data>
{
	public bool BurstlyPreGameInterstitialEnabled;

	public bool BurstlyMidGameInterstitialEnabled;

	/// <summary>
	/// The interstitials are shown on every Nth attempt, so the intervals must not be 0 while
	/// enabled.
	/// </summary>
	public int BurstlyMidGameInterstitialInterval = 1;

	public bool BurstlyPostGameInterstitialEnabled;

	public int BurstlyPostGameInterstitialInterval = 1;

	public bool BurstlyMainMenuBannerEnabled;

	public bool BurstlyPauseMenuBannerEnabled;

	public bool BurstlyEndLevelBannerEnabled;

	public bool ELVOFENPromoterBootSplashEnabled;

	public bool ELVOFENPromoterBootInterstitialEnabled;

	public bool ELVOFENPromoterEndGameInterstitialEnabled;

	public bool IAdMenuBannerEnabled;

	public bool FullScreenEndLevelImageEnabled;

	public string FullScreenEndLevelLabelURL;

	public string FullScreenEndLevelAndroidURL;

	public string CyteraBannerAndroidURL;

	protected override string ResourcesFileName
	{
		get
		{
			return "AmpsData/AdManagerSettings.json";
		}
	}

	protected override string FileName
	{
		get
		{
			return "AdManagerSettings.json";
		}
	}

	protected override void DownloadFile(string fileName, AssetBundleJSONDataLoader<AdManager_Data>.DataLoaded dataLoadedFun)
	{
		ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile(fileName, new AmpsWrapperEvent.DataLoaded(dataLoadedFun.Invoke));
	}

	protected override void OnTestData()
	{
	}
}
