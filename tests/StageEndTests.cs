/*
 * Drives the stage-end screen in two ways. Whole runs go from a fresh boot through death and the
 * give-up click; the lower tests build the screen's controller on its own over the menu and call
 * StageEndGo and the share reward directly. Ended boots and starts a run, and GiveUp kills the
 * player and clicks through the continue screen. Results then steps game time until TryAgain
 * enables, closing and recording each unlock screen on the way. The asserts read the current
 * ResourceLoader and AchievementsManager state and the saved PlayerPrefs strings. The last tests
 * check the achievement, rank and experience rules on objects built in the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 7's stage-end jobs, played through the run's scenes as a player would, and the rules they rest on.
public class StageEndTests
{
	/// <summary>
	/// Text, Shown and Enabled prepend this root, so their paths are relative; player.Run clicks
	/// take either a bare button name or a full path built from it.
	/// </summary>
	const string End = "GameUI/StageEnd/";
	const GameItemAchievementId J = GameItemAchievementId.JUMP, D = GameItemAchievementId.DISTANCE;

	/// <summary>
	/// These getters go through the singletons on every access instead of caching, so after a boot
	/// or restart they return the objects now in use.
	/// </summary>
	static PersistentGameVars Vars { get { return ResourceLoader.Instance.CachedGameplayVars; } }
	static TransientGameVars Run { get { return ResourceLoader.Instance.TransientData; } }
	static AchievementsManager Manager { get { return AchievementsManager.Instance; } }
	static UserPropertiesTracker Tracker { get { return ResourceLoader.Instance.CachedUserPropertiesTracker; } }

	/// <summary>
	/// GameObject.Find returns null for an object it cannot find, so Text throws there; callers
	/// check Shown first where a label may be absent.
	/// </summary>
	static string Text(string path) { return GameObject.Find(End + path).GetComponent<UILabel>().text; }
	static bool Shown(string path) { return GameObject.Find(End + path) != null; }
	/// <summary>
	/// TryAgain turning enabled marks the end of the results sequence; until then a click on it
	/// reports it as disabled.
	/// </summary>
	static bool Enabled() { return GameObject.Find(End + "TryAgain").GetComponent<UIButton>().isEnabled; }
	/// <summary>
	/// Joins the labels Digit1 to Digit6 in that order; the first test expects the result to read
	/// as the distance in plain decimal.
	/// </summary>
	static string Counter() { return string.Concat(Enumerable.Range(1, 6).Select(i => Text("Distance/Counter/Digit" + i))); }

	// Gus runs five seconds (then during), is killed and gives up on the continue screen; distance, if given, stands for a longer run.
	static Player GiveUp(Player player, int distance = 0, Action during = null)
	{
		// The five seconds let the run get under way before during is called, so hooks see a live
		// run and can read currencies before the stage end credits anything.
		player.Wait(5f);
		during?.Invoke();
		Run.playerControllerScript.GetComponent<PlayerDamage>().Kill(DamageTypes.FENCE);
		// The forced distance is written after the kill and before the give-up, so the stage end
		// reads it in place of what the five seconds covered; 0 keeps the real distance.
		if (distance > 0)
			Run.DistanceTraveled = distance;
		player.Wait(5.5f);
		player.Run("click GiveUp");
		return player;
	}

	// A new install, set up, starts a run (tutorials off, no boost) and gives up.
	internal static Player Ended(Action setup = null, int distance = 0, Action during = null)
	{
		// setup runs after the boot has loaded saved state and before the run starts, so a level
		// or experience it sets is what the run and its stage end start from.
		Player player = RunTests.Boot();
		setup?.Invoke();
		return GiveUp(RunTests.Start(player), distance, during);
	}

	// Waits out the results, closing each unlock screen as it opens; returns what each one showed.
	internal static List<string> Results(Player player)
	{
		List<string> shown = new List<string>();
		// Polls in half-second steps at most 100 times, which is 50 s of game time; if TryAgain
		// never enables, the list gathered so far is returned and the caller's asserts fail
		// instead.
		for (int i = 0; i < 100 && !Enabled(); i++) {
			player.Wait(0.5f);
			// An unlock screen counts as open when its close button exists; it is read before the
			// close click, after which the Unlock screen is no longer shown.
			if (Shown("Unlock/Content/UnlockClose")) {
				string content = "Unlock/Content/";
				// Each entry is Header, a space and Name, then " model" when ItemContainer has a
				// child, else " torso" when a Torso object shows, else nothing; for example
				// "UNIFORM UNLOCKED! British torso".
				shown.Add(Text(content + "Header") + " " + Text(content + "Name") + (GameObject.Find(End + content + "ItemContainer").transform.childCount > 0 ? " model" : Shown(content + "Torso") ? " torso" : ""));
				player.Run("click UnlockClose");
				// The half second after closing gives the next unlock screen time to open before
				// the loop checks again.
				player.Wait(0.5f);
			}
		}
		return shown;
	}

	[Fact]
	public void ResultsTurnTheRunIntoExperienceLevelRankAndCurrenciesAndSaveThem()
	{
		// rc and lm are read during the run, before the stage end credits anything, so the asserts
		// can compare gains.
		int rc = 0, lm = 0;
		PlayGameServices.Calls.Clear();
		// At level 2, 2499 experience is one short of the 2500 that level needs, so this run's
		// gain crosses it once; the asserts show the 2500 taken off and the rest carried over.
		Player player = Ended(() => { Vars.playerLevel = 2; Vars.experience = 2499; }, 0, () => { rc = Vars.RationCards; lm = Vars.LivingMetal; });
		int d = Run.DistanceTraveled;
		float bonus = ResourceLoader.Instance.CachedGameplayModifiers.GetDistanceMultiplierWithDistance(d).multiplier;
		Assert.True(d > 0);
		// The distance goes to the level's leaderboard as soon as the screen opens.
		Assert.Contains("submitScore LEADERBOARD_ID_LEVEL_1 " + d, PlayGameServices.Calls);
		// The labels start on the old level and rank, and the results animation moves them later.
		Assert.Equal(("GAME OVER", "2", "PRIVATE"), (Text("Header"), Text("PlayerLevel"), Text("Rank")));
		// The saved values already hold the outcome before the animation ends: level 3, the
		// carried experience, and a fifth of d rounded in ration cards (d = 103 gives 20.6, which
		// rounds to 21).
		Assert.Equal((3, 2499 + Mathf.RoundToInt(d * bonus) - 2500, rc + Mathf.RoundToInt(d * 0.2f)), (Vars.playerLevel, Vars.experience, Vars.RationCards));
		Assert.False(Enabled());
		Assert.Equal(new[] { "NEW ITEM UNLOCKED! Compass model" }, Results(player));
		// LMGained shows the 2 Living Metal paid for reaching level 3, and RC is shown with
		// thousands separators.
		Assert.Equal(("3", "2ND LIEUTENANT", "2", (rc + Mathf.RoundToInt(d * 0.2f)).ToString("N0")), (Text("PlayerLevel"), Text("Rank"), Text("LMGained"), Text("CurrencyDisplay/RC")));
		Assert.True(Shown("Rank/Icon1") && !Shown("Rank/Icon2"));
		Assert.Equal((lm + 2, d.ToString()), (Vars.LivingMetal, Counter()));
		Assert.True(Shown("Distance/PersonalBest"));
		// One regex with three lookaheads checks that the saved persist string holds the new
		// level, the new Living Metal and the personal best, in any order.
		Assert.Matches("(?s)(?=.*<playerLevel>3<)(?=.*<LivingMetal>" + (lm + 2) + "<)(?=.*<personalBest>\\s*<int>" + d + "<)", PlayerPrefs.GetString("mw_persist"));
	}

	[Fact]
	public void EachLevelReachedOpensItsUnlocksInTurnThenLevel2OnceAndTheShareButtonsWaitForThem()
	{
		int lm = 0;
		// From level 1 with 0 experience, 3000 m climbs to level 5, the same climb the StageEndGo
		// test below checks numerically.
		Player player = Ended(null, 3000, () => lm = Vars.LivingMetal);
		TwitterAndroid.Calls.Clear();
		// While the results still play, both share buttons report disabled and Twitter gets no
		// call.
		Assert.Equal(End + "Twitter is disabled\n", player.Run("click " + End + "Twitter"));
		Assert.Equal(End + "Facebook is disabled\n", player.Run("click " + End + "Facebook"));
		Assert.Empty(TwitterAndroid.Calls);
		// Results returns the screens in opening order; the second map's unlock appears once,
		// last, even though the run passes several levels.
		Assert.Equal(new[] { "NEW ITEM UNLOCKED! Helmet model", "UNIFORM UNLOCKED! British torso", "NEW ITEM UNLOCKED! Compass model", "NEW ITEM UNLOCKED! Field Guide model", "UNIFORM UNLOCKED! Russian torso", "NEW LEVEL UNLOCKED! FOREST CHASE" }, Results(player));
		Assert.Equal(("5", "LIEUTENANT"), (Text("PlayerLevel"), Text("Rank")));
		Assert.True(Shown("Rank/Icon2") && Shown("Store/New"));
		// The map unlock is also kept in the modifiers' level2Unlocked flag, not only shown.
		Assert.True(ResourceLoader.Instance.CachedGameplayModifiers.level2Unlocked);
		Assert.Equal(lm + 2 + 2 + 3 + 3 + 1, Vars.LivingMetal); // the rewards of levels 2 to 5, and First Steps' (500 m)
	}

	[Fact]
	public void CompletedAchievementsTickPayOnceAndMakeWayForTheNextUntilAllAreComplete()
	{
		int lm = 0;
		// Level 12 keeps level-up rewards out of the Living Metal count, and id 4 is marked
		// complete beforehand so the rotation has to skip it.
		Player player = Ended(() => { Vars.playerLevel = 12; ResourceLoader.Instance.CachedAchievementProgress.CompletedIds("1").Add(4); }, 500, () => {
			PlayGameServices.Calls.Clear();
			for (int i = 0; i < 10; i++)
				Manager.AddId(GameItemAchievementId.PICKUP_RATIONCARD);
			lm = Vars.LivingMetal;
		});
		// Each pickup reaches Play Games services at once, as an increment of 1, before the run
		// ends.
		Assert.Equal(10, PlayGameServices.Calls.Count(c => c == "incrementAchievement CgkIgmwEAIQAw 1"));
		Results(player);
		// lm was read after the ten pickups, so this 2 counts only what the stage end paid.
		Assert.Equal(lm + 2, Vars.LivingMetal);
		Assert.Equal(("Hurdler", "Long March"), (Text("Achievements/Achievement1/Title"), Text("Achievements/Achievement2/Title")));
		// The saved list keeps completion order: the preset 4, then 1 and 2 from this run.
		Assert.Contains("<completedIds>\n    <int>4</int>\n    <int>1</int>\n    <int>2</int>", PlayerPrefs.GetString("mw_currentAchievements"));
		// The two open slots are refilled with the next incomplete ids, 3 and 5.
		Assert.Equal(new[] { 3, 5 }, ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements("1").Select(a => a.Id));
		Assert.DoesNotContain("ALL ACHIEVEMENTS COMPLETE", player.Show());

		// The second run is TryAgain, Skip on the boost panel, then death at 1500 m, with 20 jumps
		// added after resuming from the pause.
		player.Run("click TryAgain");
		player.Wait(3f);
		player.Run("click Skip");
		GiveUp(player, 1500, () => {
			player.Run("click Pause");
			string shown = player.Show();
			Assert.Contains("Title \"Hurdler\"", shown);
			Assert.Contains("Title \"Long March\"", shown);
			player.Run("click Resume");
			player.Wait(3f);
			for (int i = 0; i < 20; i++)
				Manager.AddId(J);
		});
		Results(player);
		// Completing the last two shows the all-complete text, sets the manager flag and makes the
		// menu count read 5/5.
		Assert.Contains("Text \"ALL ACHIEVEMENTS COMPLETE!\"", player.Show());
		Assert.True(Manager.AllAchievementsComplete);
		player.Run("click MainMenu");
		player.Wait(1f);
		Assert.Contains("Level1Achievements \"5/5\"", player.Show());
	}

	// At the last level the experience bar fills short of a level-up; an achievement bar of the small size stays within its 262.
	[Fact]
	public void AtTheLastLevelTheResultsEndWithoutALevelUpAndTheBarsStayInTheirFrames()
	{
		// At the last level, 450 m gives 450 × 3 = 1350 experience, which is added without a
		// level-up while both bars stay inside their frames.
		Player player = Ended(() => { Vars.playerLevel = 12; Vars.experience = 999999990; }, 450);
		Results(player);
		Assert.True(Enabled());
		Assert.Equal((12, "12", 999999990 + 1350), (Vars.playerLevel, Text("PlayerLevel"), Vars.experience));
		Assert.InRange(GameObject.Find(End + "ExpBar/Bar").transform.localScale.x, 300f, 332f);
		Assert.InRange(GameObject.Find(End + "Achievements/Achievement2/XPBar/Bar").transform.localScale.x, 0.85f * 262f, 262f);
	}

	// Shared on the second run's stage end: the first screen's buttons, gone with their scene, hear nothing; the shared achievements hold one completion handler each, so its completion is recorded once.
	[Fact]
	public void TheFirstShareOnTwitterCreditsLivingMetalAndSaysThanksAndAFacebookShareThenCreditsNothing()
	{
		// The first run's results are closed so that the second stage end is the only live one.
		Player player = Ended();
		Results(player);
		// Marking the daily reward as just given keeps its panel from opening on the menu, where
		// it would disable Start.
		ResourceLoader.Instance.CachedDailyRewards.lastRewardGranted = DateTime.Now;
		player.Run("click " + End + "MainMenu");
		player.Wait(1f);
		player.Run("click Start");
		player.Wait(3f);
		player.Run("click Skip");
		Results(GiveUp(player, 500));
		// The 500 m achievement, id 2, is recorded once across both runs' screens.
		Assert.Equal(new[] { 2 }, ResourceLoader.Instance.CachedAchievementProgress.CompletedIds("1"));
		int d = Run.DistanceTraveled;
		int lm = Vars.LivingMetal, reward = ResourceLoader.Instance.CachedSocialText.LivingMetalRewardQuantity;
		TwitterAndroid.Calls.Clear();
		// Twitter asks for a login first and then posts the survived distance; the short wait lets
		// both calls land.
		player.Run("click Twitter");
		player.Wait(0.2f);
		Assert.Equal(2, TwitterAndroid.Calls.Count);
		Assert.Equal("showLoginDialog", TwitterAndroid.Calls[0]);
		Assert.StartsWith("postStatusUpdate I survived " + d + "m.", TwitterAndroid.Calls[1]);
		// The first share pays LivingMetalRewardQuantity, saves the shared flag and opens a thanks
		// screen, whose close re-enables the buttons.
		Assert.Equal(lm + reward, Vars.LivingMetal);
		Assert.Contains("<hasSharedToSocialMedia>true<", PlayerPrefs.GetString("mw_persist"));
		Assert.Equal("THANKS FOR SHARING!", Text("Unlock/Content/Header"));
		player.Run("click UnlockClose");
		player.Wait(0.5f);
		Assert.True(!Shown("Unlock") && Enabled());

		// Facebook then runs init, login and its share dialog, but the flag is already set, so it
		// pays nothing and opens no thanks screen; each network's counter shows one share.
		FacebookAndroid.Calls.Clear();
		player.Run("click Facebook");
		player.Wait(0.2f);
		Assert.Equal(new[] { "init", "login" }, FacebookAndroid.Calls.Take(2));
		Assert.Matches("showFacebookShareDialog \\{link=http://bit.ly/17MxRxR, .*caption=The Great Martian War, description=I survived " + d + "m ", FacebookAndroid.Calls[2]);
		Assert.Equal(lm + reward, Vars.LivingMetal);
		Assert.False(Shown("Unlock"));
		Assert.Equal((1, 1), (Tracker.TwitterShareCounter, Tracker.FacebookShareCounter));
	}

	[Fact]
	public void ButtonsWaitForResultsAndTheAdCheckThenStoreTryAgainAndMainMenuLeave()
	{
		// AdCount 1 is set before the run, and this stage end then asks Chartboost once for a
		// cached interstitial.
		Player player = Ended(() => ResourceLoader.Instance.CachedAdConfiguration.AdCount = 1);
		ChartboostAndroid.Calls.Clear();
		Assert.Equal("GameUI/StageEnd/TryAgain is disabled\n", player.Run("click " + End + "TryAgain"));
		Results(player);
		Assert.Equal(new[] { "hasCachedInterstitial GameEnd" }, ChartboostAndroid.Calls);
		Assert.True(Enabled());
		// The store replaces the stage-end screen, and closing it brings the stage end back with
		// TryAgain still enabled.
		player.Run("click Store");
		Assert.True(GameObject.Find("GameUI/StoreScreen/UpgradesTab") && !GameObject.Find("GameUI/StageEnd"));
		player.Run("click StoreClose");
		Assert.True(Enabled());

		// The cluster controller is found before TryAgain so that the same object can be checked
		// after the restart.
		ClusterController clusters = UnityEngine.Object.FindObjectOfType(typeof(ClusterController)) as ClusterController;
		player.Run("click TryAgain");
		player.Wait(0.2f);
		// TryAgain fades the loading overlay in and reloads the run: the boost panel shows, the
		// stage end is gone, clusters are visible and the player is back near the start.
		Assert.True(LoadingOverlay.Instance.pannel.alpha > 0f);
		player.Wait(3f);
		Assert.Contains("BoostPanel1", player.Show());
		Assert.True(!GameObject.Find("GameUI/StageEnd") && clusters.visibleClusters.Count > 0 && Run.playerControllerScript.transform.position.z < 5f);
		player.Run("click Skip");
		// With the doubler owned, the second stage end makes no ad query, and
		// DeathScreenShownCount counts both stage ends.
		Vars.doubleRations = true;
		ChartboostAndroid.Calls.Clear();
		Results(GiveUp(player));
		Assert.Empty(ChartboostAndroid.Calls);
		Assert.Equal(2, Tracker.DeathScreenShownCount);
		player.Run("click " + End + "MainMenu");
		player.Wait(1f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	// The stage-end screen on its own over the menu (sound off: no level's GameSound), for the game's StageEndGo and share reward.
	static StageCompleteController Screen(string prefs)
	{
		// The same prefs path passed twice gives a new screen over the same saved data, which is
		// how the share test sees a flag saved by an earlier screen.
		StartupJobTests.Boot(prefs);
		RunTests.Forget();
		Vars.sound = false;
		GameObject root = new GameObject("GameUI");
		GameObject go = StageEndScreen.Build(root, root.AddComponent<GameUIController>());
		go.SetActive(true);
		return go.GetComponent<StageCompleteController>();
	}

	// StageEndGo after a run of distance: the level and experience saved, the ration cards credited.
	static (int, int, int) Go(StageCompleteController end, int level, int experience, int distance, bool doubled = false)
	{
		Vars.playerLevel = level;
		Vars.experience = experience;
		Vars.doubleRations = doubled;
		Run.DistanceTraveled = distance;
		int rc = Vars.RationCards;
		// SendMessage calls StageEndGo at once, so the tuple holds level and experience after the
		// call and the ration cards gained against the count read just before.
		end.SendMessage("StageEndGo", null);
		return (Vars.playerLevel, Vars.experience, Vars.RationCards - rc);
	}

	[Fact]
	public void ExperienceIsTheDistanceTimesItsMultiplierAndRationCardsAFifthOfItDoubledByTheDoubler()
	{
		// At level 12, the last, no level-up hides the gain: 100 m gives 100 (×1), 101 m gives 202
		// (×2), 300 m gives 900 (×3) and 2500 m gives 17500 (×7).
		StageCompleteController end = Screen(StartupJobTests.NewPrefs());
		Assert.Equal((12, 100, 20), Go(end, 12, 0, 100));
		// Ration cards are a fifth of the distance, rounded: 101 × 0.2 = 20.2 gives 20, and the
		// doubler turns 300 m's 60 into 120.
		Assert.Equal((12, 202, 20), Go(end, 12, 0, 101));
		Assert.Equal((12, 900, 60), Go(end, 12, 0, 300));
		Assert.Equal((12, 900, 120), Go(end, 12, 0, 300, true));
		Assert.Equal((12, 17500, 500), Go(end, 12, 0, 2500));
	}

	[Fact]
	public void ALargeGainLevelsUpSeveralTimesAndTheLastLevelCapsIt()
	{
		StageCompleteController end = Screen(StartupJobTests.NewPrefs());
		EtceteraAndroid.Calls.Clear();
		Assert.Equal((5, 4500, 600), Go(end, 1, 0, 3000));
		Assert.Empty(EtceteraAndroid.Calls);
		// This call, the first to reach level 10, asks for a review; the climb to level 5 did not.
		Assert.Equal((10, 3000, 200), Go(end, 9, 37000, 1000));
		Assert.Contains(EtceteraAndroid.Calls, c => c.StartsWith("askForReviewNow"));
		// 5000 m gives 35000 experience (×7): 56000 + 35000 = 91000 at level 11 ends at 12 with
		// 34000, so 11 to 12 costs 57000; at 12, 34000 + 35000 = 69000 just adds up.
		Assert.Equal((12, 34000, 1000), Go(end, 11, 56000, 5000));
		Assert.Equal((12, 69000, 1000), Go(end, 12, 34000, 5000));
	}

	[Fact]
	public void TheRankIsTheLastWhoseUnlockLevelIsReached()
	{
		RunTests.Data();
		Ranks ranks = ResourceLoader.Instance.CachedRanks;
		// Levels 0 to 2 give the first rank, and level 40, past every unlock level, keeps the last
		// one.
		Assert.Equal(new[] { "PRIVATE", "PRIVATE", "PRIVATE", "2ND LIEUTENANT", "LIEUTENANT", "CAPTAIN", "LT. COLONEL", "COLONEL", "COLONEL" }, new[] { 0, 1, 2, 3, 6, 8, 11, 12, 40 }.Select(l => ranks.GetRank(l).rankName));
	}

	static Achievement New(int id, GameItemAchievementId collect, float target, bool accumulative, List<int> completed)
	{
		// Every test achievement pays 2 Living Metal, has "a" plus its id as its Android id, and
		// adds its id to completed when it completes.
		Achievement a = new Achievement { achievementId = id, collectionID = collect, collectionTarget = target, accumulative = accumulative, rewardLM = 2, androidID = "a" + id };
		a.onAchievementComplete += completed.Add;
		return a;
	}

	[Fact]
	public void AchievementsCountTheirIdsOrTheDistanceAndKeepProgressOnlyWhenAccumulative()
	{
		RunTests.Data();
		List<int> completed = new List<int>();
		Achievement kept = New(11, J, 3, true, completed), dropped = New(12, J, 3, false, completed), run = New(13, D, 500, false, completed), veteran = New(14, D, 100, true, completed);
		veteran.system = true;
		List<GameItemAchievementId> two = new List<GameItemAchievementId> { J, J, GameItemAchievementId.SLIDE }, one = new List<GameItemAchievementId> { J }, none = new List<GameItemAchievementId>();
		// PreProcess returns what the list would pay: 2 when it would finish the achievement, else
		// 0; kept has 0 + 2 of 3 jumps here, so 0.
		Assert.Equal(0, kept.PreProcess(two));
		kept.Evaluate(two);
		dropped.Evaluate(two);
		// Evaluate counts only J entries, so SLIDE is ignored; the accumulative one keeps 2 and
		// 2/3, while the other drops back to 0.
		Assert.Equal((2, 2 / 3f, 0, 0f), (kept.collectionCount, kept.previousCompletionPerc, dropped.collectionCount, dropped.previousCompletionPerc));
		// One more jump takes kept to 3 of 3, which pays 2, while dropped only reaches 1 of 3.
		Assert.Equal((2, 0), (kept.PreProcess(one), dropped.PreProcess(one)));
		kept.Evaluate(one);
		dropped.Evaluate(one);
		Assert.Equal((true, false, 0), (kept.IsComplete(), dropped.IsComplete(), kept.PreProcess(one)));

		// Distance goals read the manager's distanceTraveled, not the list: 300 of 500 is 0.6 with
		// no count, and 500 completes with a payout of 2.
		Manager.distanceTraveled = 300;
		Assert.Equal(0, run.PreProcess(none));
		run.Evaluate(none);
		Assert.Equal((0, 0.6f), (run.collectionCount, run.completionPerc));
		Manager.distanceTraveled = 500;
		Assert.Equal(2, run.PreProcess(none));
		run.Evaluate(none);
		// Handlers fire in completion order, 11 then 13, and dropped never completes.
		Assert.Equal(new[] { 11, 13 }, completed);

		PlayGameServices.Calls.Clear();
		// As a system achievement, veteran reports to Play Games services: nothing for the jump
		// list, an increment of 50 on the first D and an unlock on the second.
		veteran.Evaluate(one);
		veteran.Evaluate(new List<GameItemAchievementId> { D });
		veteran.Evaluate(new List<GameItemAchievementId> { D });
		Assert.Equal(new[] { "incrementAchievement a14 50", "unlockAchievement a14" }, PlayGameServices.Calls);
	}

	[Fact]
	public void TheManagerRotatesInTheNextIncompleteAchievementAndKeepsProgressOverARestart()
	{
		string prefs = StartupJobTests.NewPrefs();
		// restart resets the engine, points PlayerPrefs back at the same file and reloads level
		// 1's achievements, so only what was saved survives.
		Func<AchievementProgress> restart = () => {
			Engine.Reset();
			PlayerPrefs.FilePath = prefs;
			RunTests.Forget();
			Manager.SetLevel("1");
			return ResourceLoader.Instance.CachedAchievementProgress;
		};
		AchievementProgress progress = restart();
		progress.CompletedIds("1").AddRange(new[] { 1, 3 });
		Assert.Equal(4, Manager.GetNextAchievement(1).achievementId);
		// saveProgress records 120 counted for id 2, and SaveAll writes it before the restart.
		Manager.saveProgress(2, D, 120, false);
		ResourceLoader.Instance.SaveAll();
		progress = restart();
		Assert.Equal(new[] { (4, 0), (2, 120) }, Manager.currentAchievements.Select(a => (a.achievementId, a.collectionCount)));
		progress.CompletedIds("1").AddRange(new[] { 2, 4, 5 });
		// With every level-1 id complete, the next is an achievement with id -1, and
		// AllAchievementsComplete turns true.
		Assert.Equal(-1, Manager.GetNextAchievement(4).achievementId);
		Assert.True(Manager.AllAchievementsComplete);
	}

	[Fact]
	public void OnlyTheFirstShareEverIsRewarded()
	{
		string prefs = StartupJobTests.NewPrefs();
		StageCompleteController end = Screen(prefs);
		int lm = Vars.LivingMetal, reward = ResourceLoader.Instance.CachedSocialText.LivingMetalRewardQuantity;
		// A second call on the same screen pays nothing more.
		end.socialShareComplete();
		end.socialShareComplete();
		Assert.Equal(lm + reward, Vars.LivingMetal);
		// A new screen over the same prefs sees the saved flag and pays nothing.
		end = Screen(prefs);
		lm = Vars.LivingMetal;
		end.socialShareComplete();
		Assert.True(Vars.hasSharedToSocialMedia);
		Assert.Equal(lm, Vars.LivingMetal);
	}
}
