/*
 * Collects player statistics for analytics and turns game events into named analytics events. Init
 * subscribes handlers to static events from the store, game state, UI, pickup, level-up and social
 * code. Each handler updates counters on this object, and most also send events through
 * AnalyticsManager.Instance. Some counters are reset when a new analytics session starts and
 * others when a run starts. GetDictionaryForSwrve flattens the totals and current values from
 * ResourceLoader into string pairs. Nothing is counted until Init has run, and the time totals
 * grow only when UpdateTimers is called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marked serializable so that Unity can serialize the private [SerializeField] fields below along
/// with the two public distance fields.
/// </summary>
[Serializable]
public class UserPropertiesTracker
{
    // Properties (saved between sessions)
    [SerializeField] private bool hasFirstBuyInOccured;
    [SerializeField] private bool hasFirstPurchaseOccured;
    [SerializeField] private bool hasFirstItemUpgradeOccured;

    // Event subscriptions
    public static event Action OnDeathScreenCountUpdatedEvent = delegate {};

    /// <summary>
    /// Goes up by one for each analytics session start. It is pushed into sessionsInLevel and set
    /// back to zero on each level-up.
    /// </summary>
    [SerializeField] private int sessionsSinceLastLevelUp;
    [SerializeField] private int totalSessions;
    /// <summary>
    /// Adds up Time.deltaTime through UpdateTimers. It is reported in whole minutes through
    /// TotalMinutesSpentInGame.
    /// </summary>
    [SerializeField] private double totalsecondsSpentInGame;
    /// <summary>
    /// Gets one entry per level-up: the number of sessions spent at the level that was just left.
    /// </summary>
    [SerializeField] private List<int> sessionsInLevel = new List<int>();
    [SerializeField] private int rankOnFirstBuyIn;
    
    [SerializeField] private int rankOnFirstItemPurchase;
    [SerializeField] private int rankOnFirstItemUpgrade;

    [SerializeField] private string firstItemPurchaseName;
    [SerializeField] private string firsItemtUpgradePurchaseName;

    /// <summary>
    /// Counts how many times the stage-complete screen was shown. Each increment also raises
    /// OnDeathScreenCountUpdatedEvent.
    /// </summary>
    [SerializeField] private int deathScreenShownCount;
    [SerializeField] private ItemIdItemCountKVPDict itemConsumedBeforeFirstBuyIn = new ItemIdItemCountKVPDict();
    [SerializeField] private ItemIdItemCountKVPDict itemConsumed = new ItemIdItemCountKVPDict();

    [SerializeField] private int daysPlayedBeforeFirstBuyIn;
    [SerializeField] private int daysPlayedBeforeFirstItemPurchase;
    
    [SerializeField] private int storeOpenedCount;
    /// <summary>
    /// Deaths since the last session-stats report. It is reset only after the stats are logged, at
    /// the start of a session.
    /// </summary>
    [SerializeField] private int sessionDeathCount;
    [SerializeField] private int deathCount;
    [SerializeField] private int reviveCount;
    /// <summary>
    /// Runs started since the last session-stats report. A value above zero is what lets the next
    /// session start log stats at all.
    /// </summary>
    [SerializeField] private int sessionStartGameCount;
    [SerializeField] private int startGameCount;
    /// <summary>
    /// The Time.time value when the current life began, set at run start and again on revive. It is
    /// set to zero when the player dies, so each life's duration is measured separately.
    /// </summary>
    [SerializeField] private float startGameTimestamp;
    /// <summary>
    /// Seconds counted through UpdateTimers since the last analytics session start. It is set to
    /// zero at every session start, whether or not stats were logged.
    /// </summary>
    [SerializeField] private float secondsInSession;
    [SerializeField] private ItemIdItemCountKVPDict cratesPickedUp = new ItemIdItemCountKVPDict();
    /// <summary>
    /// Crate counts for the current run. They are cleared only in HandleDoStartGame, so they also
    /// include crates from before any revive in that run.
    /// </summary>
    [SerializeField] private ItemIdItemCountKVPDict cratesPickedUpInRun = new ItemIdItemCountKVPDict();
    [SerializeField] private List<int> onboardingEvents = new List<int>();
    /// <summary>
    /// Revives since the last run start. It is reported as continuesCount when the player quits or
    /// declines to revive.
    /// </summary>
    [SerializeField] private int revivesInRun;
    /// <summary>
    /// These two fields are public, so other code can change them without going through the
    /// properties or SetDistanceTravelled.
    /// </summary>
    [SerializeField] public double totalDistanceTravelled;
    [SerializeField] public int maxDistanceTravelledInASingleRun;
    [SerializeField] private int twitterShareCounter;
    [SerializeField] private int facebookShareCounter;

    // Initializes dictionary for Swrve
    public Dictionary<string, string> GetDictionaryForSwrve()
    {
        // Add base non-IAP related fields
        var amplifyUserGroupsDictionary = new Dictionary<string, string>();

        // Each key is added with Dictionary.Add, which throws on a repeated key. All fixed keys
        // therefore have to stay distinct from each other and from the prefixed item keys added
        // below.
        amplifyUserGroupsDictionary.Add("SwrveId", AnalyticsManager.Instance.UserSwrveId);
        amplifyUserGroupsDictionary.Add("level", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString());
        amplifyUserGroupsDictionary.Add("Currency.Soft", ResourceLoader.Instance.CachedGameplayVars.RationCards.ToString());
        amplifyUserGroupsDictionary.Add("Currency.Hard", ResourceLoader.Instance.CachedGameplayVars.LivingMetal.ToString());
        amplifyUserGroupsDictionary.Add("Progress.TotalSessions", TotalSessions.ToString());
        amplifyUserGroupsDictionary.Add("Progress.TotalMinutesInGame", TotalMinutesSpentInGame.ToString());
        amplifyUserGroupsDictionary.Add("Progress.TotalDistance", TotalDistanceTravelled.ToString());
        amplifyUserGroupsDictionary.Add("Progress.MaxDistanceInSingleRun", MaxDistanceTravelledInSingleRun.ToString());
        amplifyUserGroupsDictionary.Add("IAP.RankOnFirstBuyIn", RankOnFirstBuyIn.ToString());
        amplifyUserGroupsDictionary.Add("Items.RankOnFirstItemPurchase", RankOnFirstItemPurchase.ToString());
        amplifyUserGroupsDictionary.Add("Items.RankOnFirstItemUpgrade", RankOnFirstItemUpgrade.ToString());
        amplifyUserGroupsDictionary.Add("Items.FirstItemPurchaseName", FirstItemPurchaseName);
        amplifyUserGroupsDictionary.Add("Items.FirstUpgradePurchaseName", FirstItemUpgradePurchaseName);
        amplifyUserGroupsDictionary.Add("IAP.StoreOpenedCount", StoreOpenedCount.ToString());
        amplifyUserGroupsDictionary.Add("Run.StartRunCount", StartRunCount.ToString());
        amplifyUserGroupsDictionary.Add("Run.DeathCount", DeathCount.ToString());
        amplifyUserGroupsDictionary.Add("Run.ReviveCount", ReviveCount.ToString());
        amplifyUserGroupsDictionary.Add("Social.FacebookShareCount", FacebookShareCounter.ToString());
        amplifyUserGroupsDictionary.Add("Social.TwitterShareCount", TwitterShareCounter.ToString());
        amplifyUserGroupsDictionary.Add("PlayerPreferences.Sound", ResourceLoader.Instance.CachedGameplayVars.sound.ToString());
        amplifyUserGroupsDictionary.Add("PlayerPreferences.InputConfig", ResourceLoader.Instance.CachedGameplayVars.inputConfig.ToString());

        // Append items consumed before first buy in
        foreach (var itemCount in ItemConsumedBeforeFirstBuyIn.ItemList)
        {
            // Keys are the prefix plus ItemName. For example, an item named Medkit with count 3
            // gives "Items.ItemConsumedBeforeFirstBuyIn.Medkit" → "3". Two entries with the same
            // ItemName in one list would make Add throw.
            amplifyUserGroupsDictionary.Add("Items.ItemConsumedBeforeFirstBuyIn." + itemCount.ItemName, itemCount.ItemCount.ToString());
        }

        // Append items consumed
        foreach (var itemCount in ItemConsumed.ItemList)
        {
            amplifyUserGroupsDictionary.Add("Items.ItemConsumed." + itemCount.ItemName, itemCount.ItemCount.ToString());
        }

        // Append crates picked up
        foreach (var itemCount in CratesPickedUp.ItemList)
        {
            amplifyUserGroupsDictionary.Add("Items.CratesPickedUp." + itemCount.ItemName, itemCount.ItemCount.ToString());
        }

        // Adds one key per upgrade entry, named from itemType.ToString(). The upgrade levels come
        // from ResourceLoader's cached gameplay vars, not from this tracker.
        foreach (var upgradeLevel in ResourceLoader.Instance.CachedGameplayVars.upgradeLevels.upgradeLevels)
        {
            amplifyUserGroupsDictionary.Add("Items.UpgradeLevel." + upgradeLevel.itemType.ToString(), upgradeLevel.upgradeLevel.ToString());
        }

        // The caller gets a new dictionary on each call. Every value is a string form taken at the
        // moment of the call.
        return amplifyUserGroupsDictionary;
    }

	/// <summary>
	/// Subscribes handlers to static events. Each call adds another full set of handlers, so
	/// calling it twice would count every event twice. The lambdas cannot be unsubscribed later,
	/// because no reference to them is kept.
	/// </summary>
	public void Init()
	{
        // Listen for first item upgrade
		if (!HasFirstItemUpgradeOccured)
        {
		    // The upgrade handler is attached only while no first upgrade has been recorded. Once
		    // the flag is true, including when it comes back from saved data, the rank and name
		    // are not overwritten.
		    StoreViewUpgrade.OnItemUpgradedEvent += HandleFirstItemUpgradeEvent;
        }

        // Listen for store open and close events
        StoreController.OnStoreOpenedEvent += () =>
        {
            // The store opening is only counted here. It is reported later as IAP.StoreOpenedCount
            // in GetDictionaryForSwrve.
            StoreOpenedCount++;
        };
        StoreController.OnStoreClosedEvent += () =>
        {
            AnalyticsManager.Instance.LogEvent("IAP.StoreClosed");
        };

        // Listen for different player events like death, revive and not revive
        GameState.OnPlayerDeath += this.HandleOnPlayerDeath;
        // Revive and decline-revive are two separate handlers. Only the decline path adds the
        // run's distance to the totals.
        GameState.DoPlayerRevive += this.HandleDoPlayerRevive;
        GameUIController.OnDeathFlowContinueQuit += this.HandleDoPlayerNotRevive;

        // Listen for start game
        GameState.DoStartGame += this.HandleDoStartGame;

        // Listen for the analytics session start
        AnalyticsManager.OnSessionStartedEvent += this.HandleOnSwrveSessionStartedEvent;

        // Listen for level up event
        StageCompleteController.OnLevelUpEvent += this.HandleLevelUpEvent;

        // Listen for death screen events
        StageCompleteController.OnStageCompleteShownEvent += this.HandleOnStageCompleteShownEvent;

        // Listen for item pickup events
        MutatorPowerupSpawner.OnGameItemPickedUp += this.HandleOnGameItemPickedUp;

        // Listen for start pause and quit game events
        InGameUI.OnGamePausedEvent += this.HandleGamePausedEvent;
        InGameUI.OnGameResumedEvent += this.HandleGameResumedEvent;
        InGameUI.OnGameQuitEvent += this.HandleGameQuitEvent;

        // Social Events
        TwitterButton.OnTwitterShareEvent += () =>
        {
            // Each share raises the counter and logs one event whose shareType parameter names the
            // network.
            TwitterShareCounter++;
            AnalyticsManager.Instance.LogNamedEvent("Social.TwitterShare", "shareType", "twitter");
        };

        MartiansFacebookShare.OnFacebookShareEvent += () =>
        {
            FacebookShareCounter++;
            AnalyticsManager.Instance.LogNamedEvent("Social.FacebookShare", "shareType", "facebook");
        };
	}

	/// <summary>
	/// Records the player's level at the moment of the first buy-in, read from ResourceLoader,
	/// together with the flag.
	/// </summary>
	private void HandleFirstBuyInEvent(StorePurchase storePurchase)
	{
        HasFirstBuyInOccured = true;
        RankOnFirstBuyIn = ResourceLoader.Instance.CachedGameplayVars.playerLevel;
    }


    /// <summary>
    /// Hands the item to the counter dictionary's Add, which keeps per-item counts used later for
    /// the ItemConsumedBeforeFirstBuyIn keys.
    /// </summary>
    private void HandleItemPurchaseBeforeBuyInEvent(GameItem gameItem, string itemName)
    {
        // Log event for item consumed
        ItemConsumedBeforeFirstBuyIn.Add(gameItem);
    }


	/// <summary>
	/// Counts the item in ItemConsumed. These counts appear under the Items.ItemConsumed prefix in
	/// GetDictionaryForSwrve.
	/// </summary>
	private void HandleItemPurchaseEvent(GameItem gameItem, string itemName)
	{
        // Log event for item consumed
        ItemConsumed.Add(gameItem);
    }


	/// <summary>
	/// Stores the flag, the current player level and the item's itemName field. The itemName
	/// parameter is not the value that gets stored.
	/// </summary>
	private void HandleFirstItemPurchaseEvent(GameItem gameItem, string itemName)
	{
        HasFirstPurchaseOccured = true;
        RankOnFirstItemPurchase = ResourceLoader.Instance.CachedGameplayVars.playerLevel;
        FirstItemPurchaseName = gameItem.itemName;
    }

	/// <summary>
	/// Runs at most once per subscription because it removes itself from the event. Together with
	/// the check in Init, this keeps the first upgrade's rank and name from being replaced.
	/// </summary>
	private void HandleFirstItemUpgradeEvent(GameItem gameItem)
	{
		// Writes the backing field directly. This has the same effect as setting
		// HasFirstItemUpgradeOccured.
		hasFirstItemUpgradeOccured = true;
        StoreViewUpgrade.OnItemUpgradedEvent -= HandleFirstItemUpgradeEvent;

        RankOnFirstItemUpgrade = ResourceLoader.Instance.CachedGameplayVars.playerLevel;
		FirstItemUpgradePurchaseName = gameItem.itemName;
    }


    /// <summary>
    /// oldLevel is the level being left. For example, going from 4 to 5 logs "PlayerLevelUp.4",
    /// records the session count for level 4 and asks the app rater about level 5.
    /// </summary>
    private void HandleLevelUpEvent(int oldLevel)
    {
        // Log level up event after completing this level
        Dictionary<string, string> levelUpParams = new Dictionary<string, string>
        {
            { "hardCurrency", ResourceLoader.Instance.CachedGameplayVars.LivingMetal.ToString() },
            { "softCurrency", ResourceLoader.Instance.CachedGameplayVars.RationCards.ToString() },
            { "sessions", SessionsSinceLastLevelUp.ToString() }
        };
        
        // Whether the event also goes to the secondary analytics channel is decided by
        // AnalyticsManager from the old level.
        bool shouldLogToFlurry = AnalyticsManager.Instance.ShouldLogFlurryEventWithLevel(oldLevel);
        AnalyticsManager.Instance.LogNamedEvent("PlayerLevelUp." + oldLevel, levelUpParams, shouldLogToFlurry);

        // Track and reset number of sessions spent at that level
        SessionsInLevel.Add(SessionsSinceLastLevelUp);
        // The session count is logged and stored in SessionsInLevel before this reset. Moving the
        // reset earlier would report zero.
        SessionsSinceLastLevelUp = 0;

        // Show rating panel the first time playing a level
        var resourceLoader = ResourceLoader.Instance;
        // oldLevel + 1 is the level just reached.
        resourceLoader.CachedAppRater.ShowForLevel(oldLevel + 1);
    }

    /// <summary>
    /// Raised when the stage-complete screen is shown. The static event is built from an empty
    /// delegate, so invoking it needs no null check.
    /// </summary>
    private void HandleOnStageCompleteShownEvent()
    {
        DeathScreenShownCount++;
        // Listeners get the event after the count has already been raised.
        OnDeathScreenCountUpdatedEvent();
    }

    /// <summary>
    /// Each pickup is counted twice, once in the lifetime totals and once in the per-run counts,
    /// and is then logged with the current player level.
    /// </summary>
    private void HandleOnGameItemPickedUp(GameItemType gameItem)
    {
        // Track new container
        CratesPickedUp.Add(gameItem);

        // Track new container since last revive
        CratesPickedUpInRun.Add(gameItem);
        
        // Log new container
        Dictionary<string, string> itemParams = new Dictionary<string, string>
        {
            { "PlayerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString() }
        };
        // The event name carries the item type. The final false argument is passed to
        // LogNamedEvent as its flag for the secondary channel.
        AnalyticsManager.Instance.LogNamedEvent("Items.ItemPickup." + gameItem.ToString(), itemParams, false);
    }


    /// <summary>
    /// Runs at each analytics session start. It first reports the previous session if any runs were
    /// started in it, then begins counting the new session.
    /// </summary>
    private void HandleOnSwrveSessionStartedEvent()
    {
        // Gets the current playerlevel
        int playerLevel = ResourceLoader.Instance.CachedGameplayVars.playerLevel;

        // Log previous session stats. We check for game starts greater than 0 because somtimes multiple Session Start Events could be recived
        // This check prevents this from happening
        if (SessionStartGameCount > 0)
        {
            // Sends swrve event for kill types
            Dictionary<string, string> sessionRunParams = new Dictionary<string, string>
            {
                { "RunsStartCount", SessionStartGameCount.ToString() },
                { "DeathCount", SessionDeathCount.ToString() },
                { "SecondsInSession", ((int)SecondsInSession).ToString() }
            };
            // The name is "…SessionStatsInLevel.0" followed by the level. For example, level 3
            // gives "Sessions.SessionStatsInLevel.03". A session with 3 runs, 2 deaths and 412.7
            // seconds sends RunsStartCount 3, DeathCount 2 and SecondsInSession 412; the cast to
            // int drops the fraction.
            AnalyticsManager.Instance.LogNamedEvent("Sessions.SessionStatsInLevel.0" + playerLevel, sessionRunParams, AnalyticsManager.Instance.ShouldLogFlurryEventWithLevel(playerLevel));
            AnalyticsManager.Instance.LogNamedEvent("Sessions.SessionStatsInLevel.Global", sessionRunParams, true);

            // Reset counters after logging prev session stats
            SessionStartGameCount = 0;
            // Both counters are cleared together, so the next report covers only the new session.
            SessionDeathCount = 0;
        }
        
        // Track sessions
        TotalSessions++;
        // A session start is counted toward the level-up total even when no stats were logged.
        SessionsSinceLastLevelUp++;
        // Cleared on every session start, so SecondsInSession only measures time since the latest
        // one.
        SecondsInSession = 0;
    }

    private void HandleOnSwrveSessionEndedEvent()
    {
    }


    /// <summary>
    /// Starts a run. The run counters and per-run crate counts are reset here, and nowhere else in
    /// this class.
    /// </summary>
    private void HandleDoStartGame()
    {
        // Track game start
        StartRunCount++;
        // This increment is what later lets HandleOnSwrveSessionStartedEvent send its session
        // report.
        SessionStartGameCount++;

        // Track any revives since last game start
        RevivesInRun = 0;

        // Track crates picked up since last game start
        CratesPickedUpInRun.Clear();

        // Log event for game start
        ResourceLoader.Instance.TransientData.isRunning = true;
        // Marks the start of the first life. HandleOnPlayerDeath subtracts this from Time.time.
        StartGameTimestamp = Time.time;
        AnalyticsManager.Instance.LogNamedEvent("Run.RunEvent", "runState", "startRun");
    }

    /// <summary>
    /// Pause and resume share the event name Run.GamePaused and differ only in the state value.
    /// </summary>
    private void HandleGamePausedEvent()
    {
        AnalyticsManager.Instance.LogNamedEvent("Run.GamePaused", "state", "paused");
    }

    private void HandleGameResumedEvent()
    {
        AnalyticsManager.Instance.LogNamedEvent("Run.GamePaused", "state", "resumed");
    }

    /// <summary>
    /// Logs the revive count, the quit run state and the player level. It does not add the run's
    /// distance to the distance totals.
    /// </summary>
    private void HandleGameQuitEvent()
    {
        AnalyticsManager.Instance.LogNamedEvent("Run.ContinuesInRun", "continuesCount", RevivesInRun.ToString());

        // GameEnd Swrve event
        AnalyticsManager.Instance.LogNamedEvent("Run.RunEvent", "runState", "quit");

        // Log events
        AnalyticsManager.Instance.LogNamedEvent("Run.RunQuit", "playerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString());
    }

    /// <summary>
    /// Counts the death, then logs the life's duration, death type, distance and stage under a
    /// global name and a per-level name. After that it logs the run state, an onboarding step, a
    /// per-cause event and the per-run crate counts.
    /// </summary>
    private void HandleOnPlayerDeath(DamageTypes killType)
    {
        DeathCount++;
        SessionDeathCount++;

        // For example, a life started at Time.time 100.0 and ending at 163.4 gives 63.4 seconds,
        // which is sent as "63".
        float secondsRunning = Time.time - StartGameTimestamp;
        int distanceTravelled = ResourceLoader.Instance.TransientData.DistanceTraveled;
        // Zeroing the timestamp leaves the next life to set its own start, either through a revive
        // or a new run.
        StartGameTimestamp = 0.0f;

        // Send flurry event for time spent on run
        Dictionary<string, string> deathGlobalParams = new Dictionary<string, string>
        {
            { "secondsRunning", ((int)secondsRunning).ToString() },
            { "deathType", killType.ToString() },
            { "distanceTravelled", distanceTravelled.ToString() },
            { "stage", ResourceLoader.Instance.TransientData.GameLevel }
        };
        // The same parameter dictionary is sent to both death events, so both carry the same
        // values.
        AnalyticsManager.Instance.LogNamedEvent("Run.PlayerDeathEvent.Global", deathGlobalParams);

        // Send event to flurry too if it conforms to our levelling logic
        bool shouldLogToFlurry = AnalyticsManager.Instance.ShouldLogFlurryEventWithLevel(ResourceLoader.Instance.CachedGameplayVars.playerLevel);
        // The per-level name works like the session stats name: level 7 gives
        // "Run.PlayerDeathEvent.07".
        AnalyticsManager.Instance.LogNamedEvent("Run.PlayerDeathEvent.0" + ResourceLoader.Instance.CachedGameplayVars.playerLevel, deathGlobalParams, shouldLogToFlurry);

        // Swrve event for deaths
        AnalyticsManager.Instance.LogNamedEvent("Run.RunEvent", "runState", "death");

        // Log onboarding event for player death
        AnalyticsManager.Instance.LogOnboardingEvent("PlayerDeath");

        // Log event for death cause
        AnalyticsManager.Instance.LogNamedEvent("Run.PlayerDeathTypeEvent." + killType.ToString(), "distanceTravelled", distanceTravelled.ToString());

        // Log event for number of containers collected in run, reset after revive
        Dictionary<string, string> itemCountParams = new Dictionary<string, string>
        {
            { "PlayerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString() }
        };

        // itemCountParams already holds a PlayerLevel key. A crate name equal to it, or repeated
        // in the list, would make Add throw.
        foreach (var itemCount in CratesPickedUpInRun.ItemList)
        {
            itemCountParams.Add(itemCount.ItemName, itemCount.ItemCount.ToString());
        }

        AnalyticsManager.Instance.LogNamedEvent("Items.ItemPickupOnPlayerDeath", itemCountParams);
    }

    /// <summary>
    /// A revive restarts the life timer and raises both the lifetime and per-run revive counts.
    /// </summary>
    void HandleDoPlayerRevive(object obj)
    {
        // RevivesInRun is reset only at the next run start, so it counts every revive in the
        // current run.
        ReviveCount++;
        RevivesInRun++;

        // Without this, the next death would measure from zero instead of from the revive.
        StartGameTimestamp = Time.time;

        // Log revive Event
        Dictionary<string, string> reviveParams = new Dictionary<string, string>
        {
            { "PlayerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString() }
        };
        AnalyticsManager.Instance.LogNamedEvent("Run.RunContinues", reviveParams, true);

        // Swrve event for continue
        AnalyticsManager.Instance.LogNamedEvent("Run.DeathFlow", "state", "revived");

        // Log event for Death Screen
        AnalyticsManager.Instance.LogOnboardingEvent("DeathScreen", "step", "PurchaseMedkitPressed");
    }

    /// <summary>
    /// Runs when the player declines to continue after dying. It is the only place that adds a
    /// run's distance to the totals.
    /// </summary>
    private void HandleDoPlayerNotRevive()
    {
        // Log distance traveled
        int distanceTravelled = ResourceLoader.Instance.TransientData.DistanceTraveled;
        // Adds the distance to the total and raises the single-run maximum if needed, before
        // anything is logged.
        SetDistanceTravelled(distanceTravelled);
        AnalyticsManager.Instance.LogNamedEvent("Progress.DistanceRun.0" + ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString(), "distance", distanceTravelled.ToString(), false);

        // Log continues in run
        AnalyticsManager.Instance.LogNamedEvent("Run.ContinuesInRun", "continuesCount", RevivesInRun.ToString());

        // Swrve event for continue
        AnalyticsManager.Instance.LogNamedEvent("Run.DeathFlow", "state", "notRevived");

        // Log event for Death Screen
        AnalyticsManager.Instance.LogOnboardingEvent("DeathScreen", "step", "CloseButtonPressed");

        // Log event for number of containers collected in run, reset after revive
        Dictionary<string, string> itemCountParams = new Dictionary<string, string>
        {
            { "PlayerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString() }
        };

        // The same key rules apply as in HandleOnPlayerDeath: item names must be distinct and must
        // not be PlayerLevel.
        foreach (var itemCount in CratesPickedUpInRun.ItemList)
        {
            itemCountParams.Add(itemCount.ItemName, itemCount.ItemCount.ToString());
        }

        AnalyticsManager.Instance.LogNamedEvent("Items.ItemPickupOnPlayerDoNotRevive", itemCountParams);
    }

    /// <summary>
    /// Adds the length of the last frame to both the lifetime and the session time. These totals
    /// grow only when this is called.
    /// </summary>
    public void UpdateTimers()
    {
        TotalSecondsSpentInGame += Time.deltaTime;
        SecondsInSession += Time.deltaTime;
    }

    /// <summary>
    /// Returns the list itself, not a copy, so callers can change the stored events.
    /// </summary>
    public List<int> OnboardingEvents
    {
		get { return onboardingEvents; }
    }

    /// <summary>
    /// Maps a fixed onboarding step name to a code from 0 to 13 using exact, case-sensitive
    /// comparison. For example, "TutorialEnd" gives 9. The parameter hides the field of the same
    /// name, so only the string is compared.
    /// </summary>
    public int OnboardEventIdForName(string onboardingEvents)
    {
        // Any name not matched below, including null, is returned as -1.
        int eventCode = -1;

        if (onboardingEvents == "AppLaunch")
        {
            eventCode = 0;
        }
        else if (onboardingEvents == "SelectControlScreen")
        {
            eventCode = 1; 
        }
        else if (onboardingEvents == "StartButtonPressed")
        {
            eventCode = 2; 
        }
        else if (onboardingEvents == "IntroVideoScreen")
        {
            eventCode = 3;
        }
        else if (onboardingEvents == "TutorialHighFence")
        {
            eventCode = 4;
        }
        else if (onboardingEvents == "TutorialLowFence")
        {
            eventCode = 5;
        }
        else if (onboardingEvents == "TutorialRationCrate")
        {
            eventCode = 6;
        }
        else if (onboardingEvents == "TutorialLMCrate")
        {
            eventCode = 7;
        }
        else if (onboardingEvents == "TutorialStart")
        {
            eventCode = 8;
        }
        else if (onboardingEvents == "TutorialEnd")
        {
            eventCode = 9;
        }
        else if (onboardingEvents == "IntroVideo")
        {
            eventCode = 10;
        }
        else if (onboardingEvents == "PlayerDeath")
        {
            eventCode = 11;
        }
        else if (onboardingEvents == "DeathScreen")
        {
            eventCode = 12;
        }
        else if (onboardingEvents == "EndScreen")
        {
            eventCode = 13;
        }

        return eventCode;
	}

    public bool HasFirstBuyInOccured
    {
        get
        {
            return hasFirstBuyInOccured;
        }

        set
        {
            hasFirstBuyInOccured = value;
        }
    }

    public bool HasFirstPurchaseOccured
    {
        get
        {
            return hasFirstPurchaseOccured;
        }

        set
        {
            hasFirstPurchaseOccured = value;
        }
    }

    public bool HasFirstItemUpgradeOccured
    {
        get
        {
            return hasFirstItemUpgradeOccured;
        }

        set
        {
            hasFirstItemUpgradeOccured = value;
        }
    }

    public int SessionsSinceLastLevelUp
    {
        get
        {
            return sessionsSinceLastLevelUp;
        }

        set
        {
            sessionsSinceLastLevelUp = value;
        }
    }

    public int TotalSessions
    {
        get
        {
            return totalSessions;
        }

        set
        {
            totalSessions = value;
        }
    }

    public double TotalSecondsSpentInGame
    {
        get
        {
            return totalsecondsSpentInGame;
        }

        set
        {
            totalsecondsSpentInGame = value;
        }
    }

    /// <summary>
    /// Whole minutes, rounded down by the int cast. For example, 150.9 seconds gives 2.
    /// </summary>
    public int TotalMinutesSpentInGame
    {
        get
        {
            return (int)(TotalSecondsSpentInGame / 60.0);
        }
    }

    public int RankOnFirstBuyIn
    {
        get
        {
            return rankOnFirstBuyIn;
        }

        set
        {
            rankOnFirstBuyIn = value;
        }
    }

    // Note: Assumes that the level-dependent items catalog does not change from session to session without updating the app
    public int RankOnFirstItemPurchase
    {
        get
        {
            return rankOnFirstItemPurchase;
        }

        set
        {
            rankOnFirstItemPurchase = value;
        }
    }

    // Note: Assumes that the level-dependent items catalog does not change from session to session without updating the app
    public int RankOnFirstItemUpgrade
    {
        get
        {
            return rankOnFirstItemUpgrade;
        }

        set
        {
            rankOnFirstItemUpgrade = value;
        }
    }

    public string FirstItemPurchaseName
    {
        get
        {
            return firstItemPurchaseName;
        }

        set
        {
            firstItemPurchaseName = value;
        }
    }

    /// <summary>
    /// Backed by the serialized field firsItemtUpgradePurchaseName.
    /// </summary>
    public string FirstItemUpgradePurchaseName
    {
        get
        {
            return firsItemtUpgradePurchaseName;
        }

        set
        {
            firsItemtUpgradePurchaseName = value;
        }
    }

    public List<int> SessionsInLevel
    {
        get
        {
            return sessionsInLevel;
        }

        set
        {
            sessionsInLevel = value;
        }
    }

    public int DeathScreenShownCount
    {
        get
        {
            return deathScreenShownCount;
        }

        set
        {
            deathScreenShownCount = value;
        }
    }

    public ItemIdItemCountKVPDict ItemConsumedBeforeFirstBuyIn
    {
        get
        {
            return itemConsumedBeforeFirstBuyIn;
        }

        set
        {
            itemConsumedBeforeFirstBuyIn = value;
        }
    }

    public ItemIdItemCountKVPDict ItemConsumed
    {
        get
        {
            return itemConsumed;
        }

        set
        {
            itemConsumed = value;
        }
    }

    public int DaysPlayedBeforeFirstBuyIn
    {
        get
        {
            return daysPlayedBeforeFirstBuyIn;
        }

        set
        {
            daysPlayedBeforeFirstBuyIn = value;
        }
    }

    public int DaysPlayedBeforeFirstItemPurchase
    {
        get
        {
            return daysPlayedBeforeFirstItemPurchase;
        }

        set
        {
            daysPlayedBeforeFirstItemPurchase = value;
        }
    }

    public int StoreOpenedCount
    {
        get
        {
            return storeOpenedCount;
        }

        set
        {
            storeOpenedCount = value;
        }
    }

    public int SessionDeathCount
    {
        get
        {
            return sessionDeathCount;
        }

        set
        {
            sessionDeathCount = value;
        }
    }

    public int DeathCount
    {
        get
        {
            return deathCount;
        }

        set
        {
            deathCount = value;
        }
    }

    public int ReviveCount
    {
        get
        {
            return reviveCount;
        }

        set
        {
            reviveCount = value;
        }
    }

    public int SessionStartGameCount
    {
        get
        {
            return sessionStartGameCount;
        }

        set
        {
            sessionStartGameCount = value;
        }
    }

    /// <summary>
    /// Backed by the startGameCount field. It is raised once for each run start.
    /// </summary>
    public int StartRunCount
    {
        get
        {
            return startGameCount;
        }

        set
        {
            startGameCount = value;
        }
    }

    public float StartGameTimestamp
    {
        get
        {
            return startGameTimestamp;
        }

        set
        {
            startGameTimestamp = value;
        }
    }
        
    public float SecondsInSession
    {
        get
        {
            return secondsInSession;
        }

        set
        {
            secondsInSession = value;
        }
    }

    public ItemIdItemCountKVPDict CratesPickedUp
    {
        get
        {
            return cratesPickedUp;
        }

        set
        {
            cratesPickedUp = value;
        }
    }

    public ItemIdItemCountKVPDict CratesPickedUpInRun
    {
        get
        {
            return cratesPickedUpInRun;
        }

        set
        {
            cratesPickedUpInRun = value;
        }
    }

    public int RevivesInRun
    {
        get
        {
            return revivesInRun;
        }

        set
        {
            revivesInRun = value;
        }
    }

    public double TotalDistanceTravelled
    {
        get
        {
            return totalDistanceTravelled;
        }
        set
        {
            totalDistanceTravelled = value;
        }
    }

    /// <summary>
    /// Only raised, never lowered, through SetDistanceTravelled.
    /// </summary>
    public int MaxDistanceTravelledInSingleRun
    {
        get
        {
            return maxDistanceTravelledInASingleRun;
        }

        set
        {
            maxDistanceTravelledInASingleRun = value;
        }
    }

    /// <summary>
    /// Adds one run's distance to the total and keeps the largest single run. For example, with a
    /// total of 1200 and a maximum of 300, a run of 350 makes the total 1550 and the maximum 350.
    /// </summary>
    public void SetDistanceTravelled(int distanceTravelled)
    {
        TotalDistanceTravelled += distanceTravelled;
        
        // Uses a strict comparison, so a run equal to the current maximum leaves it unchanged.
        if (distanceTravelled > MaxDistanceTravelledInSingleRun)
        {
            MaxDistanceTravelledInSingleRun = distanceTravelled;
        }
    }

    public int TwitterShareCounter
    {
        get { return twitterShareCounter; }
        set { twitterShareCounter = value; }
    }

    public int FacebookShareCounter
    {
        get { return facebookShareCounter; }
        set { facebookShareCounter = value; }
    }
}
