/*
 * Builds the stage-end screen under the UI root: a StageCompleteController whose fields get
 * labels, sprites, sounds and sub-controllers made here. It shares the UI's black background. The
 * object is set inactive before anything is added and is returned hidden, as is the item-unlock
 * window built last. One helper makes the achievement rows for both the stage-end
 * AchievementController and the pause screen's AchievementDisplay; the pause copy passes no
 * controller.
 */
using UnityEngine;

// The stage-end screen: StageCompleteController with the parts its fields name (results, exp bar, distance, unlock screen,
// achievements, social buttons); built inactive under the run's UI root. Also the pause screen's AchievementDisplay.
public static class StageEndScreen
{
	public static GameObject Build(GameObject root, GameUIController ui)
	{
		GameObject go = Make.Child(root, "StageEnd");
		// Made inactive first, so the whole screen and its children start hidden.
		go.SetActive(false);
		StageCompleteController end = go.AddComponent<StageCompleteController>();
		end.owner = ui;
		// The black background is the UI controller's own; no new one is made.
		end.blackBackground = ui.blackBackground;
		end.header = Make.Label(go, "Header", "");
		end.distanceDisplay = Distance(go);
		end.labelPlayerLevel = Make.Label(go, "PlayerLevel", "");
		end.rankLabel = Make.Label(go, "Rank", "");
		// The three rank icons are children of the rank label, so they move with it.
		end.icon1 = Make.Sprite(end.rankLabel.gameObject, "Icon1", "rankBar");
		end.icon2 = Make.Sprite(end.rankLabel.gameObject, "Icon2", "rankBar");
		end.icon3 = Make.Sprite(end.rankLabel.gameObject, "Icon3", "rankBar");
		end.expBar = ExpBar(go, end);
		end.rcGainedDisplay = Make.Label(go, "RCGained", "0");
		end.lmGainedDisplay = Make.Label(go, "LMGained", "0");
		end.currencyDisplay = GameEndlessScene.Currency(go, "CurrencyDisplay");
		end.achievementController = Achievements(go, end);
		// TryAgain gets an empty label that stays reachable as tryAgainLabel.
		UIButton tryAgain = Make.Button(go, "TryAgain", go, "OnButtonTryAgain", "");
		end.tryAgainLabel = tryAgain.GetComponent<UILabel>();
		UIButton store = Make.Button(go, "Store", go, "OnButtonStore", "STORE");
		end.newStoreIcon = Make.Sprite(store.gameObject, "New", "icon_new").gameObject;
		end.newStoreIcon.SetActive(false);
		// Twitter and Facebook have a null target, so their messages go to their own objects,
		// where TwitterButton and MartiansFacebookShare are added below. They have sprites and no
		// labels.
		UIButton twitter = Make.Button(go, "Twitter", null, "OnButtonTwitter", null, "btn_twitter"), facebook = Make.Button(go, "Facebook", null, "OnFacebookShare", null, "btn_facebook");
		// buttons holds five in this order: TryAgain, MainMenu, Store, Twitter, Facebook.
		end.buttons = new[] { tryAgain, Make.Button(go, "MainMenu", go, "OnButtonMainMenu", "MAIN MENU"), store, twitter, facebook };
		end.twitterButton = twitter.gameObject.AddComponent<TwitterButton>();
		end.twitterButton.stageComplete = end;
		facebook.gameObject.AddComponent<MartiansFacebookShare>().stageComplete = end;
		end.SFXReward = Make.Source(go, "RewardSound", "snd_reward", false);
		end.DEBUG_DISPLAY = Make.Label(go, "Debug", "");
		end.XP_DEBUG_DISPLAY = Make.Label(go, "XPDebug", "");
		// Both debug labels exist but start inactive.
		end.DEBUG_DISPLAY.gameObject.SetActive(false);
		end.XP_DEBUG_DISPLAY.gameObject.SetActive(false);
		end.unlockScreen = Unlock(go, end);
		return go;
	}

	// The counter has no UIAnchor: DistanceCounter.Update would otherwise show the run's distance over the count-up.
	static StageEndDistanceDisplay Distance(GameObject parent)
	{
		StageEndDistanceDisplay display = Make.Add<StageEndDistanceDisplay>(parent, "Distance");
		display.counter = GameEndlessScene.Distance(display.gameObject, "Counter", false);
		display.personalBest = Make.Label(display.gameObject, "PersonalBest", "NEW PERSONAL BEST!").gameObject;
		// The personal-best line starts hidden.
		display.personalBest.SetActive(false);
		return display;
	}

	static StageCompleteExpBar ExpBar(GameObject parent, StageCompleteController end)
	{
		StageCompleteExpBar bar = Make.Add<StageCompleteExpBar>(parent, "ExpBar");
		bar.stageComplete = end;
		bar.expFrame = Make.Sprite(bar.gameObject, "Frame", "xp_frame").transform;
		bar.expBar = Make.Sprite(bar.gameObject, "Bar", "xp_bar").transform;
		bar.barParticles = Make.Add<ParticleSystem>(bar.gameObject, "BarParticles");
		bar.levelParticles = Make.Add<ParticleSystem>(bar.gameObject, "LevelParticles");
		// The XP loop sound loops; the level-up sound does not.
		bar.XPBarLoopSFX = Make.Source(bar.gameObject, "LoopSound", "snd_xp_loop", true);
		bar.levelUpSFX = Make.Source(bar.gameObject, "LevelUpSound", "snd_level_up", false);
		return bar;
	}

