using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// End-of-run screen. It turns the run's distance into XP and ration cards and queues the XP bar
/// segments. It also pays level-up, achievement and social-share rewards, shows unlocks one at a
/// time, and enables the buttons once any interstitial ad is done.
/// </summary>
public class StageCompleteController : MonoBehaviour
{
    public StageData stage = new StageData();
    public UILabel rankLabel;
    public UILabel lmGainedDisplay;
    public UILabel rcGainedDisplay;
    public UISprite icon1;
    public UISprite icon2;
    public UISprite icon3;
    public UILabel DEBUG_DISPLAY;
    public UILabel XP_DEBUG_DISPLAY;
    public GameUIController owner;
    public GameObject store;
    public GameObject unlockScreen;
    public GameObject blackBackground;
    public GameObject newStoreIcon;
    public GameObject fieldguide;
    public UILabel header;
    public UILabel labelPlayerLevel;
    public UILabel tryAgainLabel;
    public StageEndDistanceDisplay distanceDisplay;
    public UIButton[] buttons;
    public Levels playerLevels = new Levels();
    public int[] levelThresholds;
    public int[] levelLMRewards;
    public int displayLevel;
    public int thisStageLevel;
    public int totalLMgains;
    private int rationCards;
    private int livingMetal;
    private int expCurrent;
    private int expForLevelup;
    private int playerLevel;
    private float xpCounter;
    private float expGainedInRun;
    private GameplayModifiers gameplayModifiers;
    public GameItems items;
    public StageCompleteExpBar expBar;
    public bool updatesComplete;
    public bool checkAchviements;
    public AchievementController achievementController;
    public UILabel rcLabel;
    public UILabel lmLabel;
    private Vector3 startingDisplayScale;
    public CurrencyDisplay currencyDisplay;
    public AudioSource SFXReward;
    public TwitterButton twitterButton;
    private int LMEarntThisRun;
    private int LMEarntDisplay;
    private bool socialShareRewardReceived;
    private PersistentGameVars pVars;
    private TransientGameVars tVars;
    private int rcEarntThisRound;
    private List<GameItem> itemsToUnlock;
    private List<Uniform> uniformsToUnlock;
    private bool unlockLevel2;

    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers never throws.
    /// </summary>
    public static event Action<int> OnLevelUpEvent = delegate {};
    public static event Action<int, CurrencySourceEnum> OnLMCurrencyAwardedEvent = delegate {};
    public static event Action<int, CurrencySourceEnum> OnRCCurrencyAwardedEvent = delegate {};
    public static event Action OnStageCompleteShownEvent = delegate {};


	public void Awake()
	{
		tVars = ResourceLoader.Instance.TransientData;
		pVars = ResourceLoader.Instance.CachedGameplayVars;
		if(pVars.DebugMenu)
		{
			DEBUG_DISPLAY.gameObject.SetActive(true);
			XP_DEBUG_DISPLAY.gameObject.SetActive(true);
		}
		
		startingDisplayScale = labelPlayerLevel.transform.localScale;
		// The only removal of this handler is in OnButtonMainMenu.
		ResourceLoader.PlayerLevelsUpdatedEvent += HandlePlayerLevelsUpdatedEvent;
		configureRankIcons(displayLevel);
	}
	
	/// <summary>
	/// Buttons are disabled first. They come back only through AchivementCheckCompleted or
	/// continueFromAd. In the reward branch below, this method does not enable them itself.
	/// </summary>
	private void OnEnable()
	{
        lmGainedDisplay.text = "0";
        DisableButtons();
		if(this.updatesComplete)
		{
			// checkAchviements is set after the first achievement pass and cleared by
			// ContinueTryAgain. Re-enabling the screen, for example when returning from the store,
			// therefore pays any newly collected achievements.
			if(this.checkAchviements && AchievementsManager.Instance.idsCollected.Count > 0)
			{
                PreProcessData preProcessData = AchievementsManager.Instance.preprocess();
				if(preProcessData.achievementReward.Count > 0)
				{
			        for(int i = 0; i < preProcessData.achievementReward.Count; i++)
			        {
			            pVars.LivingMetal += preProcessData.achievementReward[i];
                        UpdateLMEarnt(preProcessData.achievementReward[i]);
                        OnLMCurrencyAwardedEvent(preProcessData.achievementReward[i], CurrencySourceEnum.LMAchievement);

                    }
					pVars.Save();
					achievementController.UpdateAchievements();
				}
				else
				{
					AchivementCheckCompleted();
				}
			}
			else
			{
				AchivementCheckCompleted();
			}
		}
	}
	
