/*
 * Boots the game host on a prefs file and plays the menu as a user would: first boot and restart,
 * the main menu and level loading, settings and reset, and the daily reward. Boot resets the
 * engine, builds a Player on the path and waits three seconds for the Menu scene. Tests that
 * restart call Quit, which saves, and then Boot again on the same path. The asserts read the
 * loaded scene name, the shown UI tree, ResourceLoader state and saved PlayerPrefs strings.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 3's jobs, played through the host's scenes as a player would.
public class StartupJobTests
{
	/// <summary>
	/// Each call gives a path in a new random folder under the temp directory, so every boot on it
	/// starts as a new install.
	/// </summary>
	internal static string NewPrefs() { return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.txt"); }

	internal static Player Boot(string prefs)
	{
		Engine.Reset();
		Player player = new Player(prefs);
		player.Wait(3f);
		return player;
	}

	static PersistentGameVars Vars { get { return ResourceLoader.Instance.CachedGameplayVars; } }

	static bool Enabled(string button) { return GameObject.Find(button).GetComponent<UIButton>().isEnabled; }

	[Fact]
	public void BootFillsTheBarStartsANewInstallWithStartingCurrenciesAndKeepsProgressOnTheNextStart()
	{
		string prefs = NewPrefs();
		Player player = Boot(prefs);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(LoadingOverlay.Instance.loadingBar.transform.localScale.x > 140f);
		GameplayModifiers modifiers = ResourceLoader.Instance.CachedGameplayModifiers;
		Assert.Equal(modifiers.startingLM, Vars.LivingMetal);
		Assert.Equal(modifiers.startingRC, Vars.RationCards);
		Vars.LivingMetal += 3;
		Vars.RationCards += 120;
		Vars.playerLevel = 2;
		// Marking the reward as just given keeps the next boot from crediting a daily reward,
		// which would change the ration cards checked below.
		ResourceLoader.Instance.CachedDailyRewards.lastRewardGranted = DateTime.Now;
		player.Quit();

		Boot(prefs);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(modifiers.startingLM + 3, Vars.LivingMetal);
		Assert.Equal(modifiers.startingRC + 120, Vars.RationCards);
		Assert.Equal(2, Vars.playerLevel);
	}

	[Fact]
	public void MainMenuShowsControlsFirstThenLockAchievementsAdsAndLoadsTheLevels()
	{
		Player player = Boot(NewPrefs());
		// Empty intro scenes are registered so that level loading has a scene to switch to.
		Engine.RegisterScene("Level_1_introcinematics", () => { });
		Engine.RegisterScene("Level_2_introcinematics", () => { });
		// A first boot opens on the control selection, and Continue leads on to the main menu.
		Assert.Contains("SelectControls", player.Show());
		Assert.DoesNotContain("MainMenu", player.Show());
		player.Run("click Continue");
		int unlock = ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock;
		Assert.Contains("Level2 \"UNLOCKS AT LVL " + unlock + "\"", player.Show());
		Assert.Contains("Level1Achievements \"0/5\"", player.Show());
		Assert.Contains("Level2Achievements \"0/5\"", player.Show());
		// Level 2 is still locked, so the click leaves the Menu scene loaded.
		player.Run("click Level2");
		player.Wait(1f);
		Assert.Equal("Menu", Application.loadedLevelName);

		AdConfiguration ads = ResourceLoader.Instance.CachedAdConfiguration;
		ads.GameEnd = true;
		// With AdDelay 2 from a count of 0, four returns from settings give two Chartboost
		// queries, every second one, and the buttons stay usable.
		ads.AdDelay = 2;
		ads.AdCount = 0;
		ChartboostAndroid.Calls.Clear();
		// At the unlock level, the button shows the map's name and loads its intro with the camera
		// reversed.
		Vars.playerLevel = unlock;
		for (int i = 0; i < 4; i++) {
			player.Run("click Settings");
			player.Run("click Back");
			Assert.True(Enabled("Start") && Enabled("Level2"));
		}
		Assert.Equal(2, ChartboostAndroid.Calls.Count(c => c == "hasCachedInterstitial MainMenu"));
		Assert.Contains("Level2 \"FOREST CHASE\"", player.Show());
		player.Run("click Level2");
		player.Wait(1f);
		Assert.Equal("Level_2_introcinematics", Application.loadedLevelName);
		Assert.Equal(CameraMode.REVERSED, ResourceLoader.Instance.TransientData.cameraMode);

		// The reward is marked as given so that no panel disables Start after the reload.
		ResourceLoader.Instance.CachedDailyRewards.lastRewardGranted = DateTime.Now;
		Application.LoadLevel("Menu");
		player.Wait(1f);
		player.Run("click Start");
		Assert.True(LoadingOverlay.Instance.pannel.alpha > 0f);
		player.Wait(1f);
		Assert.Equal("Level_1_introcinematics", Application.loadedLevelName);
		Assert.Equal("1", ResourceLoader.Instance.TransientData.GameLevel);
	}

	[Fact]
	public void SettingsToggleAndSaveChooseQualityAndDebugAndResetToANewInstall()
	{
		Player player = Boot(NewPrefs());
		player.Run("click Continue");
		player.Run("click Settings");
		player.Run("click Sound");
		player.Run("click Tutorials");
		// Choosing swipe is logged to Flurry and saved as input config 2; each toggle's sprite
		// name appears in brackets in the shown tree.
		player.Run("click b_ctrl_swipe");
		Assert.Contains("logEvent PlayerPreferences.InputConfigToggle {newSetting=Swipe}", FlurryAndroid.Calls);
		string shown = player.Show();
		Assert.Contains("Sound [toggle_off]", shown);
		Assert.Contains("Tutorials [toggle_off]", shown);
		Assert.Contains("b_ctrl_swipe [b_ctrl_swipe2]", shown);
		Assert.Contains("b_ctrl_tap [b_ctrl_tap]", shown);
		// Turning sound off pauses the audio listener and zeroes its volume, and turning it back
		// on unpauses it.
		Assert.True(AudioListener.pause);
		Assert.Equal(0f, AudioListener.volume);
		string saved = PlayerPrefs.GetString("mw_persist");
		Assert.Contains("<sound>false</sound>", saved);
		Assert.Contains("<tutorials>false</tutorials>", saved);
		Assert.Contains("<inputConfig>2</inputConfig>", saved);
		player.Run("click Sound");
		Assert.False(AudioListener.pause);

		// The grant buttons only appear once debug is on.
		Assert.DoesNotContain("GrantRC", player.Show());
		player.Run("click Debug");
		Assert.Contains("Debug \"DEBUG ON\"", player.Show());
		player.Run("click Back");
		player.Run("click Settings");
		int width = Screen.width, lm = Vars.LivingMetal, rc = Vars.RationCards;
		// Low quality selects level 0 and halves the screen width, and high selects 1 and restores
		// it.
		player.Run("click quality_low");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(width / 2, Screen.width);
		player.Run("click quality_high");
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(width, Screen.width);
		player.Run("click GrantLM");
		player.Run("click GrantRC");
		player.Run("click GrantLevel");
		// Clearing achievements only logs the wrong-platform message here.
		Assert.Contains("WRONG PLATFORM", StoreTests.Logged(() => player.Run("click ClearAchievements")));
		Assert.Equal((lm + 5, rc + 500, 2), (Vars.LivingMetal, Vars.RationCards, Vars.playerLevel));
		player.Run("click TrackDebug");
		Assert.Contains("TrackDebug \"TRAC DEBUG : True\"", player.Show());
		player.Run("click Info");
		Assert.DoesNotContain("SettingsPanel", player.Show());
		player.Run("click InfoClose");
		Assert.DoesNotContain("InfoPanel", player.Show());

		ResourceLoader.Instance.CachedDailyRewards.lastRewardGranted = DateTime.Now;
		// Reset goes back to a new install: the control selection again, the starting ration cards
		// and level 1.
		player.Run("click Reset");
		player.Wait(3f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Contains("SelectControls", player.Show());
		Assert.Equal((ResourceLoader.Instance.CachedGameplayModifiers.startingRC, 1), (Vars.RationCards, Vars.playerLevel));
		player.Run("click Continue");
		player.Run("click Settings");
		player.Run("click Back");
		Assert.Contains("MainMenu", player.Show());
	}

	[Fact]
	public void DailyRewardOpensWhenDueCreditsTheDayKeepsTheMenuDisabledAndClosesAfterOneSecond()
	{
		string prefs = NewPrefs();
		Player player = Boot(prefs);
		Assert.False(DailyRewardPanel.Instance.panel.activeSelf);
		DailyRewards rewards = ResourceLoader.Instance.CachedDailyRewards;
		// A last grant one minute past the offset makes the reward due at the next boot.
		rewards.lastRewardGranted = DateTime.Now.AddMinutes(-rewards.minuteOffset - 1);
		int rc = Vars.RationCards;
		player.Quit();

		player = Boot(prefs);
		rewards = ResourceLoader.Instance.CachedDailyRewards;
		GameObject panel = DailyRewardPanel.Instance.panel;
		Assert.True(panel.activeSelf);
		// The boot credits the first day's rations, saves one claim and labels the next day Day 2,
		// while Start stays disabled until the panel closes.
		Assert.Equal(rc + rewards.rewards[0].rations, Vars.RationCards);
		Assert.Contains("<numberOfDailyRewardsClaimed>1<", PlayerPrefs.GetString("mw_dailyRewards"));
		Assert.Contains("Day2 \"DAY 2\"", player.Show());
		Assert.Equal("Start is disabled\n", player.Run("click Start"));
		player.Run("click RewardClose");
		Assert.False(panel.activeSelf);
		Assert.True(Enabled("Start"));

		rc = Vars.RationCards;
		// A resume with nothing due opens nothing and credits nothing.
		player.Run("resume");
		Assert.False(panel.activeSelf);
		Assert.Equal(rc, Vars.RationCards);
		rewards.lastRewardGranted = DateTime.Now.AddMinutes(-rewards.minuteOffset - 1);
		// Once due again, a pause and resume opens the panel with the second day's rations.
		player.Run("pause");
		player.Run("resume");
		Assert.True(panel.activeSelf);
		Assert.Equal(rc + rewards.rewards[1].rations, Vars.RationCards);
		Assert.False(Enabled("Start"));
		player.Run("click RewardClose");
		// A close within the first second is ignored; after one second it closes the panel and
		// Start works again.
		Assert.True(panel.activeSelf);
		player.Wait(1f);
		player.Run("click RewardClose");
		Assert.False(panel.activeSelf);
		Assert.True(Enabled("Start"));
	}
}
