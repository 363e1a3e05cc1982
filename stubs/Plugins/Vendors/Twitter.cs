// Stand-in for the Prime31 Twitter plugin: Twitter can't be reached here; calls are logged and kept in Calls; the login dialog logs the player in
// and a status update is posted, each answered on a later frame.
using System.Collections.Generic;

#pragma warning disable 67
public static class TwitterAndroid
{
	public static readonly List<string> Calls = new List<string>();
	internal static bool loggedIn;

	public static void init(string consumerKey, string consumerSecret)
	{
		VendorSDK.Record(Calls, "Twitter", "init");
	}

	public static bool isLoggedIn() { return loggedIn; }

	public static void showLoginDialog()
	{
		VendorSDK.Record(Calls, "Twitter", "showLoginDialog");
		VendorSDK.Later(() => TwitterManager.RaiseLoginSucceeded("player"));
	}

	public static void postStatusUpdate(string status)
	{
		VendorSDK.Record(Calls, "Twitter", "postStatusUpdate " + status);
		VendorSDK.Later(() => TwitterManager.RaiseRequestDidFinish(status));
	}
}

public static class TwitterManager
{
	public static event System.Action<string> loginFailedEvent;
	public static event System.Action<string> loginSucceededEvent;
	public static event System.Action<string> requestDidFailEvent;
	public static event System.Action<object> requestDidFinishEvent;
	public static event System.Action<bool> tweetSheetCompletedEvent;

	internal static void RaiseLoginSucceeded(string username)
	{
		TwitterAndroid.loggedIn = true;
		if (loginSucceededEvent != null) loginSucceededEvent(username);
	}

	internal static void RaiseRequestDidFinish(object result)
	{
		if (requestDidFinishEvent != null) requestDidFinishEvent(result);
	}
}
