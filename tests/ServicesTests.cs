using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 8: analytics, player statistics, ads, the rating prompt and Google Play Games, against the vendor stand-ins.
public class ServicesTests
{
	static void ClearCalls()
	{
		FlurryAndroid.Calls.Clear();
		ChartboostAndroid.Calls.Clear();
		Vungle.Calls.Clear();
		PlayGameServices.Calls.Clear();
		EtceteraAndroid.Calls.Clear();
	}

	// A start of the host: a new process, so GameEntry's first load again.
	static Player Boot(string prefs)
	{
		ClearCalls();
		typeof(GameEntry).GetField("alreadyLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		return StartupJobTests.Boot(prefs);
	}

	// An AnalyticsManager as a scene holds it: its serialized fields set before its Awake.
	static AnalyticsManager Analytics(EnvironmentEnum environment, AppStoresEnum store)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = StartupJobTests.NewPrefs();
		ClearCalls();
		GameObject go = new GameObject("AnalyticsManager");
		go.SetActive(false);
		AnalyticsManager analytics = go.AddComponent<AnalyticsManager>();
		Make.Set(analytics, "environment", environment);
		Make.Set(analytics, "appStore", store);
		go.SetActive(true);
		return analytics;
	}

	static string Logged(Action act)
	{
		TextWriter was = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			act();
		} finally {
			Console.SetOut(was);
		}
		return log.ToString();
	}

	static UserPropertiesTracker Tracker { get { return ResourceLoader.Instance.CachedUserPropertiesTracker; } }

	[Fact]
	public void AnalyticsLogsOnboardingOncePerInstallKeepsTheUserIdAndTrackingDebugShowsEventsWithPayloads()
	{
		string prefs = StartupJobTests.NewPrefs();
		Player player = Boot(prefs);
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_SANDBOX_ANDROID", FlurryAndroid.Calls[0]);
		Assert.Contains("logEvent Onboarding.SelectControlScreen", FlurryAndroid.Calls);
		player.Run("click Continue");
		player.Run("click Settings");
		player.Run("click Debug");
		player.Run("click Back");
		player.Run("click Settings");
		string id = AnalyticsManager.Instance.UserSwrveId;
		Assert.Contains("SwrveId \"SwrveUserId: " + id + "\"", player.Show());
		player.Run("click TrackDebug");
		Assert.True(AnalyticsManager.Instance.ShouldSendEventsToDebug);
		FlurryAndroid.Calls.Clear();
		Assert.Contains("Event: PlayerPreferences.SoundToggled [newSetting, Off]", Logged(() => player.Run("click Sound")));
		Assert.Equal(new[] { "logEvent PlayerPreferences.SoundToggled {newSetting=Off}" }, FlurryAndroid.Calls);
		player.Run("click TrackDebug");
		Assert.DoesNotContain("Event:", Logged(() => player.Run("click Sound")));
		player.Quit();

		Boot(prefs);
		Assert.Equal(id, AnalyticsManager.Instance.UserSwrveId);
		Assert.DoesNotContain(FlurryAndroid.Calls, call => call.StartsWith("logEvent Onboarding."));
		Assert.Equal(new[] { 0, 1 }, Tracker.OnboardingEvents);
	}

	[Fact]
	public void TheFlurryKeyFollowsTheEnvironmentAndTheAppStore()
	{
		Func<EnvironmentEnum, AppStoresEnum, string> key = (environment, store) => {
			Analytics(environment, store);
			return FlurryAndroid.Calls[0];
		};
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_ANDROID", key(EnvironmentEnum.Production, AppStoresEnum.google));
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_AMAZON", key(EnvironmentEnum.Production, AppStoresEnum.amazon));
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_SANDBOX_ANDROID", key(EnvironmentEnum.SandboxNEW, AppStoresEnum.amazon));
	}

	[Fact]
	public void EventsNotForFlurryOnlyReachTheDebugLogAndLevelEventsGoToFlurryForListedLevels()
	{
		AnalyticsManager analytics = Analytics(EnvironmentEnum.SandboxNEW, AppStoresEnum.google);
		FlurryAndroid.Calls.Clear();
		analytics.ToggleEventsToDebug();
		Assert.Contains("Event: Items.ItemPickup.MEDKIT [PlayerLevel, 3]", Logged(() => analytics.LogNamedEvent("Items.ItemPickup.MEDKIT", "PlayerLevel", "3", false)));
		Assert.Empty(FlurryAndroid.Calls);
		Assert.True(analytics.ShouldLogFlurryEventWithLevel(12));
		Assert.False(analytics.ShouldLogFlurryEventWithLevel(13));
	}

	[Fact]
	public void StatisticsCountTheStoreAndTimePlayedAndSurviveARestart()
	{
		string prefs = StartupJobTests.NewPrefs();
		Player player = Boot(prefs);
		player.Run("click Continue");
		player.Run("click Store");
		player.Run("click StoreClose");
		Assert.Contains("logEvent IAP.StoreClosed", FlurryAndroid.Calls);
		player.Wait(10f);
		player.Run("pause");
		Assert.Contains("<StoreOpenedCount>1<", PlayerPrefs.GetString("up_persist"));
		player.Quit();

		Boot(prefs);
		Assert.Equal(1, Tracker.StoreOpenedCount);
		Assert.InRange(Tracker.TotalSecondsSpentInGame, 13.0, 20.0);
	}

	// Raised where the game raises them (the run's level, continue and death screens, pause menu), until those scenes run;
	// their static events keep only their initial no-op, as in a new process, so that no earlier test's level or tracker hears them.
	[Fact]
	public void ADeathAReviveAndARefusedContinueAreCountedAndTheirOnboardingStepsLoggedOnce()
	{
		foreach (Type type in new[] { typeof(GameState), typeof(GameUIController), typeof(InGameUI) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (field.GetValue(null) is Delegate subscribers)
					field.SetValue(null, subscribers.GetInvocationList()[0]);
		Boot(StartupJobTests.NewPrefs());
		UserPropertiesTracker tracker = Tracker;
		GameState.NotifyStartGame();
		ResourceLoader.Instance.TransientData.DistanceTraveled = 120;
		GameState.NotifyPlayerDeath(DamageTypes.FENCE);
		GameState.NotifyRevivePlayer(null);
		InGameUI.OnGamePausedEvent();
		InGameUI.OnGameResumedEvent();
		GameState.NotifyPlayerDeath(DamageTypes.LANDMINE);
		GameUIController.OnDeathFlowContinueQuit();
		InGameUI.OnGameQuitEvent();
		Assert.Equal((1, 2, 2, 1, 1), (tracker.StartRunCount, tracker.DeathCount, tracker.SessionDeathCount, tracker.ReviveCount, tracker.RevivesInRun));
		Assert.Equal((120.0, 120), (tracker.TotalDistanceTravelled, tracker.MaxDistanceTravelledInSingleRun));
		Assert.Equal(new[] { 1, 11, 12 }, tracker.OnboardingEvents.Where(e => e != 0).OrderBy(e => e));
		string[] calls = FlurryAndroid.Calls.ToArray();
		Assert.Single(calls, call => call == "logEvent Onboarding.PlayerDeath");
		Assert.Contains("logEvent Onboarding.DeathScreen {step=PurchaseMedkitPressed}", calls);
		Assert.DoesNotContain("logEvent Onboarding.DeathScreen {step=CloseButtonPressed}", calls);
		Assert.Contains("logEvent Run.PlayerDeathTypeEvent.LANDMINE {distanceTravelled=120}", calls);
		Assert.Contains("logEvent Run.DeathFlow {state=notRevived}", calls);
		Assert.Contains("logEvent Run.ContinuesInRun {continuesCount=1}", calls);
		Assert.Contains("logEvent Run.GamePaused {state=resumed}", calls);
		Assert.Contains("logEvent Run.RunEvent {runState=quit}", calls);
	}

	[Fact]
	public void AdsStartChartboostAndVungleReportTheMissingInterstitialAndLogFinishedOnes()
	{
		Player player = Boot(StartupJobTests.NewPrefs());
		Assert.Equal(new[] { "init CHARTBOOST_AMAZON_APP_ID", "cacheInterstitial MainMenu", "cacheInterstitial GameEndRetry", "cacheInterstitial GameEnd", "cacheInterstitial GameEndOpenStore" }, ChartboostAndroid.Calls);
		Assert.Equal(new[] { "init VUNGLE_ANDROID_APP_ID" }, Vungle.Calls);
		ResourceLoader.Instance.CachedAdConfiguration.GameEnd = true;
		ResourceLoader.Instance.CachedAdConfiguration.AdDelay = 1;
		player.Run("click Continue");
		Assert.Contains("hasCachedInterstitial MainMenu", ChartboostAndroid.Calls);
		Assert.False(AnalyticsManager.Instance.AdOpenned);
		Assert.True(GameObject.Find("Start").GetComponent<UIButton>().isEnabled);

		FlurryAndroid.Calls.Clear();
		ChartboostAndroidManager.RaiseDidFinishInterstitial("click");
		ChartboostAndroidManager.RaiseDidFinishInterstitial("close");
		Assert.Contains("logEvent AdInterstitial.location {clicked=true}", FlurryAndroid.Calls);
		Assert.Contains("logEvent AdInterstitial.location {clicked=false}", FlurryAndroid.Calls);
		string log = Logged(() => Vungle.RaiseAdPlayed(30, 30));
		Assert.Contains("onAdStartedEvent", log);
		Assert.Contains("onAdViewedEvent. watched: 30, length: 30", log);
		Assert.Contains("onAdEndedEvent", log);
	}

	[Fact]
	public void TheRatingPromptIsAskedOnlyForTheListedLevelsWithTheAmazonFlag()
	{
		Analytics(EnvironmentEnum.SandboxNEW, AppStoresEnum.amazon);
		AppRater rater = new AppRater();
		foreach (int level in new[] { 1, 2, 10, 11 })
			rater.ShowForLevel(level);
		Assert.Equal(2, EtceteraAndroid.Calls.Count);
		Assert.Equal("askForReviewNow Do you like this game? | Please review the game if you do! | amazon=True", EtceteraAndroid.Calls[1]);
		rater.ShowInLevels = "3;5";
		rater.ShowForLevel(10);
		rater.ShowForLevel(5);
		Assert.Equal(3, EtceteraAndroid.Calls.Count);
	}

	[Fact]
	public void PlayGamesSignsInAfterTheMenuFadesInItsButtonShowsAchievementsAndRequiredPrefabsStartsTheVendorManagers()
	{
		FieldInfo signedIn = typeof(PlayGameServices).GetField("signedIn", BindingFlags.Static | BindingFlags.NonPublic);
		signedIn.SetValue(null, false);
		Player player = Boot(StartupJobTests.NewPrefs());
		Assert.Equal(new[] { "authenticate" }, PlayGameServices.Calls);
		Assert.True(PlayGameServices.isSignedIn());
		Assert.Equal(0f, LoadingOverlay.Instance.pannel.alpha);

		player.Run("click Continue");
		Assert.Contains("PlayGames [Google_Play_Games_icon]", player.Show());
		signedIn.SetValue(null, false);
		player.Run("click PlayGames");
		player.Run("wait 0.1");
		player.Run("click PlayGames");
		Assert.Equal(new[] { "authenticate", "authenticate", "showAchievements", "showAchievements" }, PlayGameServices.Calls);

		Transform required = GameObject.Find("RequiredPrefabs").transform;
		Assert.Equal(new[] { "GPGManager(Clone)", "EtceteraAndroidManager(Clone)" }, Enumerable.Range(0, required.childCount).Select(i => required.GetChild(i).name));
		Assert.Contains("logEvent Onboarding.AppLaunch", FlurryAndroid.Calls);
	}
}
