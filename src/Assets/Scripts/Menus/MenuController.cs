/*
 * Runs the main menu scene. Awake hides the daily reward panel and calls ShowMainMenu, which
 * restores audio and time scale, advances saved progress and picks the first screen to show.
 * ChangeFocus activates one screen from screens and deactivates the rest. For the main menu it
 * refreshes level displays, checks for an interstitial ad and fades to white; for any other screen
 * it fades to black. Main menu buttons are disabled while an ad or the daily reward is pending and
 * re-enabled from ad events or DailyRewardPanel.CloseComplete. Start fades in the loading overlay
 * and loads the intro scene only once that fade completes.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
  public GameObject mainMenu;
  public GameObject store;
  public GameObject settings;
  public GameObject selectControls;
  public GameObject rewardPanel;

  GameObject focus;
  
  public GameObject[] screens;
  public MainMenuAchievementsDisplay[] achievementDisplays;
  public LevelLock[] levelLocks;

  public UITexture WhiteBackground;
  public UITexture BlackBackground;

  /// <summary>
  /// The screen most recently passed to ChangeFocus.
  /// </summary>
  GameObject feature;

  public UIButton[] mainMenuButtons;

  /// <summary>
  /// Duration in seconds of each background alpha tween in FadeBlack and FadeWhite.
  /// </summary>
  float FADE_TIME = 0.2f;

  void Awake()
  {
    // Hidden first so CheckForReward's activeSelf test starts from false and reopens the panel
    // only when a reward is available.
    MonoSingleton<DailyRewardPanel>.Instance.panel.SetActive(false);

    ShowMainMenu();
    GameSound.allsounds.Clear();
    Resources.UnloadUnusedAssets();
  }

  public void ShowMainMenu()
  {
    PersistentMusic.EnableMenuAudio();
    MonoSingleton<PersistentMusic>.Instance.FadeIn(); 
    MonoSingleton<PersistentMusic>.Instance.FadeOutGameMusic();

    // Only when the loading overlay is still visible does the menu fade it out, sign in to Play
    // Games once the fade ends, and check for a daily reward.
    if(MonoSingleton<LoadingOverlay>.Instance.pannel.alpha > 0.0f) {
      MonoSingleton<LoadingOverlay>.Instance.OnFadeOutComplete += HandleOnFadeOutComplete;
      MonoSingleton<LoadingOverlay>.Instance.FadeOut();

      CheckForReward();
    }
    
    //If sound is enabled, restore full volume
    if(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.sound) AudioListener.volume = 1.0f;
    
    // WaitForSeconds delays, such as CurrencyDisplay's, are scaled by this value, so at 0 they
    // would never finish.
    Time.timeScale = 1;
    
    //If we haven't completed constructplex, complete it
    if(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.progress == 0) {
      MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.progress = 1;
      MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.Save();
    }

    // The flag is saved as true the first time, so selectControls is shown only once and later
    // visits go straight to the main menu.
    bool hasAskedForPushPermission = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.askForPushNotifications;
    if(!hasAskedForPushPermission) {
      MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.askForPushNotifications = true;
      MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.Save();
      ChangeFocus(selectControls);
    }
    else {
      ForceSingleMenuMode();
    }
  }

  void ForceSingleMenuMode()
  {
    // Resets the transient camera mode and level before the main menu is shown.
    MonoSingleton<ResourceLoader>.Instance.TransientData.cameraMode = CameraMode.FORWARD;
    MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel = "1";
    ChangeFocus(mainMenu);
  }

  public void OnButtonMenu()
  {
    ForceSingleMenuMode();
    FadeWhite();
  }

  void OnButtonSettings(GameObject sourceButton)
  {
    ChangeFocus(settings);
    FadeBlack();
  }

  void OnButtonStore(GameObject sourceButton)
  {
    MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("IAP.StoreOpened", "location", "mainMenu", true);
    ChangeFocus(store);
    store.GetComponent<StoreController>().ShowIAPurchases();
    store.SendMessage("SetOrigin", mainMenu);
    FadeBlack();
  }

  void OnButtonStart()
  {
    //For deployment, always set to this level for testing.
    MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel = "1";
    
    //Needed to track distance Level specific achievements
    MonoSingleton<AchievementsManager>.Instance.SetLevel(MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel);
    
    MonoSingleton<LoadingOverlay>.Instance.SetLoadingProgress(0.0f);
    MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("StartButtonPressed");

    // Removing before adding leaves a single subscription when Start is pressed more than once, so
    // the scene load isn't triggered twice.
    MonoSingleton<LoadingOverlay>.Instance.OnFadeInComplete -= HandleOnFadeInComplete;
    MonoSingleton<LoadingOverlay>.Instance.OnFadeInComplete += HandleOnFadeInComplete;
    
    MonoSingleton<LoadingOverlay>.Instance.logo.enabled = true;
    MonoSingleton<LoadingOverlay>.Instance.loadingBarGroup.SetActive(true);

    MonoSingleton<LoadingOverlay>.Instance.FadeIn();
  }

  void HandleOnFadeOutComplete()
  {
    // Unsubscribes itself so later overlay fade-outs don't repeat the sign-in check.
    MonoSingleton<LoadingOverlay>.Instance.OnFadeOutComplete -= HandleOnFadeOutComplete;

    if (!PlayGameServices.isSignedIn ()) {
      PlayGameServices.authenticate ();
    }
  }

  private void dailyRewardPanelClose()
  {
    // One-shot handler: it is added again each time CheckForReward opens the panel.
    DailyRewardPanel.CloseComplete -= dailyRewardPanelClose;
    EnableButtons();
  }

  void HandleOnFadeInComplete()
  {
    MonoSingleton<LoadingOverlay>.Instance.OnFadeInComplete -= HandleOnFadeInComplete;
    Application.LoadLevel("Level_1_introcinematics");
  }

  void FadeBlack() {
    TweenAlpha.Begin(WhiteBackground.gameObject, FADE_TIME, 0.0f); 
    TweenAlpha.Begin(BlackBackground.gameObject, FADE_TIME, 1.0f);

    // Any non-menu screen also hides the daily reward panel, once one has been cached by
    // CheckForReward.
    if (rewardPanel) rewardPanel.SetActive(false);
  }
  
  void FadeWhite() {
    TweenAlpha.Begin(WhiteBackground.gameObject, FADE_TIME, 1.0f);
    TweenAlpha.Begin(BlackBackground.gameObject, FADE_TIME, 0.0f);
  }

  //Simple function, pass this feature and all others are disabled
  void ChangeFocus(GameObject newFeature)
  {
    feature = newFeature;
    for(int i = 0; i < screens.Length; i++)
    {
      // The new feature is skipped here and activated below, so it is never briefly deactivated.
      if(screens[i].gameObject != feature)
      {
       screens[i].gameObject.SetActive(false); 
      }
    }
    feature.SetActive(true);
    // The branch depends on the GameObject's name, so the main menu object must be named exactly
    // "MainMenu" to get ads, level refresh and the white background.
    if(feature.name == "MainMenu") { 
      checkForAds();
      updateLevelButtons();
      FadeWhite();
    } else {
      FadeBlack();
    }

  }

  void updateLevelButtons() {
    for (int i = 0; i < achievementDisplays.Length; ++i) {
      achievementDisplays[i].UpdateDisplay();
    }

    for (int i = 0; i < levelLocks.Length; ++i) {
      levelLocks[i].UpdateDisplay();
    }
  }
  void checkForAds()
  {
    // Buttons start disabled; each path that shows no ad re-enables them at once, and the ad path
    // re-enables them in continueFromAd.
    DisableButtons();

    // When doubleRations is set, no ad is shown.
    if (MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.doubleRations) {
      EnableButtons();
      return;
    }
    
    if(MonoSingleton<ResourceLoader>.Instance.CachedAdConfiguration.GameEnd)
    {
      if(MonoSingleton<ResourceLoader>.Instance.CachedAdConfiguration.ShowAd())
      {
        // Both failure events and the finish event end in continueFromAd, so the menu unlocks
        // whether or not the interstitial appears.
        ChartboostAndroidManager.didFailToLoadUrlEvent += adFailedToLoad;
        CBUIManagerMartians.didFailToLoadInterstitialEvent += adFailedToLoad;
        ChartboostAndroidManager.didFinishInterstitialEvent += continueFromAd;
        MonoSingleton<CBUIManagerMartians>.Instance.ShowInterstitial("MainMenu");
        Debug.Log("[SCC] SHOW AD!!");

      }
      else
        EnableButtons();
    }
    else
      EnableButtons();
  }

  //Try to stop hanging around listening for interstitials in case they never work - probably no network connection.
  void adFailedToLoad(string location)
  {
    Debug.Log("adFailedToLoad: " + location);
    continueFromAd(location);
  }

  void continueFromAd(string location)
  {
    Debug.Log("continueFromAd: " + location);
    // All three handlers are removed whichever event fired, so they don't stack up across repeated
    // visits to the main menu.
    ChartboostAndroidManager.didFailToLoadUrlEvent -= adFailedToLoad;
    CBUIManagerMartians.didFailToLoadInterstitialEvent -= adFailedToLoad;
    ChartboostAndroidManager.didFinishInterstitialEvent -= continueFromAd;
    EnableButtons();
  }

  void OnApplicationPause(bool isPaused)
  {
    // On resume (isPaused false) the daily reward is checked again.
    if(!isPaused)
    {
      CheckForReward();
    }
  }

  void CheckForReward()
  {
    // Skipped while the panel is already open, so unlockReward and the CloseComplete subscription
    // happen at most once per showing.
    if(!MonoSingleton<DailyRewardPanel>.Instance.panel.activeSelf)
    {
      bool rewardAvailable = MonoSingleton<ResourceLoader>.Instance.CachedDailyRewards.dailyRewardAvailable();
      // Cached so FadeBlack and EnableButtons can test the panel.
      rewardPanel = MonoSingleton<DailyRewardPanel>.Instance.panel;
      rewardPanel.SetActive(rewardAvailable);

      if(rewardAvailable)
      {
        MonoSingleton<DailyRewardPanel>.Instance.unlockReward();
        DailyRewardPanel.CloseComplete += dailyRewardPanelClose;
        DisableButtons();
      }
    }
  }

  void DisableButtons()
  {
    for(int i =0 ; i < mainMenuButtons.Length; i++)
    {
      // Null entries in the array are skipped.
      if (mainMenuButtons[i])
        mainMenuButtons[i].isEnabled = false;
    }
  }

  void EnableButtons()
  {
    // While the reward panel is showing, buttons stay disabled until a later call finds it
    // inactive.
    if (rewardPanel && rewardPanel.activeSelf)
      return;
    for(int i=0; i < mainMenuButtons.Length; i++)
    {
      if (mainMenuButtons[i])
        mainMenuButtons[i].isEnabled = true;
    }
  }
}