	/// <summary>
	/// The order matters. ResetStats clears the previous run's values, achievement rewards are
	/// credited, then LoadStats computes the gains that StartAnimations turns into bar segments.
	/// DisplayStats runs last so it persists the final experience.
	/// </summary>
	private void StageEndGo()
	{
        OnStageCompleteShownEvent();

        Debug.Log( "===== StageEndGo ====" );
        // Restores normal speed in case the run ended with time scaled or paused.
        Time.timeScale = 1.0f;
        // GameLevel is compared as a string, and only levels "1" and "2" submit a leaderboard
        // score.
        if (ResourceLoader.Instance.TransientData.GameLevel == "1")
        {
            PlayGameServices.submitScore("LEADERBOARD_ID_LEVEL_1", ResourceLoader.Instance.TransientData.DistanceTraveled);
        }
        else if (ResourceLoader.Instance.TransientData.GameLevel == "2")
        {
            PlayGameServices.submitScore("LEADERBOARD_ID_LEVEL_2", ResourceLoader.Instance.TransientData.DistanceTraveled);
        }
        updatesComplete = false;
		DisableButtons();
        
        if(pVars.sound)
        {
            GameSound.FadeOut();
            PersistentMusic.EnableMenuAudio();
        }
		
		expBar.Reset();
		// Refreshes the thresholds before LoadStats indexes into them.
		playerLevels = ResourceLoader.Instance.CachedPlayerLevels;
		
		ResetStats();
		
		AchievementsManager.Instance.distanceTraveled = ResourceLoader.Instance.TransientData.DistanceTraveled;
		
        // These rewards are credited and announced, but unlike the OnEnable path they do not go
        // through UpdateLMEarnt, so the earned-LM counter leaves them out.
        PreProcessData preProcessData = AchievementsManager.Instance.preprocess();
        for(int i = 0; i < preProcessData.achievementReward.Count; i++)
        {
        	pVars.LivingMetal += preProcessData.achievementReward[i];
            OnLMCurrencyAwardedEvent(preProcessData.achievementReward[i], CurrencySourceEnum.LMAchievement);
        }
        pVars.Save();
		
		LoadStats();
		StartAnimations();
		DisplayStats();
	}
	
	private void HandlePlayerLevelsUpdatedEvent(Levels updatedLevels)
	{
		playerLevels = updatedLevels;
	}
	
	private void ResetStats()
	{
		playerLevel = 0;
		expForLevelup = 0;
		expCurrent = 0;
		stage.rcGains = 0;
		stage.lmGains = 0;
		displayLevel = 0;
		totalLMgains = 0;
	}

	/// <summary>
	/// Levels are 1-based and levels[playerLevel - 1] holds the threshold for leaving playerLevel.
	/// At Count there is no further level.
	/// </summary>
	private bool isMaxLevel
	{
		get{ return playerLevel == playerLevels.levels.Count;}
	}
	
