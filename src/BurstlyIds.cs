/*
 * Holds the Burstly publisher ID and one ad zone ID per zone, all read from BuildConfig_Data when
 * the lazily created singleton is first accessed. It maps each zone to a full-screen or banner ad
 * type.
 */
using UnityEngine;

public class BurstlyIds
{
    /// <summary>
    /// The values are also indices into _zoneIds, so they must stay contiguous from 0 for the
    /// array, sized by the count of names, to cover them all.
    /// </summary>
    public enum ZoneIdTypes
    {
        PreGame = 0,
        MidGame = 1,
        PostGame = 2,

        MainMenuBanner = 3,
        PauseMenuBanner = 4,
        EndLevelMenuBanner = 5,
    }

    string[] _zoneIds;

    string _publisherId;

    static BurstlyIds _instance;
    
    /// <summary>
    /// Creates the instance on first access; the constructor reads BuildConfig_Data.Instance at
    /// that moment, so the build config must be available by then.
    /// </summary>
    public static BurstlyIds Instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = new BurstlyIds();
            }
            return _instance;
        }
    }

    public BurstlyIds()
    {
        // One slot per enum name, six here, indexed by each member's integer value.
        _zoneIds = new string[System.Enum.GetNames(typeof(ZoneIdTypes)).Length];

        _publisherId = BuildConfig_Data.Instance.BurstlyPublisherId;
        _zoneIds[(int)ZoneIdTypes.PreGame]            = BuildConfig_Data.Instance.BurstlyPreGameInterstitialId;
        _zoneIds[(int)ZoneIdTypes.MidGame]            = BuildConfig_Data.Instance.BurstlyMidGameInterstitialId;
        _zoneIds[(int)ZoneIdTypes.PostGame]           = BuildConfig_Data.Instance.BurstlyPostGameInterstitialId;

        _zoneIds[(int)ZoneIdTypes.MainMenuBanner]     = BuildConfig_Data.Instance.BurstlyMainMenuBannerId;
        _zoneIds[(int)ZoneIdTypes.PauseMenuBanner]    = BuildConfig_Data.Instance.BurstlyPauseMenuBannerId;
        _zoneIds[(int)ZoneIdTypes.EndLevelMenuBanner] = BuildConfig_Data.Instance.BurstlyEndLevelMenuBannerId;
    }

    public string PublisherId
    {
        get
        {
            return _publisherId;
        }
    }

    /// <summary>
    /// Casts the zone to int for the lookup; a value outside 0 to 5 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public string GetZoneIdString(ZoneIdTypes zoneIdType)
    {
        return _zoneIds[(int)zoneIdType];
    }

    public BurstlyPlugin.AdType GetAdType(ZoneIdTypes p_ZoneId)
    {
        switch (p_ZoneId)
        {
            case ZoneIdTypes.PreGame:
            case ZoneIdTypes.MidGame:
            case ZoneIdTypes.PostGame:
                return BurstlyPlugin.AdType.AdType_FullScreen;

            // default is grouped with the banner cases, so any value that is not one of the three
            // interstitial zones, including an undefined cast, yields a banner.
            default:
            case ZoneIdTypes.MainMenuBanner:
            case ZoneIdTypes.PauseMenuBanner:
            case ZoneIdTypes.EndLevelMenuBanner:
                return BurstlyPlugin.AdType.AdType_Banner;

        }

    }

}
