/*
 * Loads the game's configuration and saved player data into cached objects, lets key/value
 * resource dictionaries override that data, and writes the player-owned parts back to PlayerPrefs
 * as XML. At startup, Init loads each object from an XML text asset under Resources or from a
 * PlayerPrefs string. Some objects fall back to the asset when nothing is saved. A static event is
 * raised for most objects so listeners can refresh. The Update...FromSwerveResources methods patch
 * the cached objects in place and raise the same events. SaveAll runs on pause, on quit and after
 * ResetAll, and serializes only the objects that are read back from PlayerPrefs.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.Text;
using System;
using System.Collections.Generic;

/// <summary>
/// Singleton MonoBehaviour that owns one cached instance of each data object; other code reaches
/// them through the Cached properties. Game items, levels, store purchases, gameplay modifiers and
/// achievement definitions are never written back here, so overrides applied to them hold only for
/// the running session. Uniforms, ranks and daily rewards are saved, and on later launches their
/// PlayerPrefs copy takes precedence over the Resources asset.
/// </summary>
public class ResourceLoader: MonoSingleton <ResourceLoader>
{
	bool ignoreSwrveResources = false;

	/// <summary>
	/// The Inspector values of these fields matter only where a loader passes the current value
	/// through. Achievement progress, ad configuration, app rater and user properties keep their
	/// Inspector values when PlayerPrefs holds nothing; the other loaded fields are replaced at
	/// Init.
	/// </summary>
	[SerializeField]
	GameItems cachedGameItems;

	[SerializeField]
	Levels cachedPlayerLevels;

	[SerializeField]
	StorePurchases cachedStorePurchases;

	[SerializeField]
	Uniforms cachedUniforms;

	[SerializeField]
	Ranks cachedRanks;

	[SerializeField]
	DailyRewards cachedDailyRewards;

	[SerializeField]
	PersistentGameVars cachedGameplayVars;

	[SerializeField]
	GameplayModifiers cachedGameplayModifiers;

	[SerializeField]
	Achievements cachedAchievements;

	/// <summary>
	/// Ticked every frame by Update, so a tracker must exist from the first frame. When no save
	/// exists, the Inspector instance is kept and initialised.
	/// </summary>
	[SerializeField] UserPropertiesTracker        			cachedUserPropertiesTracker;

	[SerializeField]
	AchievementProgress cachedAchievementProgress ;

	/// <summary>
	/// Never loaded or saved in this class; its content is the serialized Inspector value plus any
	/// social text overrides.
	/// </summary>
	[SerializeField]
	SocialNetworkingText cachedSocialText;

	[SerializeField]
	AdConfiguration cachedAdConfiguration;

	[SerializeField]
	AppRater cachedAppRater;

	/// <summary>
	/// Per-session state that is not written to PlayerPrefs. It is replaced with a fresh instance
	/// in Init and in ResetTransientData.
	/// </summary>
	[SerializeField]
	TransientGameVars transientGamevars;

	/// <summary>
	/// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
	/// Listeners receive the cached object itself after a load or an override pass.
	/// </summary>
	public static event Action<Uniforms> UniformUpdatedEvent = delegate {};
	public static event Action<DailyRewards> DailyRewardsUpdatedEvent = delegate {};
	public static event Action<GameItems> GameItemsUpdatedEvent = delegate {};
	public static event Action<Levels> PlayerLevelsUpdatedEvent  = delegate {};
	public static event Action<StorePurchases> StorePurchasesUpdatedEvent  = delegate {};
	public static event Action<GameplayModifiers> GameplayModifiersUpdatedEvent  = delegate {};
	public static event Action<Achievements> AchievementsUpdatedEvent  = delegate {};
	public static event Action<Ranks> RanksUpdatedEvent  = delegate {};

	/// <summary>
	/// Shared separator arrays for the Split calls that parse multi-value strings from assets and
	/// resources.
	/// </summary>
	char[] semicolonSeparator = new char[]{';'};
	char[] dotSeparator = new char[]{'.'};

	#region Properties

	/// <summary>
	/// These properties expose the cached fields directly. Setting one swaps the object without
	/// raising its update event or saving it.
	/// </summary>
	public GameItems CachedGameItems
	{
		get {return cachedGameItems;}
		set { cachedGameItems = value;}
	}

	public Levels CachedPlayerLevels
	{
		get {return cachedPlayerLevels;}
		set { cachedPlayerLevels = value;}
	}

	public StorePurchases CachedStorePurchases
	{
		get {return cachedStorePurchases;}
		set { cachedStorePurchases = value;}
	}

	public Uniforms CachedUniforms
	{
		get {return cachedUniforms;}
		set { cachedUniforms = value;}
	}

	public Ranks CachedRanks
	{
		get {return cachedRanks;}
		set { cachedRanks = value;}
	}

	public DailyRewards CachedDailyRewards
	{
		get {return cachedDailyRewards;}
		set { cachedDailyRewards = value;}
	}
	public PersistentGameVars CachedGameplayVars
	{
		get {return cachedGameplayVars;}
		set { cachedGameplayVars = value;}
	}

	public GameplayModifiers CachedGameplayModifiers
	{
		get {return cachedGameplayModifiers;}
		set { cachedGameplayModifiers = value;}
	}

	public Achievements CachedAchievements
	{
		get {return cachedAchievements;}
		set { cachedAchievements = value;}
	}

	public UserPropertiesTracker CachedUserPropertiesTracker
	{
		get { return cachedUserPropertiesTracker; }
		set { cachedUserPropertiesTracker = value; }
	}

	public AchievementProgress CachedAchievementProgress
	{
		get {return cachedAchievementProgress;}
		set { cachedAchievementProgress = value;}
	}

	public SocialNetworkingText CachedSocialText
	{
		get {return cachedSocialText;}
		set { cachedSocialText = value;}
	}

	public AdConfiguration CachedAdConfiguration
	{
		get {return cachedAdConfiguration;}
		set { cachedAdConfiguration = value;}
	}

	public AppRater CachedAppRater
	{
		get { return cachedAppRater; }
		set { cachedAppRater = value; }
	}

	public TransientGameVars TransientData
	{
		get {return transientGamevars;}
		set { transientGamevars = value;}
	}

	#endregion

	/// <summary>
	/// Only the transition into pause saves; resuming, with isPaused false, does nothing.
	/// </summary>
	void OnApplicationPause( bool isPaused )
	{
		if( isPaused )
		{
			SaveAll();	
		}
	}
	
	void OnApplicationQuit() //Mobl devices dont call this so we need to also endorse OnAppPause, but keeping this here for safektys sake...
	{
		SaveAll();	
	}

	/// <summary>
	/// This is the MonoSingleton initialisation hook. Loading here makes the cached objects exist
	/// before Update first ticks the user properties tracker.
	/// </summary>
	protected override void Init ()
	{
		LoadFilesFromDisk();
		transientGamevars = new TransientGameVars();
	}

	/// <summary>
	/// Runs every frame and depends on LoadUserProperties having left a tracker in place.
	/// </summary>
	void Update()
	{
		CachedUserPropertiesTracker.UpdateTimers();
	}

	/// <summary>
	/// Order matters: achievement definitions must load before achievement progress, because
	/// LoadAchievementProgress calls into CachedAchievements. Most loaders raise their event as
	/// they finish. Game variables, achievement progress, user properties, ad configuration and app
	/// rater configuration raise none.
	/// </summary>
	void LoadFilesFromDisk()
	{
		LoadGameItemsXML();
		LoadLevelsXML();
		LoadStorePurchasesXML();
		LoadUniformXML();
		LoadRankXML();
		LoadDailyRewardsXML();
		LoadGameVariables();
		LoadAchievementsXML();
		LoadUserProperties();
		LoadAchievementProgress();
		LoadAdConfiguration();
		LoadAppRaterConfiguration();
		LoadGameplayModifiersXML();
	}

	/// <summary>
	/// Game items, levels and store purchases come only from Resources assets, so each launch
	/// starts from the shipped values.
	/// </summary>
	void LoadGameItemsXML()
	{
		CachedGameItems = DeserializeFromXML("GameItems", typeof(GameItems)) as GameItems;
		GameItemsUpdatedEvent(CachedGameItems);
	}

	void LoadLevelsXML()
	{
		CachedPlayerLevels = DeserializeFromXML("Levels", typeof(Levels)) as Levels;
		PlayerLevelsUpdatedEvent(CachedPlayerLevels);
	}

	void LoadStorePurchasesXML()
	{
		CachedStorePurchases = DeserializeFromXML("StorePurchases", typeof(StorePurchases)) as StorePurchases;
		StorePurchasesUpdatedEvent(CachedStorePurchases);
	}

	/// <summary>
	/// Uniforms, ranks and daily rewards prefer their PlayerPrefs copy and fall back to the
	/// Resources asset when that key is empty. Once they have been saved, the asset no longer
	/// affects that player.
	/// </summary>
	void LoadUniformXML()
	{
		CachedUniforms = DeserializeFromPrefs("mw_uniforms", "Uniforms", typeof(Uniforms)) as Uniforms;
		UniformUpdatedEvent(CachedUniforms);
	}

	void LoadRankXML()
	{
		CachedRanks = DeserializeFromPrefs("mw_ranks", "Ranks", typeof(Ranks)) as Ranks;
		RanksUpdatedEvent(CachedRanks);
	}

	void LoadDailyRewardsXML()
	{
		CachedDailyRewards = DeserializeFromPrefs("mw_dailyRewards", "DailyRewards" , typeof(DailyRewards)) as DailyRewards;
		DailyRewardsUpdatedEvent(CachedDailyRewards);
	}

	void LoadGameplayModifiersXML()
	{
		// The asset's defaultDistanceMultipliers entries are strings of the form
		// distance;multiplier. For example, "500;1.5" gives distance 500 and multiplier 1.5.
		CachedGameplayModifiers = DeserializeFromXML("GameplayModifiers", typeof(GameplayModifiers)) as GameplayModifiers;
		
		for(int i=0; i<CachedGameplayModifiers.defaultDistanceMultipliers.Count; i++)
		{
			var kvp = CachedGameplayModifiers.defaultDistanceMultipliers[i].Split( semicolonSeparator );
			// int.Parse and float.Parse throw on malformed text, and an entry without a semicolon
			// throws when kvp[1] is read, which aborts this load before the event is raised.
			int distance = int.Parse(kvp[0]);
			float multiplier = float.Parse(kvp[1]);
			CachedGameplayModifiers.AddDistanceMultiplier(distance, multiplier);
		}

		GameplayModifiersUpdatedEvent(CachedGameplayModifiers);
	}

	void LoadGameVariables()
	{
		// Falls back to the GameVariables asset when nothing is saved under its key; no update
		// event exists for these variables.
		CachedGameplayVars = DeserializeFromPrefs("mw_persist", "GameVariables" , typeof(PersistentGameVars)) as PersistentGameVars ;
	}

	void LoadAchievementProgress()
	{
		// Keeps the current Inspector progress object when nothing is saved. The achievement
		// definitions then reconcile system achievement progress, which needs CachedAchievements
		// to be loaded already.
		CachedAchievementProgress = DeserializeFromPrefs("mw_currentAchievements",  typeof(AchievementProgress), CachedAchievementProgress) as AchievementProgress;

		CachedAchievements.updateSystemAchievementProgress();
	}

	void LoadAchievementsXML()
	{
		CachedAchievements = DeserializeFromXML("Achievements", typeof(Achievements)) as Achievements;
		AchievementsUpdatedEvent(CachedAchievements);
	}

	void LoadUserProperties()
	{
		// Uses the overload that returns null on an empty key, so the existing tracker is kept
		// rather than overwritten with null.
		var savedTracker = DeserializeFromPrefs( "up_persist" , typeof( UserPropertiesTracker ) );

		if( savedTracker != null )
		{
			CachedUserPropertiesTracker = savedTracker as UserPropertiesTracker; 
		}

		// Init runs on whichever tracker remains, either the saved one or the one from the
		// Inspector.
		CachedUserPropertiesTracker.Init();
	}

	void LoadAdConfiguration()
	{
		// Returns the current object as the default when nothing is saved, so the Inspector
		// configuration is the first-run value.
		CachedAdConfiguration = DeserializeFromPrefs("mw_adConfiguration", typeof(AdConfiguration), CachedAdConfiguration) as AdConfiguration;
	}

	void LoadAppRaterConfiguration()
	{
		CachedAppRater = DeserializeFromPrefs("mw_apprater", typeof(AppRater) , CachedAppRater) as AppRater ;
	}

	/// <summary>
	/// Writes each player-owned object to its PlayerPrefs key as XML. The keys must match the ones
	/// the load methods read, so changing one side requires changing the other.
	/// </summary>
	public void SaveAll()
	{
		SavePersistentGameVars();
		SaveUserProperties();
		SaveAchievementProgress();
		SaveAdConfiguration();
		SaveAppRaterConfiguration();
		SaveUniforms();
		SaveRanks();
		SaveRewards();
	}

	public void SaveAchievementProgress()
	{
		XMLSerialize("mw_currentAchievements" , CachedAchievementProgress, typeof(AchievementProgress) );
	}

	public void SaveAdConfiguration()
	{	
		XMLSerialize("mw_adConfiguration", CachedAdConfiguration, typeof(AdConfiguration) );
	}

	public void SavePersistentGameVars()
	{
		XMLSerialize("mw_persist" , CachedGameplayVars, typeof(PersistentGameVars) );
	}

	public void SaveUserProperties()
	{
		XMLSerialize("up_persist", CachedUserPropertiesTracker, typeof(UserPropertiesTracker));
	}

	public void SaveAppRaterConfiguration()
	{
		XMLSerialize("mw_apprater" , CachedAppRater, typeof(AppRater) );
	}

	public void SaveRanks()
	{
		XMLSerialize("mw_ranks" , CachedRanks, typeof(Ranks) );
	}

	public void SaveUniforms()
	{
		XMLSerialize("mw_uniforms" , CachedUniforms, typeof(Uniforms) );
	}

	public void SaveRewards()
	{
		XMLSerialize("mw_dailyRewards" , CachedDailyRewards, typeof(DailyRewards) );
	}

	/// <summary>
	/// The reset steps run before SaveAll so the cleared state overwrites the saved copies.
	/// Uniforms, ranks, rewards, user properties and app rater are saved unchanged.
	/// </summary>
	public void ResetAll()
	{
		ResetPersistentGameVars();
		ResetAchievements();
		ResetTransientData();
		ResetAdSettings();
		SaveAll();
	}

	/// <summary>
	/// Only the ad counter is cleared; the other ad settings are kept.
	/// </summary>
	void ResetAdSettings()
	{
		CachedAdConfiguration.AdCount = 0;
	}

	/// <summary>
	/// Clears the progress object in place, so every holder of that instance sees the cleared
	/// state. The achievements manager is then reset.
	/// </summary>
	void ResetAchievements()
	{
		cachedAchievementProgress.ClearCompletedIds();
		cachedAchievementProgress.ClearCurrentAchievements();
		cachedAchievementProgress.ClearSystemAchievements();
		AchievementsManager.Instance.Reset();
	}

	void ResetPersistentGameVars()
	{
		// Replaces the object rather than clearing it, so anything still holding the old
		// PersistentGameVars instance keeps the old values.
		CachedGameplayVars = new PersistentGameVars();
	}

	void ResetTransientData()
	{
		//Resets transient data - what the player cannot permanently win
		transientGamevars = new TransientGameVars();
	}

	#region SwerveMethods

	/// <summary>
	/// Applies item overrides whose keys are built from each powerup's itemIndex, such as
	/// Item.&lt;index&gt;.Cost. It then reorders upgradable items and raises GameItemsUpdatedEvent
	/// once at the end. Absent keys leave their field untouched.
	/// </summary>
	void UpdateItemsFromSwerveResources(Dictionary<string, string> itemResources)
	{
		string key;

		foreach(var gameItem in CachedGameItems.powerups)
		{
			//Cost
			key = "Item." + gameItem.itemIndex + ".Cost";

			if(itemResources.ContainsKey(key))
			{
				var cost = gameItem.powerupCost;
				// TryParse sets its out value to 0 on failure, so the old cost is put back
				// explicitly when parsing fails.
				if(!int.TryParse(itemResources[key], out cost )) cost = gameItem.powerupCost;
				// Mathf.Clamp with the value as its own maximum only raises negatives to 0: -5
				// becomes 0, and 40 stays 40. The same pattern recurs throughout these override
				// methods.
				gameItem.powerupCost = Mathf.Clamp(cost, 0, cost);
			}

			//UpgradeCost
			if(gameItem.upgradeCosts != null)
			{
				key = "Item." + gameItem.itemIndex + ".UCost";
				
				if(itemResources.ContainsKey(key))
				{
					//Split semi colon seperated ids into array
					var upgradeCosts = itemResources[key].Split( semicolonSeparator );
					
					// The override must supply exactly one value per upgrade tier. For example,
					// "100;250;600" fits a three-entry upgradeCosts array, while two or four
					// values log an error and change nothing.
					if(upgradeCosts.Length == gameItem.upgradeCosts.Length)
					{
						for(int j=0; j<gameItem.upgradeCosts.Length; j++)
						{
							var upgradeCost = gameItem.upgradeCosts[j];
							if(!int.TryParse(upgradeCosts[j], out upgradeCost )) upgradeCost = gameItem.upgradeCosts[j];
							gameItem.upgradeCosts[j] = Mathf.Clamp(upgradeCost, 0, upgradeCost);
						}
					}
					else
					{
						Debug.LogError("Error: Missmatch of Resources in : " + key );
					}
				}	
			}

			//Effect
			if(gameItem.effect != null)
			{
				key = "Item." + gameItem.itemIndex.ToString() + ".Effect";
				
				if(itemResources.ContainsKey(key))
				{
					//Split semi colon seperated ids into array
					var effect = itemResources[key].Split( semicolonSeparator );

					if(effect.Length == gameItem.effect.Length)
					{
						for(int j=0; j<gameItem.effect.Length; j++)
						{
							var effectValue = gameItem.effect[j];
							// A value that fails to parse arrives from TryParse as 0, so that
							// effect entry becomes 0.
							float.TryParse(effect[j], out effectValue );
							gameItem.effect[j] = Mathf.Clamp(effectValue, 0, effectValue);
						}
					}
					else
					{
						Debug.LogError("Error: Missmatch of Resources in : " + key );
					}
				}
			}

			//ContinueCost
			key = "Item." + gameItem.itemIndex + ".ContinueCost";
			
			if(itemResources.ContainsKey(key))
			{
				var cost = gameItem.continueCost;
				// As with the effect values, an unparsable continue cost arrives as 0.
				int.TryParse(itemResources[key], out cost );
				gameItem.continueCost = Mathf.Clamp(cost, 0, cost);
			}

			//Spawn rate
			key = "Item." + gameItem.itemIndex + ".SpawnRate";
			
			if(itemResources.ContainsKey(key))
			{
				var spawnRate = gameItem.spawnRate;
				int.TryParse(itemResources[key], out spawnRate );
				gameItem.spawnRate = Mathf.Clamp(spawnRate, 0, spawnRate);
			}

			//PowerPowerCost
			key = "Item." + gameItem.itemIndex + ".PowerupCost";
			
			// This key writes the same powerupCost field as the Cost key above, so when both are
			// present this later one wins.
			if(itemResources.ContainsKey(key))
			{
				var powerupCost = gameItem.powerupCost;
				int.TryParse(itemResources[key], out powerupCost );
				gameItem.powerupCost = Mathf.Clamp(powerupCost, 0, powerupCost);
			}

			//UnlockLevel
			key = "Item." + gameItem.itemIndex + ".UnlockLevel";
			
			if(itemResources.ContainsKey(key))
			{
				var unlockLevel = gameItem.unlockLevel;
				int.TryParse(itemResources[key], out unlockLevel );
				gameItem.unlockLevel = Mathf.Clamp(unlockLevel, 0, unlockLevel);
			}
		}

		// Displayorder
		key = "Item.Order";
		if(itemResources.ContainsKey(key))
		{
			var gameItems = CachedGameItems.GetUpgradableItems();
			var count = gameItems.Count;

			//Split semi colon seperated ids into array
			var itemOrder = itemResources[key].Split(semicolonSeparator, count);
			
			if(itemOrder.Length == count)
			{
				// Each position holds the id of the item that receives that display order. With
				// three upgradable items, "5;3;8" gives item 5 order 0, item 3 order 1 and item 8
				// order 2. Ids that match no item are skipped.
				for(int i=0; i<count; i++)
				{
					int itemIndex = 0;
					int.TryParse(itemOrder[i], out itemIndex );

					foreach(var gameItem in gameItems)
					{
						if(gameItem.itemIndex == itemIndex)
						{
							gameItem.displayOrder = i;
							break;
						}
					}

				}
			}
			else
			{
				Debug.LogError("Error: Missmatch of Resources in : " + key );
			}
		}

		GameItemsUpdatedEvent(CachedGameItems);
	}

	/// <summary>
	/// Patches store purchases keyed by IAP.&lt;itemIndexShort&gt;.&lt;field&gt;. Reward amounts
	/// are clamped to be non-negative, while sale flags and labels are copied as given.
	/// </summary>
	void UpdateIAPsFromSwerveResources(Dictionary<string, string> iapResources)
	{
		string key;

		foreach(var storePurchase in CachedStorePurchases.purchases)
		{
			key = "IAP." + storePurchase.itemIndexShort + ".RewardRC";

			if(iapResources.ContainsKey(key))
			{
				var rc = storePurchase.itemRC;
				int.TryParse(iapResources[key], out rc);
				storePurchase.itemRC = Mathf.Clamp(rc, 0, rc);
			}

			key = "IAP." + storePurchase.itemIndexShort + ".RewardLM";
			
			if(iapResources.ContainsKey(key))
			{
				var lm = storePurchase.itemLM;
				int.TryParse(iapResources[key], out lm);
				storePurchase.itemLM = Mathf.Clamp(lm, 0, lm);
			}

			//This is linked to Local plist. Keep for possibel live Bundle Change
			key = "IAP." + storePurchase.itemIndexShort + ".formattedPrice";

			if(iapResources.ContainsKey(key))
			{
				storePurchase.formattedPrice = storePurchase.formattedPrice;
			}

			key = "IAP." + storePurchase.itemIndexShort + ".onSale";
			if(iapResources.ContainsKey(key))
			{
				// Convert.ToBoolean accepts only true or false, in any letter case, and throws on
				// other text, which ends the whole pass before the event is raised.
				storePurchase.onSale = Convert.ToBoolean(iapResources[key]);
			}

			key = "IAP." + storePurchase.itemIndexShort + ".smallSaleLabel";
			if(iapResources.ContainsKey(key))
			{
				storePurchase.smallSaleLabel = iapResources[key];
			}

			key = "IAP." + storePurchase.itemIndexShort + ".bigSaleLabel";
			if(iapResources.ContainsKey(key))
			{
				storePurchase.bigSaleLabel = iapResources[key];
			}
		}

		//DisplayOrder
		key = "IAP.Order";
		if(iapResources.ContainsKey(key))
		{
			// Unlike Item.Order, the i-th value here is the display order given to the i-th
			// purchase in list order. For example, "2;0;1" gives the first purchase order 2, the
			// second order 0 and the third order 1.
			var count = CachedStorePurchases.purchases.Count;

			//Split semi colon seperated ids into array
			var itemOrder = iapResources[key].Split(semicolonSeparator, count);
			
			if(itemOrder.Length == count)
			{
				for(int i=0; i<count; i++)
				{
					var displayOrder = CachedStorePurchases.purchases[i].displayOrder;
					int.TryParse(itemOrder[i], out displayOrder );
					CachedStorePurchases.purchases[i].displayOrder = Mathf.Clamp(displayOrder, 0, displayOrder);
				}
			}
			else
			{
				Debug.LogError("Error: Missmatch of Resources in : " + key );
			}
		}

		StorePurchasesUpdatedEvent(CachedStorePurchases);
	}

	/// <summary>
	/// Reward amounts and the minute offset are stored as parsed, without clamping, so negative
	/// values pass through.
	/// </summary>
	void UpdateDailyRewardsFromSwerveResources(Dictionary<string, string> rewardResources)
	{
		Debug.LogWarning("REWARDS UPDATE FROM SWRVE");
		string key;

		foreach(var reward in CachedDailyRewards.rewards)
		{
			key = "Reward." + reward.itemIndexShort + ".rations";

			if(rewardResources.ContainsKey(key))
			{
				var rations = reward.rations;
				int.TryParse(rewardResources[key], out rations);
				reward.rations = rations	;
			}

			key = "Reward." + reward.itemIndexShort + ".victisite";
			
			if(rewardResources.ContainsKey(key))
			{
				var vic = reward.victisite;
				int.TryParse(rewardResources[key], out vic);
				reward.victisite = vic;
			}
		}

		//Minute timer
		key = "minuteOffset";
		if(rewardResources.ContainsKey(key))
		{
			var rewardOffset = CachedDailyRewards.minuteOffset;
			int.TryParse(rewardResources[key], out rewardOffset );
			CachedDailyRewards.minuteOffset = rewardOffset;
		}

		DailyRewardsUpdatedEvent(CachedDailyRewards);
	}

	/// <summary>
	/// Uniform overrides are keyed by Uniform.&lt;id&gt;.&lt;field&gt;, and none are clamped.
	/// Because uniforms are saved to PlayerPrefs, these changes persist across launches once
	/// SaveAll runs.
	/// </summary>
	void UpdateUniformsFromSwerveResources(Dictionary<string, string> uniformResources)
	{
		string key;

		foreach(var uniform in CachedUniforms.playerUniforms)
		{
			key = "Uniform." + uniform.id + ".unlockLevel";

			if(uniformResources.ContainsKey(key))
			{
				var unlockLevel = uniform.unlockLevel;
				int.TryParse(uniformResources[key], out unlockLevel);
				uniform.unlockLevel = unlockLevel;
			}

			key = "Uniform." + uniform.id + ".lmCost";
			
			if(uniformResources.ContainsKey(key))
			{
				var lmCost = uniform.lmCost;
				int.TryParse(uniformResources[key], out lmCost);
				uniform.lmCost = lmCost;
			}

			key = "Uniform." + uniform.id + ".rcCost";
			
			if(uniformResources.ContainsKey(key))
			{
				var rcCost = uniform.rcCost;
				int.TryParse(uniformResources[key], out rcCost);
				uniform.rcCost = rcCost;
			}
		}

		UniformUpdatedEvent(CachedUniforms);
	}

	/// <summary>
	/// Per-level keys use LevelProperty, as in XP.&lt;LevelProperty&gt;. The two step modifiers are
	/// static on Level, so they change for every level at once.
	/// </summary>
	void UpdatePlayerLevelsFromSwerveResources(Dictionary<string, string> playerLevelResources)
	{
		string key;

		foreach(var level in CachedPlayerLevels.levels)
		{
			key = "RewardLM." + level.LevelProperty;

			if(playerLevelResources.ContainsKey(key))
			{
				var rewardLM = level.rewardLM;
				int.TryParse(playerLevelResources[key], out rewardLM );
				level.rewardLM = Mathf.Clamp(rewardLM, 0, rewardLM);
			}

			key = "XP." + level.LevelProperty;
			
			if(playerLevelResources.ContainsKey(key))
			{
				var exp = level.experience;
				int.TryParse(playerLevelResources[key], out exp );
				level.experience = Mathf.Clamp(exp, 0, exp);
			}
		}

		key = "LMRewardModifier";
		if(playerLevelResources.ContainsKey(key))
		{
			var rewardLMStepModifier = Level.RewardLMStepModifier;
			float.TryParse(playerLevelResources[key], out rewardLMStepModifier );
			// The lower bound here is 0.1, so 0 or 0.05 become 0.1 while 1.2 stays 1.2. An
			// unparsable value arrives as 0 and so also becomes 0.1.
			Level.RewardLMStepModifier = Mathf.Clamp(rewardLMStepModifier, 0.1f, rewardLMStepModifier);
		}

		key = "XPStepModifier";
		if(playerLevelResources.ContainsKey(key))
		{
			var XpStepModifier = Level.XpStepModifier;
			float.TryParse(playerLevelResources[key], out XpStepModifier );
			Level.XpStepModifier = Mathf.Clamp(XpStepModifier, 0.1f, XpStepModifier);
		}

		PlayerLevelsUpdatedEvent(CachedPlayerLevels);
	}

	/// <summary>
	/// Overrides single gameplay values, then rebuilds the distance multiplier table if any key
	/// names one.
	/// </summary>
	void UpdateGameplayResourcesFromSwerveResources(Dictionary<string, string> gameplayResources)
	{
		string key;

		key = "Level2Unlock";
		if(gameplayResources.ContainsKey(key))
		{
			var unlock = CachedGameplayModifiers.Level2Unlock;
			int.TryParse(gameplayResources[key], out unlock);
			CachedGameplayModifiers.Level2Unlock = unlock;
		}

		key = "ContinueVariant";
		if(gameplayResources.ContainsKey(key))
		{
			var continueVariant = CachedGameplayModifiers.ContinueVariant;
			int.TryParse(gameplayResources[key], out continueVariant);
			CachedGameplayModifiers.ContinueVariant = continueVariant;
		}

		key = "MultiplierLevelRC";
		if(gameplayResources.ContainsKey(key))
		{
			var multiplierLevelRC = CachedGameplayModifiers.multiplierLevelRC;
			float.TryParse(gameplayResources[key], out multiplierLevelRC );
			CachedGameplayModifiers.multiplierLevelRC = Mathf.Clamp(multiplierLevelRC, 0f, multiplierLevelRC);
		}
	

		key = "StartingLM";
		if(gameplayResources.ContainsKey(key))
		{
			var startingLM = CachedGameplayModifiers.startingLM;
			int.TryParse(gameplayResources[key], out startingLM );
			// Starting amounts are held to at least 1: 0 becomes 1, and 250 stays 250.
			CachedGameplayModifiers.startingLM = Mathf.Clamp(startingLM, 1, startingLM);
		}

		key = "StartingRC";
		if(gameplayResources.ContainsKey(key))
		{
			var startingRC = CachedGameplayModifiers.startingRC;
			int.TryParse(gameplayResources[key], out startingRC );
			CachedGameplayModifiers.startingRC = Mathf.Clamp(startingRC, 1, startingRC);
		}
		
		key = "DefaultInputConfigStyle";
		if(gameplayResources.ContainsKey(key))
		{
			var InputConfigStyle = CachedGameplayModifiers.defaultInputConfigStyle;
			int.TryParse(gameplayResources[key], out InputConfigStyle );
			// Unlike the other fields, this one has a fixed range of 0 to 2: 5 becomes 2, and -1
			// becomes 0.
			CachedGameplayModifiers.defaultInputConfigStyle = Mathf.Clamp(InputConfigStyle, 0, 2);
		}

		key = "CratePickupRewardRC";
		if(gameplayResources.ContainsKey(key))
		{
			var crateRC = CachedGameplayModifiers.cratePickupRewardRC;
			int.TryParse(gameplayResources[key], out crateRC );
			CachedGameplayModifiers.cratePickupRewardRC = Mathf.Clamp(crateRC, 0, crateRC);
		}
		
		key = "CratePickupRewardLM";
		if(gameplayResources.ContainsKey(key))
		{
			var crateLM = CachedGameplayModifiers.cratePickupRewardLM;
			int.TryParse(gameplayResources[key], out crateLM );
			CachedGameplayModifiers.cratePickupRewardLM = Mathf.Clamp(crateLM, 0, crateLM);
		}
		
		key = "StunDuration";
		if(gameplayResources.ContainsKey(key))
		{
			var stunDuration = CachedGameplayModifiers.stunDuration;
			float.TryParse(gameplayResources[key], out stunDuration );
			CachedGameplayModifiers.stunDuration = Mathf.Clamp(stunDuration, 0, stunDuration);
		}

		key = "HelmetProtectionCount";
		if(gameplayResources.ContainsKey(key))
		{
			var helmetCount = CachedGameplayModifiers.helmetProtectionCount;
			int.TryParse(gameplayResources[key], out helmetCount );
			CachedGameplayModifiers.helmetProtectionCount = Mathf.Clamp(helmetCount, 0, helmetCount);
		}
		
		//DistanceMultipliers
		foreach(var kvp in gameplayResources)
		{
			var resourceKey = kvp.Key;
			
			if(resourceKey.Contains("MultiplierDistance."))
			{
				CachedGameplayModifiers.ClearDistanceModifiers();
				break;
			}
		}

		foreach(var kvp in gameplayResources)
		{
			var resourceKey = kvp.Key;
			
			if(resourceKey.Contains("MultiplierDistance."))
			{
				// Splits on the first dot only, so MultiplierDistance.1000 yields 1000 as the
				// distance. Because the match uses Contains, a key with text before the marker
				// splits at the wrong dot, fails to parse and is skipped.
				var splits = resourceKey.Split(dotSeparator, 2);

				if(splits.Length != 2)
				{
					continue;
				}

				var distanceString = splits[1];

				// Unparsable or negative distances are skipped. An unparsable or negative
				// multiplier falls back to 1, so MultiplierDistance.300 with value -2 adds
				// distance 300 at multiplier 1.
				var distance = -9999;
				if(!int.TryParse(distanceString, out distance )) distance = -9999;

				if(distance < 0) 
				{
					continue;
				}

				var multiplier = 1f;
				if(!float.TryParse(kvp.Value, out multiplier )) multiplier = 1f;

				if(multiplier < 0) 
				{
					multiplier = 1f;
				}

				CachedGameplayModifiers.AddDistanceMultiplier(distance, multiplier);
			}
		}

		// Sorted after all additions, because dictionary enumeration order is not defined and the
		// keys may arrive in any order.
		CachedGameplayModifiers.SortDistanceMultipliers();

		GameplayModifiersUpdatedEvent(CachedGameplayModifiers);
	}

	/// <summary>
	/// Both achievement lists are merged so one loop patches them, and system achievements are left
	/// alone. Keys combine level and id, as in Ach.&lt;level&gt;.&lt;achievementId&gt;.RC.
	/// </summary>
	void UpdateAchievementResourcesFromSwerveResources(Dictionary<string, string> achievementResources)
	{
		string key;

		var achievements = new List<Achievement>();
		achievements.AddRange(CachedAchievements.collection);
		achievements.AddRange(CachedAchievements.level_2);

		foreach(var achievement in achievements)
		{
			if(achievement.system)
			{
				continue;
			}

			key = "Ach." + achievement.level + "." + achievement.achievementId + ".RC";

			if(achievementResources.ContainsKey(key))
			{
				var rc = achievement.rewardRC;
				int.TryParse(achievementResources[key], out rc);
				achievement.rewardRC = Mathf.Clamp(rc, 0, rc);
			}

			key = "Ach." + achievement.level + "." + achievement.achievementId + ".LM";
			
			if(achievementResources.ContainsKey(key))
			{
				var lm = achievement.rewardLM;
				int.TryParse(achievementResources[key], out lm);
				achievement.rewardLM = Mathf.Clamp(lm, 0, lm);
			}
		}

		AchievementsUpdatedEvent(CachedAchievements);
	}

	/// <summary>
	/// No update event follows these settings. Convert.ToBoolean and Convert.ToInt32 throw on
	/// malformed text, which stops the remaining keys from being applied.
	/// </summary>
	void UpdateAdSettingsFromSwerveResources(Dictionary<string, string> adSettingsResources)
	{
		string key;

		key = "MainMenu";
		if(adSettingsResources.ContainsKey(key))
		{
			var adsMainMenu = Convert.ToBoolean(adSettingsResources[key]);
			CachedAdConfiguration.MainMenu = adsMainMenu;
		}

		key = "GameEnd";
		if(adSettingsResources.ContainsKey(key))
		{
			var gameEnd = Convert.ToBoolean(adSettingsResources[key]);
			CachedAdConfiguration.GameEnd = gameEnd;
		}

		key = "GameEndOpenStore";
		if(adSettingsResources.ContainsKey(key))
		{
			var gameEndOpenStore = Convert.ToBoolean(adSettingsResources[key]);
			CachedAdConfiguration.GameEndOpenStore = gameEndOpenStore;
		}

		key = "GameEndRetry";
		if(adSettingsResources.ContainsKey(key))
		{
			var gameEndRetry = Convert.ToBoolean(adSettingsResources[key]);
			CachedAdConfiguration.GameEndRetry = gameEndRetry;
		}

		key = "AdDelay";
		if(adSettingsResources.ContainsKey(key))
		{
			var delay = Convert.ToInt32(adSettingsResources[key]);
			CachedAdConfiguration.AdDelay = delay;
		}
	}

	/// <summary>
	/// SessionCount is clamped to be non-negative. ShowInLevels is stored as the raw string for
	/// AppRater to interpret.
	/// </summary>
	void UpdateAppRateSettingsFromSwerveResources(Dictionary<string, string> appRateSettingsResources)
	{
		string key;

		key = "SessionCount";
		if(appRateSettingsResources.ContainsKey(key))
		{ 
			var sessionCount = CachedAppRater.SessionCount;
			int.TryParse(appRateSettingsResources[key] , out sessionCount );
			CachedAppRater.SessionCount = Mathf.Clamp(sessionCount, 0, sessionCount);
		}

		key = "ShowInLevels";
		if(appRateSettingsResources.ContainsKey(key))
		{

			CachedAppRater.ShowInLevels = appRateSettingsResources[key];
		}
	}

	/// <summary>
	/// An empty or null value keeps the current text rather than blanking it, and no update event
	/// follows.
	/// </summary>
	void UpdateSocialTextResourcesFromSwerveResources(Dictionary<string, string> socialTextResources)
	{
		string key;

		key = "TweetMessage";
		if(socialTextResources.ContainsKey(key))
		{
			var tweet = socialTextResources[key];
			
			if( !string.IsNullOrEmpty(tweet) )
			{
				CachedSocialText.TweetText = tweet;
			}
		}
		
		key = "FacebookMessage";
		if(socialTextResources.ContainsKey(key))
		{
			var fBook = socialTextResources[key];
			
			if( !string.IsNullOrEmpty(fBook) )
			{
				CachedSocialText.FacebookText = fBook;
			}
		}
		
		key = "FacebookMessageLink";
		if(socialTextResources.ContainsKey(key))
		{
			var fBookLink = socialTextResources[key];
			
			if( !string.IsNullOrEmpty(fBookLink) )
			{
				CachedSocialText.FacebookMessageLink = fBookLink;
			}
		}
		
		key = "FacebookMessageMessageIcon";
		if(socialTextResources.ContainsKey(key))
		{
			var fBookIcon = socialTextResources[key];
			
			if( !string.IsNullOrEmpty(fBookIcon) )
			{
				CachedSocialText.FacebookMessageIcon = fBookIcon;
			}
		}
		
		key = "FacebookMessageCaption";
		if(socialTextResources.ContainsKey(key))
		{
			var fBookMessage = socialTextResources[key];

			if( !string.IsNullOrEmpty(fBookMessage) )
			{
				CachedSocialText.FacebookMessageCaption = fBookMessage;
			}
		}

		key = "FirstShareRewardQuantity";
		if(socialTextResources.ContainsKey(key))
		{
			// Convert.ToInt32 throws on non-numeric text and returns 0 for a null value.
			var firstShareRewardQuantity = Convert.ToInt32(socialTextResources[key]);

			CachedSocialText.LivingMetalRewardQuantity = firstShareRewardQuantity;
		}
	}

	#endregion 

	#region Load & Save Utility 

	/// <summary>
	/// Resources.Load looks up the path, without extension, under a Resources folder. A missing or
	/// non-text asset leaves xmlFile null, and the next line then throws.
	/// </summary>
	object DeserializeFromXML( string filePath, Type classType )
	{
		Debug.Log("DeserializeFromXML " + filePath );
		TextAsset xmlFile = Resources.Load( filePath ) as TextAsset;
		
		StringReader textReader = new StringReader( xmlFile.text );
		
		return XMLDeserialize( textReader, classType );
	}

	/// <summary>
	/// PlayerPrefs.GetString returns an empty string for a missing key, so both a missing and an
	/// empty key give null. The caller decides what to keep.
	/// </summary>
	object DeserializeFromPrefs( string prefsKey, Type classType )
	{
		string fileText = PlayerPrefs.GetString( prefsKey );
		
		if(string.IsNullOrEmpty(fileText))
		{
			return null;
		}
	
		StringReader textReader = new StringReader( fileText );
		return XMLDeserialize( textReader, classType );
	}

	/// <summary>
	/// Same as the overload above, but it returns the supplied default, which callers here pass as
	/// the current cached object.
	/// </summary>
	object DeserializeFromPrefs( string prefsKey, Type classType, object defaultObject )
	{
		string fileText = PlayerPrefs.GetString( prefsKey );
		
		if(string.IsNullOrEmpty(fileText))
		{
			return defaultObject;
		}

		StringReader textReader = new StringReader( fileText );
		return XMLDeserialize( textReader, classType );
	}

	/// <summary>
	/// Saved data wins; the Resources asset is read only when nothing is stored, so the asset seeds
	/// first-run state.
	/// </summary>
	object DeserializeFromPrefs( string prefsKey, string fallbackXMLFilePath, Type classType )
	{
		string fileText = PlayerPrefs.GetString( prefsKey );
		
		StringReader textReader = null;
		
		if(!string.IsNullOrEmpty(fileText))
		{
			textReader = new StringReader( fileText );
		}
		else
		{
			Debug.Log("LOAD FALLBACK " + fallbackXMLFilePath );
			TextAsset xmlFile = Resources.Load( fallbackXMLFilePath ) as TextAsset;
			textReader = new StringReader( xmlFile.text );
		}
		
		return XMLDeserialize( textReader, classType );
	}

	/// <summary>
	/// Shared by every loader. Setting XmlResolver to null keeps the reader from resolving external
	/// resources that the XML references, such as a DTD. Malformed XML makes Deserialize throw to
	/// the calling loader.
	/// </summary>
	object XMLDeserialize( StringReader stringReader, Type classType )
	{
		XmlSerializer serializer = new XmlSerializer( classType );
		
		XmlTextReader xmlTextReader = new XmlTextReader( stringReader );
		xmlTextReader.XmlResolver = null;
		
		object desiredObject = serializer.Deserialize( xmlTextReader );
		
		xmlTextReader.Close();
		
		stringReader.Close();
		
		return desiredObject;
	}

	/// <summary>
	/// Builds the XML in memory and stores it as one string under the key, replacing any earlier
	/// value. DeserializeFromPrefs later reads this same string back.
	/// </summary>
	void XMLSerialize( string playerPrefsKey, object objectToSerialize, Type classType )
	{
		XmlSerializer serializer = new XmlSerializer( classType );
		
		StringBuilder sb = new StringBuilder();
		
		StringWriter textWriter = new StringWriter( sb );
		
		serializer.Serialize( textWriter, objectToSerialize );
		
		PlayerPrefs.SetString( playerPrefsKey, sb.ToString() );
	}

	#endregion 
}
