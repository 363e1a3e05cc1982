// Stand-in for the Prime31 Facebook plugin: Facebook can't be reached here; calls are logged and kept in Calls; login opens a session
// and the share dialog shares, each answered on a later frame.
using System.Collections.Generic;
using System.Linq;

public static class FacebookAndroid
{
	public static readonly List<string> Calls = new List<string>();
	internal static bool sessionValid;

	public static void init(bool printKeyHash)
	{
		VendorSDK.Record(Calls, "Facebook", "init");
	}

	public static bool isSessionValid() { return sessionValid; }

	public static void login()
	{
		VendorSDK.Record(Calls, "Facebook", "login");
		VendorSDK.Later(FacebookManager.RaiseSessionOpened);
	}

	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		VendorSDK.Record(Calls, "Facebook", "showFacebookShareDialog {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
		VendorSDK.Later(() => FacebookManager.RaiseShareDialogSucceeded(parameters));
	}
}

public static class FacebookManager
{
	public static event System.Action sessionOpenedEvent;
	public static event System.Action<Dictionary<string, object>> shareDialogSucceededEvent;

	internal static void RaiseSessionOpened()
	{
		FacebookAndroid.sessionValid = true;
		if (sessionOpenedEvent != null) sessionOpenedEvent();
	}

	internal static void RaiseShareDialogSucceeded(Dictionary<string, object> result)
	{
		if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(result);
	}
}
