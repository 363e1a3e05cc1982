/*
 * Checks the game's analytics, statistics, ads, rating prompt and Play Games sign-in by reading
 * the call lists that FlurryAndroid, ChartboostAndroid, Vungle, PlayGameServices and
 * EtceteraAndroid record, all cleared before a boot. Boot restarts the host as a new process: it
 * resets GameEntry's static alreadyLoaded flag, boots, then prunes stale handlers through
 * RunTests.Forget. Booting again with the same prefs path shows what each statistic keeps across
 * launches. Analytics instead builds a lone AnalyticsManager whose serialized fields are set
 * before its Awake. Tracker reads the current UserPropertiesTracker, which exists only after a
 * boot.
 */
using System;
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
		// The flag is static and survives between tests, so it is cleared for GameEntry to do its
		// first load again.
		typeof(GameEntry).GetField("alreadyLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		Player player = StartupJobTests.Boot(prefs);
		RunTests.Forget();
		return player;
	}

	// An AnalyticsManager as a scene holds it: its serialized fields set before its Awake.
	static AnalyticsManager Analytics(EnvironmentEnum environment, AppStoresEnum store)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = StartupJobTests.NewPrefs();
		ClearCalls();
		GameObject go = new GameObject("AnalyticsManager");
		// The object stays inactive while the fields are set, because Unity defers Awake on an
		// inactive object until it is activated, so Awake reads both values.
		go.SetActive(false);
		AnalyticsManager analytics = go.AddComponent<AnalyticsManager>();
		Make.Set(analytics, "environment", environment);
		Make.Set(analytics, "appStore", store);
		go.SetActive(true);
		return analytics;
	}

	static UserPropertiesTracker Tracker { get { return ResourceLoader.Instance.CachedUserPropertiesTracker; } }

	[Fact]
	public void AnalyticsLogsOnboardingOncePerInstallKeepsTheUserIdAndTrackingDebugShowsEventsWithPayloads()
	{
		string prefs = StartupJobTests.NewPrefs();
		Player player = Boot(prefs);
		// The first Flurry call starts the session with the key chosen for this environment and
		// store.
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_SANDBOX_ANDROID", FlurryAndroid.Calls[0]);
		// A new install logs the control-selection onboarding step during boot.
		Assert.Contains("logEvent Onboarding.SelectControlScreen", FlurryAndroid.Calls);
		player.Run("click Continue");
		player.Run("click Settings");
		player.Run("click Debug");
		player.Run("click Back");
		player.Run("click Settings");
		// The id shown in Settings is AnalyticsManager's, and the second boot with the same prefs
		// must return the same id.
		string id = AnalyticsManager.Instance.UserSwrveId;
		Assert.Contains("SwrveId \"SwrveUserId: " + id + "\"", player.Show());
		player.Run("click TrackDebug");
		Assert.True(AnalyticsManager.Instance.ShouldSendEventsToDebug);
		FlurryAndroid.Calls.Clear();
		// With tracking debug on, an event goes both to the log, with its payload in brackets, and
		// to Flurry as a dictionary.
		Assert.Contains("Event: PlayerPreferences.SoundToggled [newSetting, Off]", StoreTests.Logged(() => player.Run("click Sound")));
		Assert.Equal(new[] { "logEvent PlayerPreferences.SoundToggled {newSetting=Off}" }, FlurryAndroid.Calls);
		player.Run("click TrackDebug");
		// Toggling a second time stops the debug log.
		Assert.DoesNotContain("Event:", StoreTests.Logged(() => player.Run("click Sound")));
		player.Quit();

		Boot(prefs);
		Assert.Equal(id, AnalyticsManager.Instance.UserSwrveId);
		// Onboarding steps already logged are saved by id, here 0 and 1, and are not logged again
		// on the next launch.
		Assert.DoesNotContain(FlurryAndroid.Calls, call => call.StartsWith("logEvent Onboarding."));
		Assert.Equal(new[] { 0, 1 }, Tracker.OnboardingEvents);
	}

	[Fact]
	public void TheFlurryKeyFollowsTheEnvironmentAndTheAppStore()
	{
		Func<EnvironmentEnum, AppStoresEnum, string> key = (environment, store) => {
			Analytics(environment, store);
			// A fresh manager's first recorded call is its session start, which carries the key.
			return FlurryAndroid.Calls[0];
		};
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_ANDROID", key(EnvironmentEnum.Production, AppStoresEnum.google));
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_AMAZON", key(EnvironmentEnum.Production, AppStoresEnum.amazon));
		// The sandbox environment uses the sandbox key even for the amazon store.
		Assert.Equal("onStartSession YOUR_FLURRY_API_KEY_SANDBOX_ANDROID", key(EnvironmentEnum.SandboxNEW, AppStoresEnum.amazon));
	}

	[Fact]
	public void EventsNotForFlurryOnlyReachTheDebugLogAndLevelEventsGoToFlurryForListedLevels()
	{
		AnalyticsManager analytics = Analytics(EnvironmentEnum.SandboxNEW, AppStoresEnum.google);
		FlurryAndroid.Calls.Clear();
		analytics.ToggleEventsToDebug();
		// Passing false keeps the event off Flurry, and with debug on it still reaches the log.
		Assert.Contains("Event: Items.ItemPickup.MEDKIT [PlayerLevel, 3]", StoreTests.Logged(() => analytics.LogNamedEvent("Items.ItemPickup.MEDKIT", "PlayerLevel", "3", false)));
		Assert.Empty(FlurryAndroid.Calls);
		// Level 12 is on the Flurry level list and 13 is not.
		Assert.True(analytics.ShouldLogFlurryEventWithLevel(12));
		Assert.False(analytics.ShouldLogFlurryEventWithLevel(13));
	}

	[Fact]
	public void StatisticsCountTheStoreARunsPauseResumeAndQuitAndTheTimePlayedAndSurviveARestart()
	{
		string prefs = StartupJobTests.NewPrefs();
		Player player = Boot(prefs);
		player.Run("click Continue");
		player.Run("click Store");
		player.Run("click StoreClose");
		RunTests.Start(player);
		foreach (string command in new[] { "click Pause", "click Resume", "wait 3", "click Pause", "click MainMenu", "click Yes", "wait 1", "pause" })
			player.Run(command);
		Assert.Contains("logEvent IAP.StoreClosed", FlurryAndroid.Calls);
		string[] logged = { "RunEvent {runState=startRun}", "GamePaused {state=paused}", "GamePaused {state=resumed}", "GamePaused {state=paused}", "ContinuesInRun {continuesCount=0}", "RunEvent {runState=quit}", "RunQuit {playerLevel=1}" };
		// Substring(13) strips "logEvent Run." and leaves the name and payload. The order shows
		// the continue count and the quit logged after the second pause.
		Assert.Equal(logged, FlurryAndroid.Calls.Where(c => c.StartsWith("logEvent Run.")).Select(c => c.Substring(13)));
		// The store count is already saved to up_persist before the quit.
		Assert.Contains("<StoreOpenedCount>1<", PlayerPrefs.GetString("up_persist"));
		player.Quit();

		Boot(prefs);
		Assert.Equal((1, 1), (Tracker.StoreOpenedCount, Tracker.StartRunCount));
		// The time played, read back after a restart, falls between 12 and 16 seconds for this
		// session.
		Assert.InRange(Tracker.TotalSecondsSpentInGame, 12.0, 16.0);
	}

	[Fact]
	public void EachStartCountsASessionAndLogsThePreviousSessionsRuns()
	{
		string prefs = StartupJobTests.NewPrefs();
		Player player = Boot(prefs);
		// The first launch is session 1, and also the first since the last level-up.
		Assert.Equal((1, 1), (Tracker.TotalSessions, Tracker.SessionsSinceLastLevelUp));
		player.Run("click Continue");
		RunTests.Start(player);
		player.Quit();

		Boot(prefs);
		// The second launch counts session 2 and resets the per-session run count. It logs the
		// previous session's one run and zero deaths.
		Assert.Equal((2, 2, 0), (Tracker.TotalSessions, Tracker.SessionsSinceLastLevelUp, Tracker.SessionStartGameCount));
		Assert.Contains(FlurryAndroid.Calls, c => c.StartsWith("logEvent Sessions.SessionStatsInLevel.Global {RunsStartCount=1, DeathCount=0, SecondsInSession="));
	}

	// A new install a breath short of level 10 buys the field guide, runs into the mine, revives with LM, runs into the next obstacle, gives up and restarts.
	[Fact]
	public void ARunsDeathsReviveRefusedContinueCratesStageEndAndLevelUpAreCountedLoggedAndSavedAndTheLevelUpAsksForAReview()
	{
		Player player = RunTests.Boot();
		PersistentGameVars vars = ResourceLoader.Instance.CachedGameplayVars;
		// Being one experience point short at level 9 makes this run's end level up to 10.
		vars.playerLevel = 9;
		vars.experience = 39999;
		EtceteraAndroid.Calls.Clear();
		string log = StoreTests.Logged(() => {
			// No boost Skip; 0004 is then the purchase the log records as a Field Guide for 200.
			RunTests.Start(player, false).Run("click 0004");
			ObstacleTests.Until(player, 110f);
			// Steering left runs Gus into the next obstacle, and 5.5 s lets the death screen offer
			// its buttons. After the first death 0003 revives, logged as a Medkit for 3 living
			// metal; after the second, GiveUp refuses.
			foreach (string choice in new[] { "0003", "GiveUp" }) {
				ObstacleTests.Steer(player, -1);
				ObstacleTests.Until(player, () => ResourceLoader.Instance.TransientData.playerControllerScript.isDead);
				player.Wait(5.5f);
				player.Run("click " + choice);
				player.Wait(3.5f);
			}
		});
		// The run's distance, compared later with the total and single-run maxima.
		int d = ResourceLoader.Instance.TransientData.DistanceTraveled;
		Func<ItemIdItemCountKVPDict, string> counts = items => string.Join(" ", items.ItemList.Select(c => c.ItemName + "=" + c.ItemCount));
		string crates = counts(Tracker.CratesPickedUp);
		Assert.Contains("RATIONS=", crates);
		Assert.Equal(crates, counts(Tracker.CratesPickedUpInRun));
		foreach (string line in new[] { "Run.RunEvent {runState=startRun}", "Run.PlayerDeathEvent.Global {secondsRunning=", "Run.PlayerDeathTypeEvent.LANDMINE {distanceTravelled=", "Run.DeathFlow {state=revived}", "Onboarding.DeathScreen {step=PurchaseMedkitPressed}", "Items.ItemPurchase.ration_cards {itemName=Field Guide, cost=200, playerLevel=9}", "Items.ItemPurchase.living_metal {itemName=Medkit, cost=3, playerLevel=9}", "Run.ContinuesInRun {continuesCount=1}", "Run.DeathFlow {state=notRevived}", "PlayerLevelUp.9 {hardCurrency=" })
			Assert.Contains("Flurry: logEvent " + line, log);
		// Splitting by a phrase gives one more part than there are occurrences, so this asserts
		// exactly two death RunEvents.
		Assert.Equal(2, log.Split("Flurry: logEvent Run.RunEvent {runState=death}").Length - 1);
		Assert.Equal(1, log.Split("Flurry: logEvent Onboarding.PlayerDeath").Length - 1);
		Assert.DoesNotContain("CloseButtonPressed", log);
		// Reaching level 10 asks for exactly one review, with the amazon flag set.
		Assert.Equal(new[] { "askForReviewNow Do you like this game? | Please review the game if you do! | amazon=True" }, EtceteraAndroid.Calls);
		player.Quit();
		Assert.Contains("<ItemName>RATIONS</ItemName>", PlayerPrefs.GetString("up_persist"));

		Boot(PlayerPrefs.FilePath);
		// After the restart the tracker holds one run, two deaths, one revive and one death
		// screen, while the session death count is back to zero for the new session.
		Assert.Equal((1, 2, 0, 1, 1, 1), (Tracker.StartRunCount, Tracker.DeathCount, Tracker.SessionDeathCount, Tracker.ReviveCount, Tracker.RevivesInRun, Tracker.DeathScreenShownCount));
		Assert.Equal(((double)d, d, 1), (Tracker.TotalDistanceTravelled, Tracker.MaxDistanceTravelledInSingleRun, Tracker.SessionsInLevel.Single()));
		Assert.Equal(crates, counts(Tracker.CratesPickedUp));
		Assert.Contains(12, Tracker.OnboardingEvents);
	}

	[Fact]
	public void AdsStartChartboostAndVungleTheMenuAndTheStageEndGoOnPastTheMissingInterstitialAndFinishedOnesAreLogged()
	{
		Player player = Boot(StartupJobTests.NewPrefs());
		// Boot initialises Chartboost with its app id and caches four interstitial locations in
		// this order, then initialises Vungle.
		Assert.Equal(new[] { "init CHARTBOOST_AMAZON_APP_ID", "cacheInterstitial MainMenu", "cacheInterstitial GameEndRetry", "cacheInterstitial GameEnd", "cacheInterstitial GameEndOpenStore" }, ChartboostAndroid.Calls);
		Assert.Equal(new[] { "init VUNGLE_ANDROID_APP_ID" }, Vungle.Calls);
		ResourceLoader.Instance.CachedAdConfiguration.GameEnd = true;
		ResourceLoader.Instance.CachedAdConfiguration.AdDelay = 1;
		player.Run("click Continue");
		Assert.Contains("hasCachedInterstitial MainMenu", ChartboostAndroid.Calls);
		Assert.False(AnalyticsManager.Instance.AdOpenned);
		// With no interstitial cached, no ad opens and Start on the menu stays enabled.
		Assert.True(GameObject.Find("Start").GetComponent<UIButton>().isEnabled);

		FlurryAndroid.Calls.Clear();
		// A finished interstitial logs clicked=true for "click" and clicked=false for "close".
		ChartboostAndroidManager.RaiseDidFinishInterstitial("click");
		ChartboostAndroidManager.RaiseDidFinishInterstitial("close");
		Assert.Contains("logEvent AdInterstitial.location {clicked=true}", FlurryAndroid.Calls);
		Assert.Contains("logEvent AdInterstitial.location {clicked=false}", FlurryAndroid.Calls);
		string log = StoreTests.Logged(() => Vungle.RaiseAdPlayed(30, 30));
		Assert.Contains("onAdStartedEvent", log);
		Assert.Contains("onAdViewedEvent. watched: 30, length: 30", log);
		Assert.Contains("onAdEndedEvent", log);

		// At stage end, Store, StoreClose and TryAgain each check for a cached interstitial.
		// GameEnd is checked before the store and retry locations, and the run restarts past the
		// missing ad to the boost panel.
		player = StageEndTests.Ended(() => ResourceLoader.Instance.CachedAdConfiguration.AdDelay = 1);
		ChartboostAndroid.Calls.Clear();
		StageEndTests.Results(player);
		foreach (string button in new[] { "Store", "StoreClose", "TryAgain" })
			player.Run("click " + button);
		player.Wait(3f);
		Assert.Equal(new[] { "GameEnd", "GameEndOpenStore", "GameEnd", "GameEndRetry" }, ChartboostAndroid.Calls.Select(c => c.Replace("hasCachedInterstitial ", "")));
		Assert.Contains("BoostPanel1", player.Show());
	}

	[Fact]
	public void TheRatingPromptIsAskedOnlyForTheListedLevelsWithTheAmazonFlag()
	{
		Analytics(EnvironmentEnum.SandboxNEW, AppStoresEnum.amazon);
		AppRater rater = new AppRater();
		// Of levels 1, 2, 10 and 11, the default list prompts twice, and the second call is
		// asserted.
		foreach (int level in new[] { 1, 2, 10, 11 })
			rater.ShowForLevel(level);
		Assert.Equal(2, EtceteraAndroid.Calls.Count);
		Assert.Equal("askForReviewNow Do you like this game? | Please review the game if you do! | amazon=True", EtceteraAndroid.Calls[1]);
		// With ShowInLevels set to "3;5", level 10 no longer prompts but 5 does, so the string is
		// the semicolon-separated set of levels.
		rater.ShowInLevels = "3;5";
		rater.ShowForLevel(10);
		rater.ShowForLevel(5);
		Assert.Equal(3, EtceteraAndroid.Calls.Count);
	}

	[Fact]
	public void PlayGamesSignsInAfterTheMenuFadesInItsButtonShowsAchievementsAndRequiredPrefabsStartsTheVendorManagers()
	{
		FieldInfo signedIn = typeof(PlayGameServices).GetField("signedIn", BindingFlags.Static | BindingFlags.NonPublic);
		// signedIn is static, so it is cleared to make the boot authenticate.
		signedIn.SetValue(null, false);
		Player player = Boot(StartupJobTests.NewPrefs());
		Assert.Equal(new[] { "authenticate" }, PlayGameServices.Calls);
		Assert.True(PlayGameServices.isSignedIn());
		// The boot authenticates once, and the menu's loading overlay has faded to zero.
		Assert.Equal(0f, LoadingOverlay.Instance.pannel.alpha);

		player.Run("click Continue");
		Assert.Contains("PlayGames [Google_Play_Games_icon]", player.Show());
		// With sign-in cleared again, the first PlayGames click authenticates and shows
		// achievements. The second click, now signed in, only shows them.
		signedIn.SetValue(null, false);
		player.Run("click PlayGames");
		player.Run("wait 0.1");
		player.Run("click PlayGames");
		Assert.Equal(new[] { "authenticate", "authenticate", "showAchievements", "showAchievements" }, PlayGameServices.Calls);

		Transform required = GameObject.Find("RequiredPrefabs").transform;
		// RequiredPrefabs spawns the Play Games manager and then the Etcetera manager as its
		// children, in that order.
		Assert.Equal(new[] { "GPGManager(Clone)", "EtceteraAndroidManager(Clone)" }, Enumerable.Range(0, required.childCount).Select(i => required.GetChild(i).name));
		Assert.Contains("logEvent Onboarding.AppLaunch", FlurryAndroid.Calls);
	}
}
