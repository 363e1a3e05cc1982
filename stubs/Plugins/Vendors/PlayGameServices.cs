// Stand-in for the Prime31 Google Play Game Services plugin: the service can't be had here; sign-in succeeds, and scores and achievements are logged and kept in Calls.
using System.Collections.Generic;

#pragma warning disable 67
public static class PlayGameServices
{
	public static readonly List<string> Calls = new List<string>();
	internal static bool signedIn;

	public static bool isSignedIn() { return signedIn; }

	public static void authenticate()
	{
		VendorSDK.Record(Calls, "PlayGameServices", "authenticate");
		VendorSDK.Later(() => GPGManager.RaiseAuthenticationSucceeded("player"));
	}

	public static void showAchievements()
	{
		VendorSDK.Record(Calls, "PlayGameServices", "showAchievements");
	}

	public static void submitScore(string leaderboardId, long score)
	{
		VendorSDK.Record(Calls, "PlayGameServices", "submitScore " + leaderboardId + " " + score);
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		VendorSDK.Record(Calls, "PlayGameServices", "incrementAchievement " + achievementId + " " + numSteps);
	}

	/// <summary>
	/// showsCompletionNotification is ignored here; the plugin passes it on to decide whether an
	/// unlock notification is shown.
	/// </summary>
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		VendorSDK.Record(Calls, "PlayGameServices", "unlockAchievement " + achievementId);
	}
}

public static class GPGManager
{
	public static event System.Action<string> authenticationSucceededEvent;
	public static event System.Action<string> authenticationFailedEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId)
	{
		PlayGameServices.signedIn = true;
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
	}
}
