/*
 * Builds the "GameEndless" object tree in one pass from Build. A GameUI root carries
 * GameUIController, and Build wires its fields to a separate LevelProxy, the HUD, four
 * PowerupManager panels, the store, the stage-end screen and placeholder screens. Each helper
 * makes one subtree under a parent, leaves most screens inactive for the controller to show later,
 * and returns the object or component the controller stores. Buttons name their handler as a
 * string method on a target object (often the root), so renaming a handler means changing the
 * string here too.
 */
using UnityEngine;

// "GameEndless": the run's UI root (GameUIController) with its screens as children (ChangeFocus switches among them), and the LevelProxy that loads the level.
public static class GameEndlessScene
{
	public static void Build()
	{
		GameObject root = new GameObject("GameUI");
		GameUIController ui = root.AddComponent<GameUIController>();
		// The proxy is its own root object, not a child of GameUI, and gets a back-reference to
		// the controller on the next line.
		ui.levelController = new GameObject("LevelProxy").AddComponent<LevelProxy>();
		ui.levelController.gameUIController = ui;
		InGameUI game = InGame(root, ui);
		ui.inGameUI = game.gameObject;
		// Both not-enough screens must exist before any Panel call, because every one of the four
		// panels stores both of them.
		GameObject cantPowerup = NotEnough(root, "cantPowerup", "NOT ENOUGH RATION CARDS", "SwitchToPowerup"), cantContinue = NotEnough(root, "cantContinue", "NOT ENOUGH LIVING METAL", "SwitchToContinue");
		// The trailing numbers are powerup item indexes: boost panels offer 0, 1, 2 and 4,
		// continue screens only 3. The first bool picks continue mode, the second adds the
		// countdown.
		ui.boostPanel1 = Panel(root, "BoostPanel1", game, cantPowerup, cantContinue, false, false, 0, 1, 2, 4);
		ui.boostPanel2 = Panel(root, "BoostPanel2", game, cantPowerup, cantContinue, false, true, 0, 1, 2, 4);
		ui.continueScreen1 = Panel(root, "ContinueScreen1", game, cantPowerup, cantContinue, true, false, 3);
		ui.continueScreen2 = Panel(root, "ContinueScreen2", game, cantPowerup, cantContinue, true, true, 3);
		// Only the first boost panel's manager becomes the controller's powerupManager.
		ui.powerupManager = ui.boostPanel1.GetComponent<PowerupManager>();
		ui.TheStore = StoreScreen.Build(root.transform).GetComponent<StoreController>();
		// TheStore and store refer to the same store object.
		ui.store = ui.TheStore.gameObject;
		ui.offerWall = Placeholder(root, "OfferWall", null);
		// One black background object is shared by the controller and the HUD, and it starts
		// hidden.
		ui.blackBackground = game.blackBackground = Make.Add<UITexture>(root, "BlackBackground").gameObject;
		ui.blackBackground.SetActive(false);
		ui.stageEnd = StageEndScreen.Build(root, ui);
		// Dressing.GameEndless looks up "InGameUI" by name under the root, so it must run after
		// InGame has made it.
		Dressing.GameEndless(root);
	}

	static GameObject Placeholder(GameObject root, string name, string text)
	{
		GameObject screen = Make.Child(root, name);
		// With a null text, as for the offer wall, the screen is left empty with no Message label.
		if (text != null)
			Make.Label(screen, "Message", text);
		screen.SetActive(false);
		return screen;
	}

	// A not-enough screen: its store button (OnButtonStore; closing the store returns to the panel) and its way back to the panel.
	static GameObject NotEnough(GameObject root, string name, string text, string back)
	{
		GameObject screen = Placeholder(root, name, text);
		Make.Button(screen, "OpenStore", root, "OnButtonStore", "STORE");
		// back is a method name on the root, either "SwitchToPowerup" or "SwitchToContinue".
		Make.Button(screen, "Back", root, back, "BACK");
		return screen;
	}

