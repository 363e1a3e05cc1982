/*
 * Wires the game to Chartboost interstitials on Android. Init subscribes handlers to
 * ChartboostAndroidManager events, initializes the SDK with credentials chosen by app store and
 * pre-caches four interstitial locations, while OnDestroy removes the same handlers. Finish
 * reasons from the SDK are mapped to dismiss, close and click handlers, and close and click are
 * logged to analytics with a clicked flag. Load failures are forwarded to the static
 * didFailToLoadInterstitialEvent so other scripts can react.
 */
using UnityEngine;

public class CBUIManagerMartians : MonoSingleton<CBUIManagerMartians>
{
    //PUBLIC EVENTS
    public static event System.Action<string> didFailToLoadInterstitialEvent;

    protected override void Init()
    {
        #region ChartBoost MARTIANS
        // listen for the mathod failing to load urls
        ChartboostAndroidManager.didFailToLoadUrlEvent += this.failToLoadInterstitialEvent;

        // listen to some events so we can know when an interstitial is closed
        ChartboostAndroidManager.didFinishInterstitialEvent += this.didFinishInterstitialEvent;

        // listen to some caching and showing events
        ChartboostAndroidManager.didCacheInterstitialEvent += didCacheInterstitialEvent;
        ChartboostAndroidManager.didShowInterstitialEvent += didShowInterstitialEvent;

        // more apps events
        ChartboostAndroidManager.didCloseMoreAppsEvent += didCloseMoreAppsEvent;
        ChartboostAndroidManager.didCacheMoreAppsEvent += didCacheMoreAppsEvent;
        ChartboostAndroidManager.didShowMoreAppsEvent += didShowMoreAppsEvent;
        #endregion

        // Only the google and amazon stores get an init call. Any other AppStore value leaves the
        // SDK without one, while the cache requests below still run.
        if (AnalyticsManager.Instance.AppStore == AppStoresEnum.google)
            ChartboostAndroid.init("CHARTBOOST_GOOGLE_APP_ID", "CHARTBOOST_GOOGLE_APP_SIGNATURE", true);
        else if (AnalyticsManager.Instance.AppStore == AppStoresEnum.amazon)
            ChartboostAndroid.init("CHARTBOOST_AMAZON_APP_ID", "CHARTBOOST_AMAZON_APP_SIGNATURE", true);

        // These location names are the keys that hasCachedInterstitial checks in ShowInterstitial.
        ChartboostAndroid.cacheInterstitial("MainMenu");
        ChartboostAndroid.cacheInterstitial("GameEndRetry");
        ChartboostAndroid.cacheInterstitial("GameEnd");
        ChartboostAndroid.cacheInterstitial("GameEndOpenStore");
    }

    void OnEnable()
    {

    }
    
    void OnDestroy()
    {
        // listen for the mathod failing to load urls
        ChartboostAndroidManager.didFailToLoadUrlEvent -= this.failToLoadInterstitialEvent;

        // listen to some events so we can know when an interstitial is closed
        ChartboostAndroidManager.didFinishInterstitialEvent -= this.didFinishInterstitialEvent;

        // listen to some caching and showing events
        ChartboostAndroidManager.didCacheInterstitialEvent -= didCacheInterstitialEvent;
        ChartboostAndroidManager.didShowInterstitialEvent -= didShowInterstitialEvent;

        // more apps events
        ChartboostAndroidManager.didCloseMoreAppsEvent -= didCloseMoreAppsEvent;
        ChartboostAndroidManager.didCacheMoreAppsEvent -= didCacheMoreAppsEvent;
        ChartboostAndroidManager.didShowMoreAppsEvent -= didShowMoreAppsEvent;
    }

    public void ShowInterstitial(string location)
    {
        AnalyticsManager.Instance.AdOpenned = true;

        // The cache check only feeds the log line. The call then goes through
        // failToLoadInterstitialEvent, so AdOpenned is false again on return and
        // didFailToLoadInterstitialEvent fires with this location.
        bool hasInterstitial = ChartboostAndroid.hasCachedInterstitial(location);
        Debug.Log("ShowInterstitial location is cached?:" + hasInterstitial);
        failToLoadInterstitialEvent(location);
    }

    private void failToLoadInterstitialEvent(string location)
    {
        // AdOpenned is cleared before listeners run, so they already see no ad open.
        AnalyticsManager.Instance.AdOpenned = false;

        Debug.Log("MANAGER didFailToLoadInterstitialEvent 1 : " + location);
        didFailToLoadInterstitialEvent(location);
        Debug.Log("MANAGER didFailToLoadInterstitialEvent 2 : " + location);
    }

    #region Chartboost MARTIANS Events 
    void didDismissInterstitialEvent(string location)
    {
        Debug.Log("MANAGER didDismissInterstitialEvent: " + location);
        
    }

    void didFinishInterstitialEvent(string reason)
    {
        // Reasons other than dismiss, close and click are ignored. Each handler is passed the
        // fixed text "location", so their logs and analytics event names carry that text.
        if (reason == "dismiss")
            didDismissInterstitialEvent("location");

        if (reason == "close")
            didCloseInterstitialEvent("location");

        if (reason == "click")
            didClickInterstitialEvent("location");        
    }

    void didCloseInterstitialEvent(string location)
    {
        Debug.LogWarning("MANAGER didCloseInterstitialEvent: " + location);
        // Logs AdInterstitial plus the location with clicked set to false; the click handler logs
        // the same event name with true.
        AnalyticsManager.Instance.LogNamedEvent("AdInterstitial." + location, "clicked", "false", true);
    }

    void didClickInterstitialEvent(string location)
    {
        Debug.LogWarning("MANAGER didClickInterstitialEvent: " + location);

        AnalyticsManager.Instance.LogNamedEvent("AdInterstitial." + location, "clicked", "true", true);
    }

    void didCacheInterstitialEvent(string location)
    {
        Debug.Log("MANAGER didCacheInterstitialEvent: " + location);
    }

    void didShowInterstitialEvent(string location)
    {
        Debug.Log("MANAGER didShowInterstitialEvent: " + location);
    }

    void didFailToLoadMoreAppsEvent()
    {
        Debug.Log("MANAGER didFailToLoadMoreAppsEvent");
    }

    void didDismissMoreAppsEvent()
    {
        Debug.Log("MANAGER didDismissMoreAppsEvent");
    }

    void didCloseMoreAppsEvent()
    {
        Debug.Log("MANAGER didCloseMoreAppsEvent");
    }

    void didClickMoreAppsEvent()
    {
        Debug.Log("MANAGER didClickMoreAppsEvent");
    }

    void didCacheMoreAppsEvent()
    {
        Debug.Log("MANAGER didCacheMoreAppsEvent");
    }

    void didShowMoreAppsEvent()
    {
        Debug.Log("MANAGER didShowMoreAppsEvent");
    }
    #endregion
}
