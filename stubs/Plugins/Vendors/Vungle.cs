// Stand-in for the Vungle plugin: video ads can't be had here; init is logged and kept in Calls; its events fire only when raised.
using System.Collections.Generic;

#pragma warning disable 67
public static class Vungle
{
	public static readonly List<string> Calls = new List<string>();

	public static event System.Action onAdStartedEvent;
	public static event System.Action onAdEndedEvent;
	public static event System.Action<double, double> onAdViewedEvent;

	public static void init(string androidAppId, string iosAppId)
	{
		VendorSDK.Record(Calls, "Vungle", "init " + androidAppId);
	}

	public static void RaiseAdPlayed(double watched, double length)
	{
		if (onAdStartedEvent != null) onAdStartedEvent();
		if (onAdViewedEvent != null) onAdViewedEvent(watched, length);
		if (onAdEndedEvent != null) onAdEndedEvent();
	}
}
