// Stand-in for the Prime31 Chartboost plugin: ads can't be had here; it records what is asked, caches nothing, and its events fire only when raised.
using System.Collections.Generic;

#pragma warning disable 67
public static class ChartboostAndroid
{
	public static readonly List<string> Calls = new List<string>();

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		VendorSDK.Record(Calls, "Chartboost", "init " + appId);
	}

	public static void cacheInterstitial(string location)
	{
		VendorSDK.Record(Calls, "Chartboost", "cacheInterstitial " + location);
	}

	public static bool hasCachedInterstitial(string location)
	{
		VendorSDK.Record(Calls, "Chartboost", "hasCachedInterstitial " + location);
		// Fixed false in this stub, unlike the plugin, which reports true once an interstitial for
		// the location has loaded.
		return false;
	}
}

public static class ChartboostAndroidManager
{
	public static event System.Action<string> didCacheInterstitialEvent;
	public static event System.Action didCacheMoreAppsEvent;
	public static event System.Action didCloseMoreAppsEvent;
	public static event System.Action<string> didFailToLoadUrlEvent;
	public static event System.Action<string> didFinishInterstitialEvent;
	public static event System.Action<string> didShowInterstitialEvent;
	public static event System.Action didShowMoreAppsEvent;

	public static void RaiseDidFinishInterstitial(string reason)
	{
		if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(reason);
	}
}