	private void LoadStats()
	{
        playerLevel = pVars.playerLevel;
        // A stored level of 0 is treated as level 1.
        if(playerLevel == 0)
        {
        	playerLevel = 1;
        }
        gameplayModifiers = ResourceLoader.Instance.CachedGameplayModifiers;
		expCurrent = pVars.experience;
		// expForLevelup must be nonzero, or the bar fraction below becomes infinite or NaN.
		expForLevelup = playerLevels.levels[playerLevel - 1].experience;
		float pct = (float)expCurrent / (float)expForLevelup;
		expBar.SetWidth(pct);
	    displayLevel = playerLevel;
        labelPlayerLevel.text = displayLevel.ToString();
        configureRankIcons(displayLevel);
        // Example: 500 m with bonus 1.5 and multiplierDistance 2 gives 1500 XP. With
        // multiplierLevelRC 0.1, the same run gives 50 RC, or 100 with doubleRations.
        float bonus = gameplayModifiers.GetDistanceMultiplierWithDistance(tVars.DistanceTraveled).multiplier;
        expGainedInRun = Mathf.RoundToInt(tVars.DistanceTraveled * bonus * gameplayModifiers.multiplierDistance);
        expCurrent += Mathf.RoundToInt(expGainedInRun);
        stage.rcGains = Mathf.RoundToInt(tVars.DistanceTraveled * gameplayModifiers.multiplierLevelRC);
        if(pVars.doubleRations)
        {
        	stage.rcGains *= 2;
        }
        rcEarntThisRound = Mathf.RoundToInt(stage.rcGains);
        // Ration cards are credited now. The Save in StartAnimations persists them.
        pVars.RationCards += rcEarntThisRound;
        OnRCCurrencyAwardedEvent(stage.rcGains, CurrencySourceEnum.RCDistanceRun);

        DEBUG_DISPLAY.text = tVars.DistanceTraveled + "m X " + gameplayModifiers.multiplierDistance + "base X " + bonus + "bonus = " + expGainedInRun + " XP \n";
        DEBUG_DISPLAY.text += tVars.DistanceTraveled + "m X " + gameplayModifiers.multiplierLevelRC + "RC = " + stage.rcGains + "RC ";
        if(pVars.doubleRations)
        {
            DEBUG_DISPLAY.text += " (doubled)";
        }
        XP_DEBUG_DISPLAY.text = "LVL : " + pVars.playerLevel;
        XP_DEBUG_DISPLAY.text += "     XP : " + pVars.experience + " / " + expForLevelup;
		DEBUG_DISPLAY.text += "\n";
	}
	
	/// <summary>
	/// Builds the bar's tween targets. Each level-up adds a full bar (1.0) followed by the leftover
	/// fraction. Example: 1300 XP against a 1000 threshold with 500 needed next leaves 300 XP and
	/// targets [1.0, 0.6].
	/// </summary>
	private void StartAnimations()
	{
		float expPercent;
		if(this.expCurrent >= this.expForLevelup && !isMaxLevel)
		{
			// playerLevel jumps to its final value here. displayLevel catches up one step per bar
			// fill in CelebrateLevelup.
			this.expCurrent -= this.expForLevelup;
			// Raised with the level being left, before the increment.
			OnLevelUpEvent(playerLevel);
			playerLevel++;
			// This is safe to index because !isMaxLevel held before the increment, so playerLevel
			// is now at most Count.
			this.expForLevelup = playerLevels.levels[playerLevel - 1].experience;
			
			pVars.playerLevel = playerLevel;
			pVars.experience = this.expCurrent;
			
			this.expBar.tweenTargets.Add(1.0f);
			
			expPercent = (float)expCurrent / (float)expForLevelup;
			// The 0.01 floor keeps the target positive, because the bar's Go skips non-positive
			// targets.
			expPercent = Mathf.Clamp(expPercent, 0.01f, 1.0f);
			
			this.expBar.tweenTargets.Add(expPercent);
			
			DEBUG_DISPLAY.text += "\n You leveled up! Your EXP is now " + this.expCurrent + " XP.\n";
			DEBUG_DISPLAY.text += "You need " + this.expForLevelup + " XP to level past " + playerLevel;
			if(this.expCurrent >= this.expForLevelup)
			{
				DEBUG_DISPLAY.text += "You reached level " + playerLevel;
				StartAnimations();
			}
		}
		else
		{
			expPercent = (float)this.expCurrent / (float)this.expForLevelup;
			// At max level the target is capped at 0.99. The bar only celebrates a level-up when
			// it reaches full width, so a maxed player never triggers one.
			expPercent = Mathf.Clamp(expPercent, 0.01f, isMaxLevel ? 0.99f : 1.0f);
			this.expBar.tweenTargets.Add(expPercent);
		}
		this.expBar.Go();
		// One more segment than there are bar targets.
		this.distanceDisplay.counter.AnimationSegments(this.expBar.tweenTargets.Count + 1.0f, tVars.DistanceTraveled);

        pVars.Save();
	}
    /// <summary>
    /// Counts up by one every 0.05 s, so 40 LM takes about 2 s.
    /// </summary>
    private IEnumerator LMEarntAnim()
    {
        while (LMEarntDisplay < LMEarntThisRun)
        {
            LMEarntDisplay++;
            lmGainedDisplay.text = LMEarntDisplay.ToString();
            yield return new WaitForSeconds(0.05f);
        }
    }

