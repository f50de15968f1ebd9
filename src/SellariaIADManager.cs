using UnityEngine;

/// <summary>
/// The studio's iAd bridge. iAd exists only on iOS, so the Android build has no banner or
/// interstitial to show and both calls do nothing.
/// </summary>
public class SellariaIADManager : ManagerSingletonPlugins<SellariaIADManager>
{
	public void ShowInterstitial()
	{
	}

	public void DestroyBanner()
	{
	}
}
