// Stand-in for the Prime31 Etcetera plugin: the store's review prompt can't be shown here; the request is logged and kept in Calls.
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public static readonly List<string> Calls = new List<string>();

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		VendorSDK.Record(Calls, "Etcetera", "askForReviewNow " + title + " | " + message + " | amazon=" + isAmazonAppStore);
	}
}