	private void UpdateLMEarnt(int amount)
	{
        Debug.LogWarning("UpdateLMEarnt "+amount);
        this.LMEarntThisRun += amount;
        // Stopping by name only affects coroutines started by name, which is why StartCoroutine
        // also uses the string.
        this.StopCoroutine("LMEarntAnim");
        this.StartCoroutine("LMEarntAnim");
	}
	private void Update()
	{
		// Reveals RC in step with the distance counter. Example: 100 RC with 250 of 500 m shown
		// displays 50.
		int rcShown = (int)(this.rcEarntThisRound * (this.distanceDisplay.counter.distanceShown / this.distanceDisplay.counter._endDisplay));
		this.rcGainedDisplay.text = rcShown.ToString();
	}
	public void UpdateDistanceDisplay(float percent)
	{
		this.distanceDisplay.counter.AnimateTo(percent);
	}

	private void DisplayStats()
	{
		var progress = pVars.progress;
		if(progress == 0)
		{
			progress = 1;
		}

        tryAgainLabel.text = "TRY AGAIN";

        header.text = "GAME OVER";
        
      	// Covers runs with no level-up, where StartAnimations did not write experience.
      	pVars.experience = this.expCurrent;
	    this.currencyDisplay.updateRC();
        pVars.Save();
	}
	
	/// <summary>
	/// Called by the XP bar each time it fills. The reward comes from the level just reached, so
	/// reaching level 3 pays levels[2].rewardLM.
	/// </summary>
	public void CelebrateLevelup()
	{
        distanceDisplay.counter.endSegment();

        displayLevel++;
        labelPlayerLevel.text = displayLevel.ToString();
        configureRankIcons(displayLevel);
        int bonusAmount = playerLevels.levels[displayLevel - 1].rewardLM;
        pVars.LivingMetal += bonusAmount;
        UpdateLMEarnt(bonusAmount);
        currencyDisplay.addLM(bonusAmount);
        OnLMCurrencyAwardedEvent(bonusAmount, CurrencySourceEnum.LMLevelUp);
        PopLevel();
	}

	private void GetUnlocks()
	{
        itemsToUnlock = SpawnRateData.FindUnlocksAtLevel(displayLevel);
        Debug.Log("GetUnlocks itemsToUnlock:" + itemsToUnlock.Count);
        uniformsToUnlock = ResourceLoader.Instance.CachedUniforms.CheckForUnlocks(displayLevel);
        Debug.Log("GetUnlocks uniformsToUnlock:" + uniformsToUnlock.Count);
        // Level 2 is queued only once. ProcessUnlocks sets level2Unlocked before showing it.
        unlockLevel2 = (displayLevel >= ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock && !ResourceLoader.Instance.CachedGameplayModifiers.level2Unlocked);
        Debug.Log("GetUnlocks unlockLevel2:" + unlockLevel2 + "  :: " + pVars.playerLevel + " = " + ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock);
	}

