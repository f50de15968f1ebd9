/*
 * Runs one ad display for a zone as an AdQuery. The constructor asks the plugin to show the ad and
 * subscribes to its interstitial and banner events, and Finish removes every handler the
 * constructor added. A load or display failure finishes the query at once. A dismissal that
 * arrives soon after a click is held back, and CheckTime, which a caller must poll, replays it
 * once CLICK_TIMEOUT_TIME has passed.
 */
using UnityEngine;

public class BurstlyAdQuery : AdQuery
{
    /// <summary>
    /// Length in seconds of the window that follows a click, measured on Time.realtimeSinceStartup,
    /// which keeps counting while the game is paused or time-scaled.
    /// </summary>
    protected const float CLICK_TIMEOUT_TIME = 1.5f;

    private BurstlyIds.ZoneIdTypes _zone;
    private bool _isWaiting = false;
    /// <summary>
    /// Set when a dismissal arrives inside the click window, so that CheckTime can replay it later.
    /// </summary>
    private bool _isDismissCalled = false;
    private float _timeAtClick;

    public BurstlyAdQuery(BurstlyIds.ZoneIdTypes zone)
    {
        _zone = zone;
        _isDone = false;
        BurstlyPlugin.Instance.ShowAd(BurstlyIds.Instance.PublisherId, BurstlyIds.Instance.GetZoneIdString(_zone), BurstlyIds.Instance.GetAdType(_zone));

        // The handlers never read their zone id argument, so any of these events ends this query,
        // whichever zone raised it.
        BurstlyPlugin.Instance.OnInterstitialAdDismissedEvent += OnAdDismissed;
        BurstlyPlugin.Instance.OnInterstitialAdLoadFailedEvent += OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayInterstitialAdEvent += OnFailedToDisplayAd;
        BurstlyPlugin.Instance.OnInterstitialAdPresentedEvent += OnAdPresented;
        BurstlyPlugin.Instance.OnInterstitialAdDClickEvent += OnAdClicked;

        BurstlyPlugin.Instance.OnBannerAdDismissedEvent += OnAdDismissed;
        BurstlyPlugin.Instance.OnBannerAdLoadFailedEvent += OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayBannerAdEvent += OnFailedToDisplayAd;
    }

    private void OnAdPresented(string aZoneId)
    {
        _isWaiting = false;
        _isDismissCalled = false;
    }

    private void OnAdClicked(string aZoneId)
    {
        // Only the first click opens the window; further clicks while waiting do not push it back.
        if (_isWaiting == false)
        {
            _isWaiting = true;
            _timeAtClick = Time.realtimeSinceStartup;
        }
    }

    private void OnFailedToDisplayAd(string aZoneId)
    {
        Finish();
    }

    private void OnAdLoadFailed(string aZoneId)
    {
        Finish();
    }

    private void OnAdDismissed(string aZoneId)
    {
        // Outside the click window the ad is hidden and the query finishes; inside it the
        // dismissal is only recorded.
        if (_isWaiting == false)
        {
            _isDismissCalled = false;
            BurstlyPlugin.Instance.HideAd(BurstlyIds.Instance.GetAdType(_zone));
            Finish();
        }
        else
        {
            _isDismissCalled = true;
        }
    }

    public override void Hide()
    {
        base.Hide();
        // HideAd is skipped when the plugin is not valid, but Finish still runs.
        if (BurstlyPlugin.IsValid())
        {
            BurstlyPlugin.Instance.HideAd(BurstlyIds.Instance.GetAdType(_zone));
        }
        Finish();
    }

    public void CheckTime()
    {
        // Example: a click at 10.0s and a dismissal at 10.3s defer the dismissal. The first
        // CheckTime after 11.5s clears waiting and calls OnAdDismissed, which now takes the finish
        // path.
        bool isClickWaitOver = _isWaiting && (Time.realtimeSinceStartup - _timeAtClick) > CLICK_TIMEOUT_TIME;
        if (isClickWaitOver)
        {
            _isWaiting = false;
            if (_isDismissCalled)
            {
                OnAdDismissed(string.Empty);
            }
        }
    }

    protected override void Finish()
    {
        base.Finish();

        // Removing a handler that is no longer subscribed does nothing in C#, so these lines do
        // not throw if Finish runs more than once.
        BurstlyPlugin.Instance.OnInterstitialAdDismissedEvent -= OnAdDismissed;
        BurstlyPlugin.Instance.OnInterstitialAdLoadFailedEvent -= OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayInterstitialAdEvent -= OnFailedToDisplayAd;

        BurstlyPlugin.Instance.OnBannerAdDismissedEvent -= OnAdDismissed;
        BurstlyPlugin.Instance.OnBannerAdLoadFailedEvent -= OnAdLoadFailed;
        BurstlyPlugin.Instance.OnFailedToDisplayBannerAdEvent -= OnFailedToDisplayAd;

        BurstlyPlugin.Instance.OnInterstitialAdPresentedEvent -= OnAdPresented;
        BurstlyPlugin.Instance.OnInterstitialAdDClickEvent -= OnAdClicked;
    }
}