	// The HUD: pause button, distance counter, currencies, tutorial messages, pickup overlay; the pause, info and confirm screens.
	static InGameUI InGame(GameObject root, GameUIController ui)
	{
		GameObject go = Make.Child(root, "InGameUI");
		InGameUI game = go.AddComponent<InGameUI>();
		game.owner = ui;
		// The pause button passes null text and a sprite name, so it shows an icon rather than a
		// label.
		game.pauseButton = Make.Button(go, "Pause", go, "OnButtonPause", null, "btn_pause").gameObject;
		// allButtons holds only the pause button.
		game.allButtons = new[] { game.pauseButton.GetComponent<UIButton>() };
		game.btnInvincibility = Make.Button(go, "Invincibility", go, "OnToggleInvincibility", "INVINCIBLE").gameObject;
		game.distanceCounter = Distance(go, "DistanceCounter", true);
		game.currencyDisplay = Currency(go, "CurrencyDisplay");
		game.tutorialsHUD = Tutorials(go);
		OverlayPowerup overlay = Make.Add<OverlayPowerup>(go, "OverlayPowerup");
		overlay.theseWidgets = new[] { overlay.gameObject.AddComponent<UIPanel>() };
		overlay.label = Make.Label(overlay.gameObject, "Name", "");
		overlay.sprite = Make.Sprite(overlay.gameObject, "Icon", "");
		overlay.sndFX = Make.Clip("snd_pickup");
		overlay.currencyDisplay = game.currencyDisplay;
		game.pauseScreen = Make.Child(go, "PauseScreen");
		Make.Label(game.pauseScreen, "Title", "PAUSED");
		Make.Button(game.pauseScreen, "Resume", go, "OnButtonResume", "RESUME");
		Make.Button(game.pauseScreen, "MainMenu", go, "OnButtonMainMenu", "MAIN MENU");
		Make.Button(game.pauseScreen, "Info", go, "OnInfoOpen", "INFO");
		StageEndScreen.PauseAchievements(game.pauseScreen);
		PauseController pause = go.AddComponent<PauseController>();
		pause.pauseScreen = game.pauseScreen;
		pause.infoScreen = Make.Child(go, "InfoScreen");
		Make.Label(pause.infoScreen, "Help", "RUN, DODGE AND SURVIVE").gameObject.AddComponent<UIDraggablePanel>();
		Make.Button(pause.infoScreen, "InfoClose", go, "OnInfoClose", "CLOSE");
		game.confirmScreen = Make.Child(go, "ConfirmScreen");
		Make.Label(game.confirmScreen, "Question", "QUIT TO THE MAIN MENU?");
		Make.Button(game.confirmScreen, "Yes", go, "OnQuitYes", "YES");
		// "No" reuses the OnButtonPause handler rather than having one of its own.
		Make.Button(game.confirmScreen, "No", go, "OnButtonPause", "NO");
		// The child screens are switched off as well as the HUD root, so they stay hidden when the
		// HUD itself is later activated.
		foreach (GameObject screen in new[] { game.pauseScreen, pause.infoScreen, game.confirmScreen, go })
			screen.SetActive(false);
		return game;
	}

	// A DistanceCounter: six digit labels; on the HUD also its UIAnchor and the multiplier (label, ring, sound, pulse).
	public static DistanceCounter Distance(GameObject parent, string name, bool hud)
	{
		DistanceCounter counter = Make.Add<DistanceCounter>(parent, name);
		counter.numbers = new UILabel[6];
		for (int i = 0; i < 6; i++)
			counter.numbers[i] = Make.Label(counter.gameObject, "Digit" + (i + 1), "");
		// With hud false the counter has only its six digit labels, with no anchor, multiplier or
		// sound.
		if (!hud)
			return counter;
		counter.anchor = counter.gameObject.AddComponent<UIAnchor>();
		counter.hidePos = new Vector2(0f, 0.2f);
		HudMultiplierInfo info = counter.distanceMultiplierContainer = Make.Add<HudMultiplierInfo>(counter.gameObject, "Multiplier");
		info.container = info.gameObject.AddComponent<UIPanel>();
		info.label = Make.Label(info.gameObject, "Label", "x1");
		TweenScale pulse = info.label.gameObject.AddComponent<TweenScale>();
		pulse.from = Vector3.one * 1.5f;
		pulse.duration = 0.3f;
		// The pulse tween is created disabled, so it does not play when the scene is built.
		pulse.enabled = false;
		info.ring = Make.Add<UVScaler>(info.gameObject, "Ring");
		info.ring.ring = info.ring.gameObject.AddComponent<MeshFilter>();
		info.ring.gameObject.AddComponent<MeshRenderer>();
		// The multiplier's audio source is assigned by field name through Make.Set rather than by
		// a direct field write.
		Make.Set(info, "audioSourceDistanceMultiplier", Make.Source(info.gameObject, "Sound", "snd_multiplier", false));
		return counter;
	}

	public static CurrencyDisplay Currency(GameObject parent, string name)
	{
		// Each currency gets an icon, a total label and an update overlay child with its own
		// Amount label.
		CurrencyDisplay display = Make.Add<CurrencyDisplay>(parent, name);
		display.rcIcon = Make.Sprite(display.gameObject, "RCIcon", "icon_rc");
		display.rcLabel = Make.Label(display.gameObject, "RC", "");
		display.lmIcon = Make.Sprite(display.gameObject, "LMIcon", "icon_lm");
		display.lmLabel = Make.Label(display.gameObject, "LM", "");
		display.rcUpdateOverlay = Make.Child(display.gameObject, "RCUpdate");
		display.rcUpdateLabel = Make.Label(display.rcUpdateOverlay, "Amount", "");
		display.lmUpdateOverlay = Make.Child(display.gameObject, "LMUpdate");
		display.lmUpdateLabel = Make.Label(display.lmUpdateOverlay, "Amount", "");
		return display;
	}

