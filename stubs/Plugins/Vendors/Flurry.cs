// Stand-in for the Prime31 Flurry plugin: analytics can't be had here; sessions and events are logged and kept in Calls.
using System.Collections.Generic;
using System.Linq;

public static class FlurryAndroid
{
	public static readonly List<string> Calls = new List<string>();

	public static void onStartSession(string apiKey, bool initializeInMobi, bool initializeAppCircle, bool enableLocationReporting)
	{
		VendorSDK.Record(Calls, "Flurry", "onStartSession " + apiKey);
	}

	public static void setLogEnabled(bool enable)
	{
		VendorSDK.Record(Calls, "Flurry", "setLogEnabled " + enable);
	}

	public static void logEvent(string eventName)
	{
		VendorSDK.Record(Calls, "Flurry", "logEvent " + eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		VendorSDK.Record(Calls, "Flurry", "logEvent " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}
}