	/// <summary>
	/// Shows one unlock per call, always taking the head of a list and returning. The next one is
	/// shown when ContinueFromUnlock runs. Items go first, then uniforms, then level 2. When
	/// nothing is left, the XP bar resumes.
	/// </summary>
	private void ProcessUnlocks()
	{
        Debug.Log("ProcessUnlocks itemsToUnlock:" + itemsToUnlock.Count + " - uniformsToUnlock:" + uniformsToUnlock.Count + " - unlockLevel2:" + unlockLevel2);
        for (int i = 0; i < itemsToUnlock.Count; i++)
        {
            StartCoroutine("UnlockGameItem", itemsToUnlock[i]);
            itemsToUnlock.RemoveAt(i);
            return;
        }
        for (int i = 0; i < uniformsToUnlock.Count; i++)
        {
            StartCoroutine("UnlockUniform", uniformsToUnlock[i]);
            uniformsToUnlock.RemoveAt(i);
            return;
        }
        if (unlockLevel2)
        {
            ResourceLoader.Instance.CachedGameplayModifiers.level2Unlocked = true;
            unlockLevel2 = false;
            StartCoroutine("UnlockLevel", 2);
        }
        else
        {
            expBar.tweening = true;
            expBar.Go();
        }
	}

    IEnumerator UnlockGameItem(GameItem itemToUnlock)
    {
        Debug.Log( "[UnlockGameItem]  " +itemToUnlock.itemName);
        yield return new WaitForSeconds(1.0f);

        SFXReward.Play();

        unlockScreen.GetComponent<ItemUnlock>().SetItem(itemToUnlock);
        unlockScreen.SetActive(true);

        // Medkit unlocks leave the new-store marker off.
        if (itemToUnlock.gameItemType == GameItemType.MEDKIT)
        {
            newStoreIcon.SetActive(false);
        }
        else
        {
            newStoreIcon.SetActive(true);
        }
    }
    IEnumerator UnlockLevel(int levelNumber)
    {
        Debug.Log("[UnlockLevel]  " + levelNumber);
        yield return new WaitForSeconds(1.0f);
        SFXReward.Play();
        unlockScreen.GetComponent<ItemUnlock>().SetLevel(levelNumber);
        unlockScreen.SetActive(true);
    }
    IEnumerator UnlockUniform(Uniform uniformToUnlock)
    {
        Debug.Log("[UnlockUniform]  " + uniformToUnlock.itemName);
        yield return new WaitForSeconds(1.0f);

        SFXReward.Play();

        unlockScreen.GetComponent<ItemUnlock>().SetItem(uniformToUnlock);
        unlockScreen.SetActive(true);
        newStoreIcon.SetActive(true);
    }
    /// <summary>
    /// Closing the social-share reward popup must not advance the unlock queue. The flag is cleared
    /// either way.
    /// </summary>
    public void ContinueFromUnlock()
    {
        if(!socialShareRewardReceived)
            ProcessUnlocks();
        socialShareRewardReceived = false;
    }
    /// <summary>
    /// Called by the XP bar once its target list is empty.
    /// </summary>
    public void XPComplete()
    {
        distanceDisplay.UpdatePersonalBest();
        distanceDisplay.counter.endAnimation();
        StartCoroutine("ShowAchievements");
    }
        
    private IEnumerator ShowAchievements()
	{
        yield return new WaitForSeconds(1.0f);
        // Set here so that later OnEnable calls re-run the achievement check.
        checkAchviements = true;
        achievementController.UpdateAchievements();
    }
	
	public void addAchievemenAward(int lmToAdd)
	{
        UpdateLMEarnt(lmToAdd);
		currencyDisplay.addLM(lmToAdd);
	}
	
