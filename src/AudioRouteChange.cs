/*
 * Forwards headphone plug and unplug events from an Android broadcast receiver to optional C#
 * delegates. Start creates the Java receiver and registers it with the current activity. It passes
 * this GameObject's name and the names of the two callback methods so the Java side can message
 * them back. OnDestroy unregisters the receiver.
 */
using UnityEngine;

public class AudioRouteChange : MonoBehaviour 
{
    /// <summary>
    /// Types.
    /// </summary>
    public delegate void AudioRouteChangeDelegate();

    /// <summary>
    /// Public vars.
    /// </summary>
    public AudioRouteChangeDelegate mo_OnAudioDevicePluggedInMethod;
    public AudioRouteChangeDelegate mo_OnAudioDeviceUnpluggedMethod;

    /////////////////
    // Our private variables
    /// <summary>
    /// Private vars.
    /// </summary>
    private AndroidJavaObject mHeadhoneReceiver = null;

    /// <summary>
    /// Unity lifecycle events.
    /// </summary>
    void Start()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("AudioRouteChange - creating 'HeadphoneBroadcastReceiver' instance");
        }
        mHeadhoneReceiver = new AndroidJavaObject("com.sellaria.headphonedetection.HeadphoneBroadcastReceiver");
        if (Debug.isDebugBuild)
        {
            Debug.Log("AudioRouteChange - registering with 'RegisterReceive'");
        }
        mHeadhoneReceiver.Call("RegisterReceiver", new object[]{AndroidUtils.GetAndroidActivity(),base.name,
                                                                "OnAudioDevicePluggedIn", "OnAudioDeviceUnplugged"});
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // Skipped when Start never ran or the receiver was not created.
        if (mHeadhoneReceiver != null)
        {
            mHeadhoneReceiver.Call("UnregisterReceiver", new object[] { AndroidUtils.GetAndroidActivity() });
        }
    }

    /// <summary>
    /// Takes the string parameter that message callbacks carry and ignores it. An unassigned
    /// delegate makes the event a no-op.
    /// </summary>
    void OnAudioDevicePluggedIn(string asz_Empty)
    {
        if (this.mo_OnAudioDevicePluggedInMethod != null)
        {
            this.mo_OnAudioDevicePluggedInMethod();
        }
    }

    void OnAudioDeviceUnplugged(string asz_Empty)
    {
        if (this.mo_OnAudioDeviceUnpluggedMethod != null)
        {
            this.mo_OnAudioDeviceUnpluggedMethod();
        }
    }
}
