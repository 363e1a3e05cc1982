/*
 * Builds the "Menu" scene as one root object whose MenuController holds every part: two
 * backgrounds, the main menu, the settings screen, the store and the control-selection screen.
 * Buttons reach their handlers through UIButtonMessage targets. Main-menu buttons call the root's
 * MenuController, settings buttons call the SettingsController on their screen, and a null target
 * makes a button message itself. Options is shared: it puts a SettingsController with the sound
 * toggle and the three control buttons on both the settings screen and the control-selection
 * screen. Each part is built before it goes into the screens array.
 */
using UnityEngine;

// "Menu": MenuController and its screens: the main menu, settings, the store (StoreScreen) and the control selection.
public static class MenuScene
{
	public static void Build()
	{
		GameObject root = new GameObject("Menu");
		MenuController menu = root.AddComponent<MenuController>();
		menu.WhiteBackground = Make.Add<UITexture>(root, "WhiteBackground");
		menu.BlackBackground = Make.Add<UITexture>(root, "BlackBackground");
		// The black background starts fully transparent, so only the white one shows at first.
		menu.BlackBackground.alpha = 0f;
		menu.mainMenu = MainMenu(root, menu);
		menu.settings = Settings(root, menu);
		menu.store = StoreScreen.Build(root.transform, menu);
		menu.selectControls = Make.Child(root, "SelectControls");
		// The control-selection screen is both the SettingsController's host and its buttons'
		// parent, so its sound toggle and scheme buttons sit directly on it. On the settings
		// screen they go under the panel instead.
		Options(menu.selectControls, menu.selectControls, menu);
		Make.Button(menu.selectControls, "Continue", menu.selectControls, "OnButtonMenu", "CONTINUE");
		// Lists the four screens in the order they were built, after every field above has been
		// filled.
		menu.screens = new[] { menu.mainMenu, menu.settings, menu.store, menu.selectControls };
		Dressing.Menu(root);
	}

	static GameObject MainMenu(GameObject root, MenuController menu)
	{
		GameObject main = Make.Child(root, "MainMenu");
		UIButton start = Make.Button(main, "Start", root, "OnButtonStart", "START");
		UIButton settings = Make.Button(main, "Settings", root, "OnButtonSettings", "SETTINGS");
		UIButton store = Make.Button(main, "Store", root, "OnButtonStore", "STORE");
		// The null target sends ButtonLoadLevel to the button itself, where the LoadLevel added
		// next receives it. The empty text still gives it a UILabel, since only null skips the
		// label, and LevelLock takes that label.
		UIButton level2 = Make.Button(main, "Level2", null, "ButtonLoadLevel", "");
		LoadLevel load = level2.gameObject.AddComponent<LoadLevel>();
		load.level = "2";
		load.camMode = CameraMode.REVERSED;
		LevelLock levelLock = level2.gameObject.AddComponent<LevelLock>();
		levelLock.label = level2.GetComponent<UILabel>();
		levelLock.lockSprite = Make.Sprite(level2.gameObject, "Lock", "icon_lock");
		// LevelLock gets the button's own UIButtonMessage as clickScript.
		levelLock.clickScript = level2.GetComponent<UIButtonMessage>();
		levelLock.levelName = "FOREST CHASE";
		menu.levelLocks = new[] { levelLock };
		menu.mainMenuButtons = new[] { start, settings, store, level2 };
		// Displays for levels "1" and "2", named Level1Achievements and Level2Achievements.
		menu.achievementDisplays = new[] { Achievements(main, "1"), Achievements(main, "2") };
		// Null text means no UILabel. The empty sprite name is not null, so a UISprite is added,
		// and GameCenterButton takes it.
		GameObject playGames = Make.Button(main, "PlayGames", null, "ShowGC", null, "").gameObject;
		playGames.AddComponent<GameCenterButton>().sprite = playGames.GetComponent<UISprite>();
		return main;
	}

	static MainMenuAchievementsDisplay Achievements(GameObject parent, string level)
	{
		MainMenuAchievementsDisplay display = Make.Add<MainMenuAchievementsDisplay>(parent, "Level" + level + "Achievements");
		display.level = level;
		display.label = display.gameObject.AddComponent<UILabel>();
		return display;
	}

	// A SettingsController on screen with the sound toggle and the three control-scheme buttons under parent.
	static SettingsController Options(GameObject screen, GameObject parent, MenuController menu)
	{
		SettingsController settings = screen.AddComponent<SettingsController>();
		settings.menuController = menu;
		settings.spriteSound = Make.Button(parent, "Sound", screen, "OnButtonSound", null, "toggle_on").GetComponent<UISprite>();
		string[] schemes = { "b_ctrl_tilt", "b_ctrl_tap", "b_ctrl_swipe" };
		settings.controlSchemes = new UISprite[schemes.Length];
		for (int i = 0; i < schemes.Length; i++)
			settings.controlSchemes[i] = Make.Button(parent, schemes[i], screen, "OnButtonControls", null, schemes[i]).GetComponent<UISprite>();
		return settings;
	}

	static GameObject Settings(GameObject root, MenuController menu)
	{
		GameObject screen = Make.Child(root, "SettingsScreen");
		GameObject panel = Make.Child(screen, "SettingsPanel");
		SettingsController settings = Options(screen, panel, menu);
		settings.settingsPanel = panel;
		settings.spriteTutorial = Make.Button(panel, "Tutorials", screen, "OnButtonTutorials", null, "toggle_on").GetComponent<UISprite>();
		Make.Button(panel, "Info", screen, "OnInfoOpen", "INFO");
		Make.Button(panel, "Reset", screen, "OnButtonReset", "RESET");
		Make.Button(panel, "Back", screen, "OnButtonMenu", "BACK");
		settings.btnDebugInfoLabel = Make.Button(panel, "Debug", screen, "OnEnableDebugInfo", "").GetComponent<UILabel>();
		settings.qualitySettingsContainer = Make.Child(panel, "Quality");
		foreach (string quality in new[] { "quality_low", "quality_med", "quality_high" })
			Make.Button(settings.qualitySettingsContainer, quality, screen, "OnChangeGameQuality", quality.Substring(8).ToUpper());
		GameObject debug = Make.Child(panel, "DebugButtons");
		// The debug buttons all go under one child, so DebugSettingsControls lists that single
		// object in hideThese.
		panel.AddComponent<DebugSettingsControls>().hideThese = new[] { debug };
		Make.Button(debug, "GrantLM", screen, "GrantLivingMetal", "+5 LM");
		Make.Button(debug, "GrantRC", screen, "GrantRationCards", "+500 RC");
		Make.Button(debug, "GrantLevel", screen, "GrantPlayerLevel", "+1 LEVEL");
		Make.Button(debug, "ClearAchievements", screen, "ClearAchievements", "CLEAR ACHIEVEMENTS");
		settings.btnTrackingLabel = Make.Button(debug, "TrackDebug", screen, "OnTrackDebug", "").GetComponent<UILabel>();
		// swrveIdLabel is a non-public field, so it is set by reflection through Make.Set.
		Make.Set(settings, "swrveIdLabel", Make.Label(debug, "SwrveId", ""));
		settings.infoPanel = Make.Child(screen, "InfoPanel");
		Make.Label(settings.infoPanel, "Credits", "THE GREAT MARTIAN WAR").gameObject.AddComponent<UIDraggablePanel>();
		Make.Button(settings.infoPanel, "InfoClose", screen, "OnInfoClose", "CLOSE");
		// The info panel is built with its credits and close button, then made inactive so the
		// settings screen opens without it.
		settings.infoPanel.SetActive(false);
		return screen;
	}
}