	public void AchivementCheckCompleted()
	{
        Debug.Log("[SCC] achivementCheckCompleted");
		updatesComplete = true;
        System.GC.Collect();
        // doubleRations suppresses the end-of-run ad entirely. If an ad is shown, the buttons stay
        // disabled until continueFromAd.
        if(!pVars.doubleRations)
        {
            if(ResourceLoader.Instance.CachedAdConfiguration.GameEnd)
            {
                if(ResourceLoader.Instance.CachedAdConfiguration.ShowAd())
                {
                    DEBUG_DISPLAY.text += "\n SHOW AD!!";
                    Debug.Log("[SCC] SHOW AD!!");
                    // Handlers are attached before showing the ad. Both failure events and the
                    // finish event lead to continueFromAd, which detaches all three.
                    ChartboostAndroidManager.didFailToLoadUrlEvent += adFailedToLoad;
                    CBUIManagerMartians.didFailToLoadInterstitialEvent += adFailedToLoad;
                    ChartboostAndroidManager.didFinishInterstitialEvent += continueFromAd;

                    CBUIManagerMartians.Instance.ShowInterstitial("GameEnd");
                }
                else
                {
                    EnableButtons();
                }
            }
            else
            {
                EnableButtons();
            }
        }
        else
        {
            EnableButtons();
        }
        
	}

    
	private void OnButtonMainMenu()
	{
        tVars.DistanceTraveled = 0;
		AchievementsManager.Instance.Clear();
		Time.timeScale = 1.0f;
		var proxy = FindObjectOfType(typeof(LevelProxy)) as LevelProxy;
        if(proxy != null)
		{
        	proxy.DestroyGame();
        	Destroy(proxy.gameObject);
		}
		// Detached here because this path leaves the screen for the main menu.
		ResourceLoader.PlayerLevelsUpdatedEvent -= HandlePlayerLevelsUpdatedEvent;
		this.owner.FadeToMainMenu();
        AnalyticsManager.Instance.LogOnboardingEvent("EndScreen",
                                                                  "step",
                                                                  "MainMenuButtonPressed");
	}
	
	private void OnButtonStore(GameObject sourceButton)
	{
        AnalyticsManager.Instance.LogNamedEvent("IAP.StoreOpened",
                                                            "location",
                                                            "stageComplete",
                                                            true);
        AnalyticsManager.Instance.LogOnboardingEvent("EndScreen",
                                                                  "step",
                                                                  "StoreButtonPressed");
        newStoreIcon.SetActive(false);
        tVars.DistanceTraveled = 0;
        AchievementsManager.Instance.Clear();
        DisableButtons();
        // ReturnFromStore re-activates this object, and OnEnable then runs again.
        gameObject.SetActive(false);
        owner.TheStore.gameObject.SetActive(true);
        owner.TheStore.gameObject.SendMessage("SetOrigin", this.gameObject);
        owner.TheStore.gameObject.SendMessage("OnButtonStoreUpgrades");
		
        // The ad opens over the store. Its location matches neither named case in continueFromAd,
        // so the buttons are re-enabled there.
        if(!pVars.doubleRations && ResourceLoader.Instance.CachedAdConfiguration.GameEndOpenStore)
        {
            if(ResourceLoader.Instance.CachedAdConfiguration.ShowAd())
            {
                DEBUG_DISPLAY.text += "\n SHOW AD!!";
                ChartboostAndroidManager.didFailToLoadUrlEvent += adFailedToLoad;
                CBUIManagerMartians.didFailToLoadInterstitialEvent += adFailedToLoad;
                ChartboostAndroidManager.didFinishInterstitialEvent += continueFromAd;

                CBUIManagerMartians.Instance.ShowInterstitial("GameEndOpenStore");
            }
        }
    }
    
    private void OnButtonTryAgain()
	{
		// Disabled immediately so a second tap cannot start another ad or restart.
		DisableButtons();
        if(!pVars.doubleRations)
        {
            if(ResourceLoader.Instance.CachedAdConfiguration.GameEndRetry)
            {
                if(ResourceLoader.Instance.CachedAdConfiguration.ShowAd())
                {
                    DEBUG_DISPLAY.text += "\n SHOW AD!!";
                    ChartboostAndroidManager.didFailToLoadUrlEvent += adFailedToLoad;
                    CBUIManagerMartians.didFailToLoadInterstitialEvent += adFailedToLoad;
                    ChartboostAndroidManager.didFinishInterstitialEvent += continueFromAd;
                    CBUIManagerMartians.Instance.ShowInterstitial("GameEndRetry");
                }
                else
                {
                    ContinueTryAgain();
                }
            }
            else
            {
                ContinueTryAgain();
            }
        }
        else
        {
            ContinueTryAgain();
        }
    }

