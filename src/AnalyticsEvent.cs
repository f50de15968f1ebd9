/*
 * Builds analytics events as ordered lists of ELVOFENParams name-value pairs and hands them to
 * ELVOFENAnalytics.Instance, through LogEvent or, for app_end, LogSimpleEvent. Each Send method
 * fills a fresh list with its own fixed set of keys and uses the device's unique identifier as
 * player_id. A static queue of AccumulateLogEvent entries can hold events, and
 * ProcessToSendAccumulateLogEvent sends every queued entry in order and then empties the queue. A
 * static flag records whether a page view has been logged, and CanSendFirstPlayerInfoLogEvent
 * reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsEvent : MonoBehaviour
{
    /// <summary>
    /// Pairs an event name with its parameter list so a queued event can be sent later by
    /// ProcessToSendAccumulateLogEvent; the list is kept by reference, so changes the caller makes
    /// to it afterwards are what gets sent.
    /// </summary>
    public class AccumulateLogEvent
    {
        private string mEventId;
        private List<ELVOFENParams> mELVOFENParamsList;
        public AccumulateLogEvent(string eventId, List<ELVOFENParams> elvofenParamsList)
        {
            mEventId = eventId;
            mELVOFENParamsList = elvofenParamsList;
        }
        public string EventId
        {
            get { return mEventId; }
        }
        public List<ELVOFENParams> ELVOFENParamsList
        {
            get { return mELVOFENParamsList; }
        }
    }
    /// <summary>
    /// Set to true by SendPageViewLogEvent and never reset in this class; being public and static,
    /// other code can change it.
    /// </summary>
    public static bool isPlayerInfoLogEventSent = false;
    /// <summary>
    /// Queue shared by all callers; 50 is only the starting capacity and does not follow later
    /// changes to MaxAccumulateLogEvent.
    /// </summary>
    private static List<AccumulateLogEvent> EventList = new List<AccumulateLogEvent>(50);
    public static int MaxAccumulateLogEvent = 50;
    
    /// <summary>
    /// Returns true until the first page view has been logged through SendPageViewLogEvent or
    /// showWebPage.
    /// </summary>
    public static bool CanSendFirstPlayerInfoLogEvent()
    {
        return !isPlayerInfoLogEventSent;
    }

    public static void DebugLog(string s)
    {
    }

    /// <summary>
    /// Keys with no input in this method (gross_revenue, device_id, currency, message, page_URL,
    /// offer) are sent as empty strings, so every ad_action carries the same key set.
    /// </summary>
    static public void SendAdAction(string creative, string placement, string type, string url, string referralStoreVersion)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        elvofenParamsList.Add(new ELVOFENParams("method", "ad_action"));
        elvofenParamsList.Add(new ELVOFENParams("placement", placement));
        elvofenParamsList.Add(new ELVOFENParams("locale", SellariaLocalization.Instance.GetISO1LanguageCode()));
        elvofenParamsList.Add(new ELVOFENParams("type", type));
        elvofenParamsList.Add(new ELVOFENParams("gross_revenue", string.Empty));
        elvofenParamsList.Add(new ELVOFENParams("url", url));
        elvofenParamsList.Add(new ELVOFENParams("referralstore_version", referralStoreVersion));
        elvofenParamsList.Add(new ELVOFENParams("device_id", string.Empty));
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));
        elvofenParamsList.Add(new ELVOFENParams("currency", string.Empty));
        elvofenParamsList.Add(new ELVOFENParams("creative", creative));
        elvofenParamsList.Add(new ELVOFENParams("message", string.Empty));
        elvofenParamsList.Add(new ELVOFENParams("page_URL", string.Empty));
        elvofenParamsList.Add(new ELVOFENParams("offer", string.Empty));

        ELVOFENAnalytics.Instance.LogEvent("ad_action", elvofenParamsList);

    }

    /// <summary>
    /// level is sent as text through int.ToString, so a level of 3 arrives as "3".
    /// </summary>
    static public void SendGameAction(string context, string action, string type, string message, int level)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));
        elvofenParamsList.Add(new ELVOFENParams("context", context));
        elvofenParamsList.Add(new ELVOFENParams("action", action));
        elvofenParamsList.Add(new ELVOFENParams("type", type));
        elvofenParamsList.Add(new ELVOFENParams("message", message));
        elvofenParamsList.Add(new ELVOFENParams("level", level.ToString()));

        ELVOFENAnalytics.Instance.LogEvent("game_action", elvofenParamsList);

    }

    static public void SendAppEnd()
    {
        ELVOFENAnalytics.Instance.LogSimpleEvent("app_end");
    }

    static public void SendNavigationOption(string button_pressed, string from_location, string to_location, string target_url)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));
        elvofenParamsList.Add(new ELVOFENParams("button_pressed", button_pressed));
        elvofenParamsList.Add(new ELVOFENParams("from_location", from_location));
        elvofenParamsList.Add(new ELVOFENParams("to_location", to_location));
        elvofenParamsList.Add(new ELVOFENParams("target_url", target_url));
        ELVOFENAnalytics.Instance.LogEvent("navigation_option", elvofenParamsList);
    }

    /// <summary>
    /// float.ToString uses the current culture, so an elapsed time of 1.5 can be sent as "1,5" on
    /// devices whose locale uses a decimal comma.
    /// </summary>
    static public void SendTimingAction(string location, float elapsedTime)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));
        elvofenParamsList.Add(new ELVOFENParams("location", location));
        elvofenParamsList.Add(new ELVOFENParams("elapsed_time", elapsedTime.ToString()));
        ELVOFENAnalytics.Instance.LogEvent("timing", elvofenParamsList);

    }

    static public void SendUserInfo(string user_id, string user_id_domain)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        elvofenParamsList.Add(new ELVOFENParams("method", "user_info"));
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));
        elvofenParamsList.Add(new ELVOFENParams("user_id", user_id));
        elvofenParamsList.Add(new ELVOFENParams("user_id_domain", user_id_domain));
        elvofenParamsList.Add(new ELVOFENParams("user_profile", string.Empty));
        ELVOFENAnalytics.Instance.LogEvent("user_info", elvofenParamsList);

    }

    public static string GetDeviceID()
    {
		return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Player ID and device ID both return SystemInfo.deviceUniqueIdentifier, so every event from
    /// one device carries the same player_id.
    /// </summary>
    public static string GetPlayerID()
    {
		return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Sends queued events in the order they were added, then clears the queue; Clear runs only
    /// after the loop, so if LogEvent throws, every entry, including those already sent, stays
    /// queued.
    /// </summary>
    public static void ProcessToSendAccumulateLogEvent()
    {
        DebugLog("AnalyticsEvent - ProcessToSendAccumulateLogEvent count:" + EventList.Count);
        foreach (AccumulateLogEvent accumulateLogEvent in EventList)
        {
            ELVOFENAnalytics.Instance.LogEvent(accumulateLogEvent.EventId, accumulateLogEvent.ELVOFENParamsList);
        }

        EventList.Clear();
    }

    /// <summary>
    /// Because mustSendAccumulateLogEvent is set to true, the event is always added and the queue
    /// is flushed at once, so the size check against MaxAccumulateLogEvent never prevents the add
    /// here.
    /// </summary>
    public static void SendOrAccumulateLogEventForLater(string eventId, List<ELVOFENParams> elvofenParamsList)
    {
        bool mustSendAccumulateLogEvent = true;
        if (EventList.Count < MaxAccumulateLogEvent || mustSendAccumulateLogEvent)
        {
            EventList.Add(new AccumulateLogEvent(eventId, elvofenParamsList));
        }
        else
        {
            DebugLog("SendOrAccumulateLogEventForLater - Error");
        }

        if (mustSendAccumulateLogEvent)
        {
            ProcessToSendAccumulateLogEvent();
        }
    }
    
    /// <summary>
    /// The flag is set after the event is logged, so CanSendFirstPlayerInfoLogEvent returns false
    /// from this call on.
    /// </summary>
    public static void SendPageViewLogEvent(string location, string pageUrl)
    {
        List<ELVOFENParams> elvofenParamsList = new List<ELVOFENParams>();
        elvofenParamsList.Add(new ELVOFENParams("player_id", GetPlayerID()));
        elvofenParamsList.Add(new ELVOFENParams("location", location));
        elvofenParamsList.Add(new ELVOFENParams("page_url", pageUrl));

        ELVOFENAnalytics.Instance.LogEvent("page_view", elvofenParamsList);
        isPlayerInfoLogEventSent = true;
    }

    /// <summary>
    /// Logs a page_view with the title as its location before WebManager opens the URL.
    /// </summary>
    public static void showWebPage(string title, string url)
    {
        SendPageViewLogEvent(title, url);
        ManagerSingleton<WebManager>.Instance.ShowWebpage(url);
    }
}
