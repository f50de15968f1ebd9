/*
 * Keeps one lazily created instance that holds counters for pre-, mid- and post-game interstitial
 * shows and show attempts. The counters start at zero, and nothing in this class changes them or
 * writes them to disk.
 */
using UnityEngine;

/// <summary>
/// Handles AD Showing
/// </summary>
public class AdManager
{
    private static AdManager _sInstance = null;

    public static AdManager Instance
    {
        get
        {
            if (_sInstance == null)
            {
                _sInstance = new AdManager();
            }
            return _sInstance;
        }
    }

    public int BurstlyPreGameInterstitialShowCount
    {
        get;
        set;
    }

    public int BurstlyPostGameInterstitialShowCount
    {
        get;
        set;
    }

    public int BurstlyPostGameInterstitialShowAttemptCount
    {
        get;
        set;
    }

    public int BurstlyMidGameInterstitialShowCount
    {
        get;
        set;
    }

    public int BurstlyMidGameInterstitialShowAttemptCount
    {
        get;
        set;
    }
}