    /// <summary>
    /// Clears the flags so the next run's OnEnable does not repeat the achievement pass, and zeroes
    /// the LM counters for the next run.
    /// </summary>
    private void ContinueTryAgain()
    {
        checkAchviements = false;
        updatesComplete = false;
        pVars.Save();
        
        AchievementsManager.Instance.Clear();
        achievementController.Reset();
        Time.timeScale = 1.0f;
        pVars.playIntroLevel1 = false;
        PersistentMusic.EnableGameAudio();
        if(pVars.sound)
        {
            GameSound.FadeIn();
        }
        LoadingOverlay.Instance.pannel.alpha = 0.0f;
        LoadingOverlay.Instance.loadingBarGroup.SetActive(false);
        // A one-shot handler that removes itself in OnRestartFadeInComplete.
        LoadingOverlay.Instance.OnFadeInComplete += OnRestartFadeInComplete;
        LoadingOverlay.Instance.FadeIn();
        AnalyticsManager.Instance.LogOnboardingEvent("EndScreen",
                                                                  "step",
                                                                  "TryAgainButtonPressed");

        LMEarntThisRun = 0;
        LMEarntDisplay = 0;
    }

	private void OnRestartFadeInComplete()
	{
		gameObject.SetActive(false);
		blackBackground.SetActive(false);
        expBar.StopParticles();
        distanceDisplay.HidePersonalBest();
		LoadingOverlay.Instance.OnFadeInComplete -= OnRestartFadeInComplete;
		var gameUIController = FindObjectOfType(typeof(GameUIController)) as GameUIController;
		gameUIController.RestartLevel();
	}
	
	private void OnLevelBuilt()
	{
	    // Each handler unsubscribes itself, so it fires once per restart.
	    ClusterController.StartingSequencesBuilt -= OnLevelBuilt;
		LoadingOverlay.Instance.FadeOut();
		LoadingOverlay.Instance.OnFadeOutComplete += OnRestartFadeOutComplete;
	}
	
	private void OnRestartFadeOutComplete()
	{
		LoadingOverlay.Instance.OnFadeOutComplete -= OnRestartFadeOutComplete;
		LoadingOverlay.Instance.logo.enabled = true;
		LoadingOverlay.Instance.loadingBarGroup.SetActive(true);
	}

	
    private void DisableButtons()
    {
        Debug.Log("DISABLE BUTTONS");
    	for(int i = 0; i < buttons.Length; i++)
    	{
    		buttons[i].isEnabled = false;
    	}
    }
    private void EnableButtons()
    {
        Debug.Log("ENABLE BUTTONS");
        for (int i = 0; i < buttons.Length; i++)
    	{
    		buttons[i].isEnabled = true;
    	}
    }
    public void ReturnFromStore()
    {
        gameObject.SetActive(true);
		
    }
	private void PopLevel()
	{
		TweenScale.Begin(labelPlayerLevel.gameObject, 0.3f, startingDisplayScale * 1.5f);
		StartCoroutine("ScaleDown");
	}
	
	private IEnumerator ScaleDown()
	{
		yield return new WaitForSeconds(0.5f);
		TweenScale.Begin(labelPlayerLevel.gameObject, 0.3f, startingDisplayScale);
        GetUnlocks();
        ProcessUnlocks();
	}

    void adFailedToLoad(string location)
    {
        Debug.Log("[SCC] AD FAILED TO LOAD " + location);
        DEBUG_DISPLAY.text += "\n AD FAILED TO LOAD!!";
        continueFromAd(location);
    }

    void continueFromAd(string location)
    {
        DEBUG_DISPLAY.text += "\n continueFromAd";
        Debug.Log("[SCC] continueFromAd "+ location);
        ChartboostAndroidManager.didFailToLoadUrlEvent -= adFailedToLoad;
        CBUIManagerMartians.didFailToLoadInterstitialEvent -= adFailedToLoad;
        ChartboostAndroidManager.didFinishInterstitialEvent -= continueFromAd;
        // These strings must match the locations passed to ShowInterstitial.
        if(location == "GameEndRetry")
        {
            ContinueTryAgain();
        }
        else if(location == "GameEnd")
        {
            EnableButtons();
        }
        else
        {
            EnableButtons();
        }
    }

