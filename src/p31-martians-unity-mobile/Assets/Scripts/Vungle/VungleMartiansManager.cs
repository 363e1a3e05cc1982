/*
 * Initializes the Vungle ad SDK with separate Android and iOS app ids when the object starts, and
 * logs ad start, end and viewed events as warnings. OnDestroy removes all three handlers.
 */
using UnityEngine;

public class VungleMartiansManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // init Vungle ad system
        Vungle.init("VUNGLE_ANDROID_APP_ID", "VUNGLE_IOS_APP_ID");

        // listen for events
        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.onAdEndedEvent += onAdEndedEvent;
        Vungle.onAdViewedEvent += onAdViewedEvent;
    }

    void OnDestroy()
    {
        Vungle.onAdStartedEvent -= onAdStartedEvent;
        Vungle.onAdEndedEvent -= onAdEndedEvent;
        Vungle.onAdViewedEvent -= onAdViewedEvent;
    }

    void onAdStartedEvent()
    {
        Debug.LogWarning("onAdStartedEvent");
    }

    void onAdEndedEvent()
    {
        Debug.LogWarning("onAdEndedEvent");
    }

    /// <summary>
    /// The SDK reports watched and length as doubles, and they are only logged.
    /// </summary>
    void onAdViewedEvent(double watched, double length)
    {
        Debug.LogWarning("onAdViewedEvent. watched: " + watched + ", length: " + length);
    }
}
