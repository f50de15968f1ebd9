// Stand-in for the Burstly ad SDK's Unity plugin (outside code): no ad is ever shown; each ShowAd reports on a later frame that its ad failed to load.
#pragma warning disable 67 // the events of an ad that was shown never come
using System;
using UnityEngine;

public class BurstlyPlugin : MonoBehaviour
{
	public enum AdType { Unknown, Banner, AdType_Banner, AdType_FullScreen }

	static BurstlyPlugin instance;
	public static BurstlyPlugin Instance { get { return NativeSide.Manager(ref instance, "BurstlyPlugin"); } }

	public static bool IsValid() { return instance != null; }

	public event Action<string> OnInterstitialAdDismissedEvent;
	public event Action<string> OnInterstitialAdLoadFailedEvent;
	public event Action<string> OnFailedToDisplayInterstitialAdEvent;
	public event Action<string> OnInterstitialAdPresentedEvent;
	public event Action<string> OnInterstitialAdDClickEvent;
	public event Action<string> OnBannerAdDismissedEvent;
	public event Action<string> OnBannerAdLoadFailedEvent;
	public event Action<string> OnFailedToDisplayBannerAdEvent;

	public void ShowAd(string publisherId, string zoneId, AdType adType)
	{
		Console.WriteLine("[Burstly] " + adType + " zone " + zoneId + ": no ad");
		NativeSide.Later(() =>
		{
			Action<string> failed = adType == AdType.AdType_FullScreen ? OnInterstitialAdLoadFailedEvent : OnBannerAdLoadFailedEvent;
			if (failed != null) failed(zoneId);
		});
	}

	public void HideAd(AdType adType) { }
}