    /// <summary>
    /// The reward is paid once per profile and saved at once. socialShareRewardReceived makes the
    /// following ContinueFromUnlock skip the unlock queue.
    /// </summary>
    public void socialShareComplete()
    {
        if(!pVars.hasSharedToSocialMedia)
        {
            pVars.LivingMetal += ResourceLoader.Instance.CachedSocialText.LivingMetalRewardQuantity;
            pVars.hasSharedToSocialMedia = true;
            ResourceLoader.Instance.SavePersistentGameVars();
            UpdateLMEarnt(ResourceLoader.Instance.CachedSocialText.LivingMetalRewardQuantity);
            socialShareRewardReceived = true;
            showSocialShareReward();
            OnLMCurrencyAwardedEvent(ResourceLoader.Instance.CachedSocialText.LivingMetalRewardQuantity, CurrencySourceEnum.LMSocialShare);
        }
    }
    void showSocialShareReward()
    {
        currencyDisplay.addLM(ResourceLoader.Instance.CachedSocialText.LivingMetalRewardQuantity);
        unlockScreen.GetComponent<ItemUnlock>().SetLM(ResourceLoader.Instance.CachedSocialText.LivingMetalRewardQuantity);
        unlockScreen.SetActive(true);
    }

    /// <summary>
    /// Shows one to three rank icons. MAJOR and above use the crown sprite on the first icon.
    /// </summary>
    void configureRankIcons(int level)
    {
        Rank rank = ResourceLoader.Instance.CachedRanks.GetRank(level);
       
        rankLabel.text = rank.rankName;

        switch (rank.rankType)
        {
            case RankType.PRIVATE:
                Config0();
                break;
            case RankType.LIEUTENANT2:
                Config1();
                break;
            case RankType.LIEUTENANT:
                Config2();
                break;
            case RankType.CAPTAIN:
                Config3();
                break;
            case RankType.MAJOR:
                icon1.spriteName = "rankCrown";
                Config1();
                break;
            case RankType.LTCOLONEL:
                icon1.spriteName = "rankCrown";
                Config2();
                break;
            case RankType.COLONEL:
                icon1.spriteName = "rankCrown";
                Config3();
                break;                
            default:
                Config0();
                break;
        }

    }

    /// <summary>
    /// The icons sit 50 units apart and centred on x 395: three at 345/395/445, two at 370/420, one
    /// at 395.
    /// </summary>
    void Config3()
    {
        Vector3 pos = icon1.gameObject.transform.localPosition;
        pos.x = 345;
        icon1.gameObject.transform.localPosition = pos;

        pos = icon2.gameObject.transform.localPosition;
        pos.x = 395;
        icon2.gameObject.transform.localPosition = pos;

        pos = icon3.gameObject.transform.localPosition;
        pos.x = 445;
        icon3.gameObject.transform.localPosition = pos;

        icon1.gameObject.SetActive(true);
        icon2.gameObject.SetActive(true);
        icon3.gameObject.SetActive(true);
    }

    void Config2()
    {
        Vector3 pos = icon1.gameObject.transform.localPosition;
        pos.x = 370;
        icon1.gameObject.transform.localPosition = pos;

        pos = icon2.gameObject.transform.localPosition;
        pos.x = 420;
        icon2.gameObject.transform.localPosition = pos;

        icon1.gameObject.SetActive(true);
        icon2.gameObject.SetActive(true);
        icon3.gameObject.SetActive(false);
    }
    void Config1()
    {
        Vector3 pos = icon1.gameObject.transform.localPosition;
        pos.x = 395;
        icon1.gameObject.transform.localPosition = pos;

        icon1.gameObject.SetActive(true);
        icon2.gameObject.SetActive(false);
        icon3.gameObject.SetActive(false);
    }

    void Config0()
    {
        icon1.gameObject.SetActive(false);
        icon2.gameObject.SetActive(false);
        icon3.gameObject.SetActive(false);
    }

}