	static AchievementController Achievements(GameObject parent, StageCompleteController end)
	{
		AchievementController controller = Make.Add<AchievementController>(parent, "Achievements");
		controller.stageCompleteController = end;
		controller.AchievementsCompeltePanel = AllComplete(controller.gameObject);
		// Exactly two achievement rows, indexes 0 and 1, each linked back to this controller.
		for (int i = 0; i < 2; i++)
			controller.AchievementDisplays.Add(Achievement(controller.gameObject, i, controller));
		return controller;
	}

	public static void PauseAchievements(GameObject pauseScreen)
	{
		AchievementDisplay display = Make.Add<AchievementDisplay>(pauseScreen, "Achievements");
		display.AchievementsCompeltePanel = AllComplete(display.gameObject);
		// The same two rows as at the stage end, but with a null controller, since no
		// AchievementController is made here.
		for (int i = 0; i < 2; i++)
			display.AchievementDisplays.Add(Achievement(display.gameObject, i, null));
	}

	// Shown by its alpha (fades in when every achievement of the level is complete).
	static UIPanel AllComplete(GameObject parent)
	{
		UIPanel panel = Make.Add<UIPanel>(parent, "AllComplete");
		// Alpha 0 keeps the panel hidden at first.
		panel.alpha = 0f;
		Make.Label(panel.gameObject, "Text", "ALL ACHIEVEMENTS COMPLETE!");
		return panel;
	}

	static StageEndAchievement Achievement(GameObject parent, int index, AchievementController controller)
	{
		StageEndAchievement a = Make.Add<StageEndAchievement>(parent, "Achievement" + (index + 1));
		// Rows stack downward 90 units apart: Achievement1 at y 0 and Achievement2 at y -90. Each
		// background is scaled to 400 by 80.
		a.transform.localPosition = new Vector3(0f, -90f * index, 0f);
		a.achievementController = controller;
		a.bg = Make.Sprite(a.gameObject, "Background", "bg_achievement").gameObject;
		a.bg.transform.localScale = new Vector3(400f, 80f, 1f);
		a.icon = Make.Sprite(a.gameObject, "Icon", "");
		a.labelTitle = Make.Label(a.gameObject, "Title", "");
		a.labelDescription = Make.Label(a.gameObject, "Description", "");
		// The XP bar keeps a link back to its row and has a looping fill sound and a one-shot
		// completion sound.
		AchievementExpBar bar = a.xpBar = Make.Add<AchievementExpBar>(a.gameObject, "XPBar");
		bar.stageEndAchievement = a;
		bar.expBar = Make.Sprite(bar.gameObject, "Bar", "ach_bar").transform;
		bar.particles = Make.Add<ParticleSystem>(bar.gameObject, "Particles");
		bar.XPBarLoopSFX = Make.Source(bar.gameObject, "LoopSound", "snd_xp_loop", true);
		bar.AchievementCompleteSFX = Make.Source(bar.gameObject, "CompleteSound", "snd_achievement", false);
		return a;
	}

	// ItemUnlock: its content slides in over its background; CONTINUE (CloseWindow) slides it out and goes on with the results.
	static GameObject Unlock(GameObject parent, StageCompleteController end)
	{
		ItemUnlock unlock = Make.Add<ItemUnlock>(parent, "Unlock");
		unlock.stageEnd = end;
		// Item meshes come from the ItemMeshes singleton, which StoreScreen.Assets fills when it
		// is empty.
		unlock.meshes = MonoSingleton<ItemMeshes>.Instance;
		unlock.background = Make.Sprite(unlock.gameObject, "Background", "bg_unlock");
		GameObject content = unlock.contentContainer = Make.Child(unlock.gameObject, "Content");
		unlock.header = Make.Label(content, "Header", "");
		unlock.unlockName = Make.Label(content, "Name", "");
		unlock.description = Make.Label(content, "Description", "");
		unlock.levelIcon = Make.Sprite(content, "LevelIcon", "level02-select");
		// The level icon gets its own atlas from the atlas_ui prefab, and the window keeps a
		// separate tutorial atlas.
		unlock.levelIcon.atlas = Engine.NewPrefab("atlas_ui").AddComponent<UIAtlas>();
		unlock.tutorialAtlas = Engine.NewPrefab("atlas_tutorial").AddComponent<UIAtlas>();
		unlock.torso = Make.Add<MeshRenderer>(content, "Torso").gameObject;
		unlock.itemContainer = Make.Child(content, "ItemContainer");
		unlock.newIcon = Make.Sprite(content, "New", "icon_new").gameObject;
		unlock.newIcon.SetActive(false);
		// CONTINUE sends CloseWindow to the ItemUnlock on the window's root object.
		Make.Button(content, "UnlockClose", unlock.gameObject, "CloseWindow", "CONTINUE");
		// Deactivated only after its content is built, and returned as the GameObject that
		// unlockScreen holds.
		unlock.gameObject.SetActive(false);
		return unlock.gameObject;
	}
}