	static TutorialHUD Tutorials(GameObject parent)
	{
		TutorialHUD hud = Make.Add<TutorialHUD>(parent, "TutorialHUD");
		hud.sndFX = Make.Clip("snd_tutorial");
		// The three movement messages are ordered tilt, swipe, hold, one per input style.
		hud.msg_movement = new[] { Message(hud, "MoveTilt", "TILT TO MOVE"), Message(hud, "MoveSwipe", "SWIPE LEFT OR RIGHT TO MOVE"), Message(hud, "MoveTap", "HOLD LEFT OR RIGHT TO MOVE") };
		hud.msg_jump = Message(hud, "Jump", "SWIPE UP TO JUMP");
		hud.msg_slide = Message(hud, "Slide", "SWIPE DOWN TO SLIDE");
		hud.msg_rationcards = Message(hud, "RationCards", "RATION CARD CRATES BUY POWERUPS");
		hud.msg_livingMetal = Message(hud, "LivingMetal", "LIVING METAL CRATES BUY CONTINUES");
		hud.msg_multiplier = Message(hud, "Multiplier", "RUN FURTHER TO RAISE YOUR MULTIPLIER");
		return hud;
	}

	// A tutorial message: shown for two seconds, then fades out in one and hides itself (TutorialMessage.OnAnimDone).
	static UIPanel Message(TutorialHUD hud, string name, string text)
	{
		UIPanel panel = Make.Add<UIPanel>(hud.gameObject, name);
		panel.gameObject.AddComponent<TutorialMessage>();
		TweenAlpha fade = panel.gameObject.AddComponent<TweenAlpha>();
		fade.to = 0f;
		fade.delay = 2f;
		// The finish callback goes to the panel's own object, where its TutorialMessage sits.
		fade.eventReceiver = panel.gameObject;
		fade.callWhenFinished = "OnAnimDone";
		Make.Label(panel.gameObject, "Text", text);
		panel.gameObject.SetActive(false);
		return panel;
	}

	// A boost panel or continue screen: PowerupManager, one PowerupItem (clicked: Select) per item index, the no-choice button and, on the "2" variants, the ModalCountDown.
	static GameObject Panel(GameObject root, string name, InGameUI game, GameObject cantPowerup, GameObject cantContinue, bool revive, bool countDown, params int[] items)
	{
		GameObject panel = Make.Child(root, name);
		PowerupManager manager = panel.AddComponent<PowerupManager>();
		manager.panelType = revive ? PowerupManager.PanelType.Continue : PowerupManager.PanelType.Boost;
		manager.usageType = revive ? PowerupManager.Usage.continueScreen : PowerupManager.Usage.endlessStart;
		manager.s_background = Make.Sprite(panel, "Background", revive ? "bg_continue" : "bg_boost");
		manager.uiControl = root.GetComponent<GameUIController>();
		manager.currencyDisplay = game.currencyDisplay;
		manager.inGameUI = game;
		manager.cantPowerup = cantPowerup;
		manager.cantContinue = cantContinue;
		Make.Label(panel, "Title", revive ? "CONTINUE?" : "BOOST YOUR RUN");
		foreach (int index in items) {
			// Every index passed in must match an itemIndex in ResourceLoader.Instance's cached
			// powerups. If none matches, data is null and the next line throws.
			GameItem data = ResourceLoader.Instance.CachedGameItems.powerups.Find(p => p.itemIndex == index);
			PowerupItem item = Make.Button(panel, data.itemName, null, "Select", null, data.itemSprite).gameObject.AddComponent<PowerupItem>();
			item.itemIndex = index;
			item.continueItem = revive;
			item.myContainer = item.GetComponent<UISprite>();
			item.itemCost = Make.Label(item.gameObject, "Cost", "");
			manager.powerupItems.Add(item);
		}
		// The same handler name serves the no-choice button and the countdown's expiry. For
		// ContinueScreen2, revive is true, so both the "GIVE UP" button and the ModalCountDown
		// call ContinueQuit on the root.
		string noChoice = revive ? "ContinueQuit" : "OnPowerupCancel";
		Make.Button(panel, revive ? "GiveUp" : "Skip", root, noChoice, revive ? "GIVE UP" : "NO THANKS");
		if (countDown) {
			ModalCountDown count = Make.Add<ModalCountDown>(panel, "CountDown");
			count.counterLabel = count.gameObject.AddComponent<UILabel>();
			count.target = root;
			count.functionName = noChoice;
		}
		panel.SetActive(false);
		return panel;
	}
}
