/*
 * Drives the game through its scenes with a scripted Player (clicks, touches, tilts, keys and
 * waits), then checks what the UI shows and what the game's state holds afterwards. Boot gives
 * each scene test a fresh install past the control selection, after Forget has pruned static event
 * handlers left by destroyed objects and by older statistics trackers. Start then takes a booted
 * player through Start, the intro skip and, optionally, the boost panel. Tests without a scene go
 * through Data instead, which loads the game data and registers the cluster packages so sequences,
 * the cluster controller, multipliers and input styles can be driven directly. Vars and Gus read
 * ResourceLoader singletons, so they are meaningful only after a boot or Data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 5's jobs, played through the host's scenes as a player would, and the rules they rest on.
public class RunTests
{
	/// <summary>
	/// The persistent settings the running game reads. Tests write to them between a boot and the
	/// step that reads them, such as the tutorials flag and the input scheme.
	/// </summary>
	static PersistentGameVars Vars { get { return ResourceLoader.Instance.CachedGameplayVars; } }
	/// <summary>
	/// The running player's controller. It compares as false under Unity's destroyed-object check
	/// once the level scene is gone, which the pause test asserts.
	/// </summary>
	static GusPlayerController Gus { get { return ResourceLoader.Instance.TransientData.playerControllerScript; } }

	// Engine.Reset destroys without OnDestroy: the handlers of earlier tests' objects (and earlier boots' statistics trackers) are dropped from the game's static events.
	internal static void Forget()
	{
		// The current tracker is read first so that its handlers survive, while handlers on any
		// other UserPropertiesTracker, left from an earlier boot, are dropped.
		object tracker = ResourceLoader.Instance.CachedUserPropertiesTracker;
		// Every type of both game assemblies is scanned. Types that still have open generic
		// parameters are skipped before GetValue, because reading a static field through such a
		// type throws.
		foreach (Type t in typeof(GameState).Assembly.GetTypes().Concat(typeof(TwitterManager).Assembly.GetTypes()))
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !t.ContainsGenericParameters && f.GetValue(null) is Delegate d)
					f.SetValue(null, d.GetInvocationList().Where(h => (!(h.Target is UnityEngine.Object o) || o) && (!(h.Target is UserPropertiesTracker) || h.Target == tracker)).Aggregate((Delegate)null, Delegate.Combine));
	}

	// Boots a new install (past the control selection) with the given settings; the objects and input of earlier tests are gone.
	internal static Player Boot(bool tutorials = false, int input = 1)
	{
		// A new prefs file makes this a first install. Forget runs after the boot so that the
		// tracker it keeps is the one this boot created.
		Player player = StartupJobTests.Boot(StartupJobTests.NewPrefs());
		Forget();
		// Touches, the horizontal axis and acceleration are cleared so that no earlier test's held
		// touch, axis or tilt steers Gus in this one.
		Input.SetTouches();
		Input.SetAxis("Horizontal", 0f);
		Input.acceleration = Vector3.zero;
		player.Run("click Continue");
		// These are set after Continue, before Start reads them. Input 1 selects InputStyleTap, as
		// the input style test shows.
		Vars.tutorials = tutorials;
		Vars.inputConfig = input;
		return player;
	}

	// Start, the intro skipped once it offers it, and (but in the tutorial) no boost: Gus runs.
	internal static Player Start(Player player, bool boost = true)
	{
		player.Run("click Start");
		// Five seconds gets the intro to the point where Skip is offered: the intro test sees no
		// Skip at two seconds and sees it at 4.7.
		player.Wait(5f);
		player.Run("click Skip");
		player.Wait(0.5f);
		// The second Skip dismisses the boost panel. Pass boost as false where no panel appears,
		// as in the tutorial.
		if (boost)
			player.Run("click Skip");
		return player;
	}

	static float Z(Component c) { return c.transform.position.z; }

	[Fact]
	public void StartPlaysTheIntroOnceThenTheCountdownStartsTheRunAndClustersFollowGus()
	{
		Player player = Boot();
		ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant = 1;
		player.Run("click Start");
		player.Wait(2f);
		string shown = player.Show();
		Assert.Contains("Cinematic [intro_level_1]", shown);
		Assert.DoesNotContain("Skip", shown);
		// The intro flag is cleared as soon as the intro starts, so a later Start, as in the pause
		// test, goes straight to the boost panel.
		Assert.False(Vars.playIntroLevel1);
		player.Wait(2.7f);
		Assert.Contains("Skip \"SKIP\"", player.Show());
		player.Run("click Skip");
		player.Wait(0.5f);
		shown = player.Show();
		Assert.DoesNotContain("Intro", shown);
		Assert.Contains("BoostPanel2", shown);
		// Show renders the UI as an indented tree, so the newline and eight spaces tie the cost
		// label to the armour entry above it.
		Assert.Contains("0000 [icon_armour]\n        Cost \"100[RC]\"", shown);
		Assert.Contains("CountDown \"5\"", shown);
		// Gus stays disabled through the five-second countdown and is enabled only when it ends.
		Assert.False(Gus.enabled);
		player.Wait(5f);
		Assert.DoesNotContain("BoostPanel2", player.Show());
		Assert.True(Gus.enabled);
		ClusterController clusters = UnityEngine.Object.FindObjectOfType(typeof(ClusterController)) as ClusterController;
		// The first visible cluster is kept so the test can check later that it was destroyed once
		// Gus ran past it.
		ClusterObject first = clusters.visibleClusters[0];
		float z = Gus.transform.position.z;
		player.Wait(6f);
		// Six seconds must carry Gus more than 65 units forward, which is over 10.8 units a
		// second.
		Assert.True(Gus.transform.position.z > z + 65f);
		Assert.False(first);
		// After recycling, the list holds maxVisibleTiles plus one clusters, and the last of them
		// stays more than 60 units ahead of Gus.
		Assert.Equal(clusters.maxVisibleTiles + 1, clusters.visibleClusters.Count);
		Assert.True(clusters.lastCluster.transform.position.z > Gus.transform.position.z + 60f);
	}

	// Two clusters passed in one frame while the next package still loads (as Unity's loads last frames): both spawn from it.
	[Fact]
	public void ClustersPassedWhileTheNextPackageLoadsBothSpawnFromIt()
	{
		Player player = Start(Boot());
		// Sending OnTriggerEnter by hand fires both triggers in the same frame, before the next
		// package has loaded. A NoMansLand clone appearing half a second later shows that the
		// spawns waited for it.
		foreach (string trigger in new[] { "start_trench(Clone)/SPAWN_CLUSTER", "start_record(Clone)/RECORD_DISTANCE" })
			GameObject.Find(trigger).SendMessage("OnTriggerEnter", Gus.collisionProxy.capsule);
		player.Wait(0.5f);
		Assert.NotNull(GameObject.Find("nomansland_b(Clone)"));
	}

	[Fact]
	public void EachSchemeSteersAndJumpsAndSlidesBySwipeAndTheKeyboardWorksInEach()
	{
		Player player = Start(Boot());
		// The commands are indexed by scheme: tilting the device, touching a screen side, or
		// dragging from the centre, and each right command mirrors its left one. The index order
		// matches InputConfig's saved styles: 0 tilt, 1 tap, 2 slide.
		string[] right = { "tilt 0.4 0 -0.9", "touch 1100 360", "touch 640 360|wait 0.1|touch 900 360" }, left = { "tilt -0.4 0 -0.9", "touch 180 360", "touch 640 360|wait 0.1|touch 380 360" };
		for (int scheme = 0; scheme < 3; scheme++) {
			Vars.inputConfig = scheme;
			float r = Steer(player, right[scheme]), l = Steer(player, left[scheme]);
			// Each direction must move Gus more than one unit sideways within the 0.6-second hold.
			Assert.True(r > 1f && l < -1f, "steering in scheme " + scheme);
			Act(player, true, "swipe up");
			Act(player, false, "swipe down");
			// The keyboard axis and keys must work in every scheme, not only in a keyboard one.
			Assert.True(Steer(player, "axis Horizontal 1") > 1f);
			Act(player, true, "key UpArrow down");
			Act(player, true, "key Space down");
			Act(player, false, "key DownArrow down");
		}
	}

	// Gus's sideways move while the commands hold, then released.
	static float Steer(Player player, string commands)
	{
		float x = Gus.transform.position.x;
		// Commands separated by '|' run in order, so a drag is a touch, a wait and a moved touch.
		foreach (string command in commands.Split('|'))
			player.Run(command);
		player.Wait(0.6f);
		// A bare touch lifts all touches, and a level tilt and a zero axis release the other kinds
		// of input, so no command stays held into the next.
		foreach (string release in new[] { "touch", "tilt 0 0 -1", "axis Horizontal 0" })
			player.Run(release);
		player.Wait(0.2f);
		// The extra 0.2 s lets Gus settle before the difference is read. A positive result is a
		// move to the right.
		return Gus.transform.position.x - x;
	}

	// A jump lifts Gus off the ground, a slide lowers his capsule.
	static void Act(Player player, bool jump, string command)
	{
		player.Run(command);
		player.Wait(0.2f);
		// A jump shows as Gus above 0.3 units after 0.2 s, and a slide shows as his capsule shrunk
		// below height 1.
		Assert.True(jump ? Gus.transform.position.y > 0.3f : Gus.collisionProxy.capsule.height < 1f, command + " in scheme " + Vars.inputConfig);
		// For key commands this turns the press into its release. The one-second wait lets the
		// move finish before the next one.
		player.Run(command.Replace(" down", " up"));
		player.Wait(1f);
	}

	[Fact]
	public void PastTheRecordTriggerTheCounterShowsMetresWithTheMultiplierThePersonalBestAndDistanceAchievements()
	{
		Player player = Boot();
		// A personal best of 40 metres puts the indicator on the track ahead of Gus.
		Vars.personalBest[0] = 40;
		Start(player);
		TransientGameVars run = ResourceLoader.Instance.TransientData;
		// The counter starts only once Gus passes the record trigger, not when the run starts.
		Assert.False(run.recordDistanceTraveled);
		Assert.Null(GameObject.Find("PersonalBestIndicator(Clone)"));
		player.Wait(3f);
		Assert.True(run.recordDistanceTraveled);
		Assert.Contains("Sign \"PERSONAL BEST\"", player.Show());
		// The indicator's gap to Gus, plus three units for each metre already run, must land
		// within 117 to 120, around 3 × 40 for the 40-metre best.
		Assert.InRange(Z(GameObject.Find("PersonalBestIndicator(Clone)").transform) - Z(Gus) + 3 * run.DistanceTraveled, 117f, 120f);
		// In this level's camera mode the camera trails Gus by two to eight units.
		Assert.InRange(Z(GameCamera.Instance) - Z(Gus), -8f, -2f);
		Gus.fastForwardSpeed = 12f;
		// Fast-forward speeds the run up until at least 104 metres, bounded by 60 half-second
		// waits. Both speeds are then zeroed so the distance stops changing before the counter is
		// read.
		for (int i = 0; i < 60 && run.DistanceTraveled < 104; i++)
			player.Wait(0.5f);
		Gus.targetMoveSpeed = Gus.fastForwardSpeed = 0f;
		player.Wait(1f);
		string shown = player.Show();
		// Digit3 is empty while Digit4 holds the hundreds, so leading zeros are not drawn. At 104
		// metres, Digit4 reads 1 and Digit6, the units digit, reads 4.
		Assert.Contains("Digit3 \"\"\n        Digit4 \"" + run.DistanceTraveled / 100 + "\"", shown);
		Assert.Contains("Digit6 \"" + run.DistanceTraveled % 10 + "\"", shown);
		// Past 100 metres the multiplier reads x2, matching the step at 101 in the multiplier
		// test, and 100 is the distance achievement recorded.
		Assert.Contains("Label \"x2\"", shown);
		Assert.Equal(100f, AchievementsManager.Instance.distanceTraveled);
	}

	[Fact]
	public void TheTutorialShowsItsMessagesForTheSchemeBeforeItsFenceWireAndCratesAndTurnsItselfOffAtItsEnd()
	{
		// Scheme 0 (tilt) with tutorials on, and no second Skip because the tutorial run shows no
		// boost panel.
		Player player = Start(Boot(true, 0), false);
		Assert.DoesNotContain("BoostPanel", player.Show());
		TutorialHUD hud = TutorialHUD.Instance;
		UIPanel[] messages = hud.msg_movement.Concat(new[] { hud.msg_jump, hud.msg_slide, hud.msg_rationcards, hud.msg_livingMetal, hud.msg_multiplier }).ToArray();
		HashSet<string> seen = new HashSet<string>();
		bool stunned = false;
		int rc = Vars.RationCards, lm = Vars.LivingMetal;
		// until polls each step for up to 15 s. It gathers the name of every active tutorial
		// message and whether Gus was ever stunned, so a message shown only briefly between checks
		// is still caught.
		Action<Func<bool>> until = done => ObstacleTests.Until(player, () => {
			seen.UnionWith(messages.Where(m => m.gameObject.activeSelf).Select(m => m.name));
			stunned |= Gus.playerDamage.stunAnimationTime > 0f;
			return done();
		}, 15f);
		// The jump message must have appeared by z 29. The swipe up then jumps the next obstacle,
		// and at z 47 the swipe down slides under the following one.
		until(() => Z(Gus) >= 29f);
		Assert.Contains("Jump", seen);
		player.Run("swipe up");
		until(() => Z(Gus) >= 47f);
		player.Run("swipe down");
		// The tutorial clears its own flag at its end, and that ends this wait.
		until(() => !Vars.tutorials);
		// Of the movement messages only MoveTilt shows, matching scheme 0.
		Assert.Equal(new[] { "Jump", "LivingMetal", "MoveTilt", "Multiplier", "RationCards", "Slide" }, seen.OrderBy(n => n));
		Assert.False(stunned);
		Assert.Superset(new HashSet<GameItemAchievementId> { GameItemAchievementId.JUMP, GameItemAchievementId.SLIDE }, new HashSet<GameItemAchievementId>(AchievementsManager.Instance.idsCollected));
		// The crates along the tutorial add 25 ration cards and 1 living metal in total.
		Assert.Equal((rc + 25, lm + 1), (Vars.RationCards, Vars.LivingMetal));
		player.Quit();
		// Quitting saves, and the saved XML has tutorials off, so the next launch skips the
		// tutorial.
		Assert.Contains("<tutorials>false</tutorials>", PlayerPrefs.GetString("mw_persist"));
	}

	[Fact]
	public void PauseStopsTimeResumeEasesItBackAndMainMenuAsksThenReturnsToTheMenuWithNoPowerupLeft()
	{
		Player player = Start(Boot());
		player.Run("click Pause");
		string shown = player.Show();
		Assert.Contains("Resume \"RESUME\"", shown);
		Assert.DoesNotContain("btn_pause", shown);
		float z = Z(Gus);
		player.Wait(1f);
		// While paused, the time scale is zero and Gus does not move over a whole second.
		Assert.Equal((0f, z), (Time.timeScale, Z(Gus)));
		player.Run("click Resume");
		player.Wait(0.5f);
		// Resume eases time back: half a second in, the scale lies between 0.1 and 0.9, and three
		// seconds in it is 1.
		Assert.InRange(Time.timeScale, 0.1f, 0.9f);
		player.Wait(2.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("btn_pause", player.Show());
		MutatorPowerupSpawner.Instance.ApplyPowerup(GameItemType.ARMOUR);
		// The host's pause and resume commands leave time stopped, so the pause menu is still up
		// for MainMenu.
		player.Run("pause");
		player.Run("resume");
		Assert.Equal(0f, Time.timeScale);
		player.Run("click MainMenu");
		Assert.Contains("Question \"QUIT TO THE MAIN MENU?\"", player.Show());
		ResourceLoader.Instance.CachedDailyRewards.lastRewardGranted = DateTime.Now;
		player.Run("click Yes");
		// Confirming removes the armour powerup's invincibility at once, while the loading overlay
		// fades in.
		Assert.False(ResourceLoader.Instance.TransientData.INVINCIBLE);
		Assert.True(LoadingOverlay.Instance.pannel.alpha > 0f);
		player.Wait(1f);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Gus's controller is destroyed along with the level scene.
		Assert.False(Gus);
		player.Run("click Start");
		player.Wait(3f);
		shown = player.Show();
		Assert.DoesNotContain("Intro", shown);
		Assert.Contains("BoostPanel1", shown);
	}

	[Fact]
	public void Level2LeadsThroughItsIntroToTheReversedForestChaseWithItsCameraAndFog()
	{
		Player player = Boot();
		// Raising the player level to the unlock value makes Level 2 selectable.
		Vars.playerLevel = ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock;
		player.Run("click Settings");
		player.Run("click Back");
		player.Run("click Level2");
		player.Wait(2f);
		Assert.Contains("Cinematic [intro_level_2]", player.Show());
		player.Wait(3f);
		player.Run("click Skip");
		player.Wait(0.5f);
		Assert.Contains("BoostPanel1", player.Show());
		// This Skip passes the boost panel, after which the level is up with its LevelInfo and the
		// reversed camera.
		player.Run("click Skip");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(LevelInfo)));
		Assert.Equal(CameraMode.REVERSED, ResourceLoader.Instance.TransientData.cameraMode);
		ClusterController clusters = UnityEngine.Object.FindObjectOfType(typeof(ClusterController)) as ClusterController;
		Assert.StartsWith("forest_start", clusters.visibleClusters[0].name);
		float z = Z(Gus);
		// The field of view moves toward targetFOV over time and is between 75 and 80 two seconds
		// later.
		GameCamera.Instance.targetFOV = 80f;
		player.Wait(2f);
		Assert.True(Z(Gus) > z + 10f);
		// In reversed mode the camera sits two to eight units ahead of Gus instead of behind him.
		Assert.InRange(Z(GameCamera.Instance) - Z(Gus), 2f, 8f);
		Assert.InRange(GameCamera.Instance.cam.fieldOfView, 75f, 80f);
		Assert.True(RenderSettings.fog);
		// Fog follows the quality setting: LOW turns it off and HIGH turns it back on. Once the
		// level theme's bUseFog is false, HIGH gives no fog, so the theme's flag is read at every
		// change.
		GameQualitySettings.ChangeGameQuality(GameQuality.LOW);
		Assert.False(RenderSettings.fog);
		GameQualitySettings.ChangeGameQuality(GameQuality.HIGH);
		Assert.True(RenderSettings.fog);
		((LevelTheme)UnityEngine.Object.FindObjectOfType(typeof(LevelTheme))).bUseFog = false;
		GameQualitySettings.ChangeGameQuality(GameQuality.HIGH);
		Assert.False(RenderSettings.fog);
	}

	// The engine with the game's data loaded and the cluster packages registered, no scene.
	internal static void Data()
	{
		// Reset drops every object and a new prefs path gives a fresh install. Forget prunes stale
		// handlers, and Register makes the cluster packages loadable by name.
		Engine.Reset();
		PlayerPrefs.FilePath = StartupJobTests.NewPrefs();
		Forget();
		Clusters.Register();
		Vars.tutorials = false;
	}

	static ClusterSequence Package(string name)
	{
		// One engine step completes the additive load. The package's root object carries the
		// scene's name and holds its ClusterSequence.
		Application.LoadLevelAdditive(name);
		Engine.Step();
		return GameObject.Find(name).GetComponent<ClusterSequence>();
	}

	[Fact]
	public void ClusterSequenceSpawnsItsStackInOrderRefillsItAndNamesItsNextPackage()
	{
		Data();
		List<string> registered = new List<string>();
		Action<ClusterSequence> register = s => registered.Add(s.name);
		// Registration is observed through the static RegisterSequence event, and the handler is
		// removed straight after so later loads do not add to this list.
		ClusterSequence.RegisterSequence += register;
		ClusterSequence start = Package("Level_1_Start"), trenches = Package("Level_1_Trenches");
		ClusterSequence.RegisterSequence -= register;
		Assert.Equal(new[] { "Level_1_Start", "Level_1_Trenches" }, registered);
		// Level_1_Start yields its two clusters in stack order. After that NextCluster returns
		// null and availableClusters is zero.
		Assert.Equal("start_trench(Clone)", start.NextCluster().name);
		Assert.Equal("start_record(Clone)", start.NextCluster().name);
		Assert.Null(start.NextCluster());
		Assert.Equal(0, start.availableClusters);
		start.ResetClusterSequence();
		// Reset refills the stack with indices 0 and 1, in order.
		Assert.Equal(new[] { 0, 1 }, start.clusterObjectSpawnStack);
		Assert.Equal("Level_1_Trenches", start.nextSequence);
		// The trenches stack is random: over 20 resets its length stays within minCount to
		// maxCount − 1, and no index repeats back to back.
		for (int i = 0; i < 20; i++) {
			trenches.ResetClusterSequence();
			List<int> stack = trenches.clusterObjectSpawnStack;
			Assert.InRange(stack.Count, trenches.minCount, trenches.maxCount - 1);
			Assert.All(Enumerable.Range(1, stack.Count - 1), k => Assert.NotEqual(stack[k - 1], stack[k]));
		}
		Assert.Equal("Level_1_NoMansLand", trenches.nextSequence);
		// With two exit options, 30 resets pick each of them at some point and never anything
		// else.
		trenches.exitOptions = new[] { "A", "B" };
		Assert.Equal(new[] { "A", "B" }, Enumerable.Range(0, 30).Select(i => { trenches.ResetClusterSequence(); return trenches.nextSequence; }).Distinct().OrderBy(n => n));
	}

	[Fact]
	public void ClusterControllerJoinsEachNewClusterToTheLastOnesConnectorInThePlayersLane()
	{
		Data();
		// Built by hand: InitRequired and two steps load the package, then SetupLevel and six
		// steps place the starting tiles.
		ClusterController clusters = new GameObject("Level").AddComponent<ClusterController>();
		clusters.startingPackages = new List<string> { "Level_1_Trenches" };
		clusters.InitRequired();
		Engine.Step();
		Engine.Step();
		clusters.SetupLevel();
		for (int i = 0; i < 6; i++)
			Engine.Step();
		List<ClusterObject> v = clusters.visibleClusters;
		Assert.Equal(clusters.startingTiles + 1, v.Count);
		for (int i = 1; i < v.Count; i++)
			Assert.Equal(v[i - 1].startPosition + v[i - 1].connectorOut.localPosition - v[i].connectorIn.localPosition, v[i].startPosition);
		clusters.playerTransform = new GameObject("Gus").transform;
		// The cases are FORWARD with Gus at x 23, joining at x 20; REVERSED with Gus at −15, still
		// joining at 20; and FORWARD with Gus at −15, joining at −20. Each new cluster also sits
		// Clusters.Length further in z with y kept.
		foreach ((CameraMode mode, float x, float joined) in new[] { (CameraMode.FORWARD, 23f, 20f), (CameraMode.REVERSED, -15f, 20f), (CameraMode.FORWARD, -15f, -20f) }) {
			ResourceLoader.Instance.TransientData.cameraMode = mode;
			clusters.playerTransform.position = new Vector3(x, 0f, 0f);
			Vector3 last = clusters.lastCluster.startPosition;
			clusters.SendMessage("SpawnNextCluster", null);
			Assert.Equal(new Vector3(joined, last.y, last.z + Clusters.Length), clusters.lastCluster.startPosition);
		}
	}

	[Fact]
	public void DistanceMultiplierFollowsTheShippedStepsAndStartsHigherWithTheFieldGuide()
	{
		Data();
		GameplayModifiers modifiers = ResourceLoader.Instance.CachedGameplayModifiers;
		int[] at = { 0, 50, 100, 101, 250, 251, 2500, 5000 };
		// shown prints the step as x(index+1) and its progress toward the next step. For example,
		// 50 m gives x1 0.5, and 101 gives x2 at 1/150 ≈ 0.0067, so the second step spans 100 to
		// 250. 251 gives 1/250, and at 5000 the top step x7 has no next, so its delta is 0.
		Func<int, string> shown = d => { MultiplierInfo m = modifiers.GetDistanceMultiplierWithDistance(d); return "x" + (m.index + 1) + " " + m.nextLevelDelta; };
		Assert.Equal(new[] { "x1 0", "x1 0.5", "x1 1", "x2 0.006666667", "x2 1", "x3 0.004", "x7 0.5", "x7 0" }, at.Select(shown));
		ResourceLoader.Instance.TransientData.usedXPBonus = true;
		// With the XP bonus the second step starts at 0 and runs to 250, so 50 m gives 50/250 =
		// 0.2 and 101 gives 0.404.
		Assert.Equal(new[] { "x1 0", "x2 0.2", "x2 0.4", "x2 0.404", "x2 1", "x3 0.004", "x7 0.5", "x7 0" }, at.Select(shown));
		Vars.upgradeLevels.Upgrade(GameItemType.FIELDGUIDE);
		// The field guide upgrade starts the steps higher: 50 m already reads x3 at 0.1.
		Assert.Equal("x3 0.1", shown(50));
	}

	[Fact]
	public void InputConfigSwitchesToTheSavedStyle()
	{
		Data();
		InputConfig config = new InputConfig();
		// The config starts on style 1. Each GetInput call then follows the saved setting and
		// records it, and an out-of-range 5 gives tilt.
		config.ChangeInputStyle(1);
		foreach ((int saved, Type style) in new[] { (0, typeof(InputStyleTilt)), (2, typeof(InputStyleSlide)), (1, typeof(InputStyleTap)), (5, typeof(InputStyleTilt)) }) {
			Vars.inputConfig = saved;
			Assert.IsType(style, config.GetInput());
			Assert.Equal(saved, config.currentStyleIndex);
		}
		Vars.inputConfig = 0;
		Assert.IsType<InputStyleTilt>(new InputConfig().GetInput());
	}

	[Fact]
	public void EachTouchStyleJumpsOnASwipeUpAndSlidesOnASwipeDown()
	{
		Data();
		foreach (IStyledInput style in new IStyledInput[] { new InputStyleTilt(), new InputStyleTap(), new InputStyleSlide() })
			foreach (int dir in new[] { 1, -1 }) {
				bool jump = false, slide = false;
				for (int n = 0; n <= 6; n++) {
					Engine.Step();
					// Six touches move 40 px a step, up for dir 1 and down for −1, with matching
					// deltas, and the seventh step clears the touches. Inputs are reset every
					// step, so only the flags ORed together here persist.
					Input.SetTouches(n < 6 ? new[] { new Touch(new Vector2(640f, 360f + 40f * dir * n), new Vector2(0f, n == 0 ? 0f : 40f * dir)) } : null);
					PlayerInputParams input = style.CheckInput();
					jump |= input.jump;
					slide |= input.slide;
					style.ResetInputs();
				}
				// In each of the three styles, an upward swipe only jumps and a downward one only
				// slides.
				Assert.Equal((dir > 0, dir < 0), (jump, slide));
			}
	}
}
