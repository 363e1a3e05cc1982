using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// associated with each level and spawns powerups on cluster spawns
/// 
/// powerups are randomly placed on ground, but only placed when triggered by mutators
/// </summary>
public class MutatorPowerupSpawner : MonoBehaviour {

	
	public AbstractGameLevel gameLevel = null; //we need to access the current cluster
	
	public int nextSpawnArmorIndex = 0;
	public int nextSpawnCompassIndex = 0;
	public int nextSpawnHelmIndex = 0;
	
	public int nextRC_index = 0; //random rc 
	public int nextLM_index = 0;
	
	//our powerups container
	public List<PowerupPickup> livePowerups;
	
	//our active mutator
	public AbstactMutator activeMutator;
	
	
	
	/// <summary>
	/// Initialized with an empty delegate so it can be invoked with no subscribers.
	/// </summary>
	public static event Action<GameItemType> OnGameItemPickedUp = delegate { };
	
	public static MutatorPowerupSpawner Instance = null;
	
	private PersistentGameVars pv;
	private TransientGameVars tv;
	
	public OverlayPowerup overlay;
	/// <summary>
	/// creates a single eleement instance of the object
	/// </summary>
	void OnEnable()
	{
		// The first enabled instance becomes Instance, and later ones leave it unchanged.
		if (Instance == null)
		{
			Instance = this; //create the single element
		}
	}
	
	// Use this for initialization
	void Start () {
	
		// find the level script
		if (gameLevel == null)
		{
			gameLevel = GameObject.FindObjectOfType(typeof(AbstractGameLevel)) as AbstractGameLevel;
		}
		
		// ClusterController's event is static, so this must be unsubscribed in OnDestroy.
		ClusterController.OnClusterSpawned += OnClusterSpawned; //connect to that link
		
		pv = ResourceLoader.Instance.CachedGameplayVars;
		tv = ResourceLoader.Instance.TransientData;
		
		//calc the stuff
		ResetPickupRates();
		
		
		livePowerups = new List<PowerupPickup>();
		CheckForOverlay();
	}
	
	/// <summary>
	/// Schedules each item's next spawn as the current cluster count plus its spawn rate. For
	/// example, with 10 clusters spawned and a rate of 5, the index is 15.
	/// </summary>
	public void ResetPickupRates()
	{
		//reset powerup stuff
		tv.collectedLM = 0;
		tv.collectedRC = 0;
		
		nextSpawnArmorIndex =  ClusterController.totalClustersSpawned + SpawnRateData.FindSpawnRate(GameItemType.ARMOUR);	
		nextSpawnCompassIndex = 	ClusterController.totalClustersSpawned  + SpawnRateData.FindSpawnRate(GameItemType.COMPASS);
		nextSpawnHelmIndex =  ClusterController.totalClustersSpawned  + SpawnRateData.FindSpawnRate(GameItemType.HELMET);
		
		nextLM_index = ClusterController.totalClustersSpawned  + SpawnRateData.FindSpawnRate(GameItemType.LIVINGMETAL);
		nextRC_index = ClusterController.totalClustersSpawned  + SpawnRateData.FindSpawnRate(GameItemType.RATIONS);
	}
	
	private void CheckForOverlay()
	{
		if (overlay == null)
		{
			overlay = GameObject.FindObjectOfType(typeof(OverlayPowerup)) as OverlayPowerup;
		}
	}

	void OnClusterSpawned ()
	{					
		// With tutorials on, GameLevel "1" gets no powerups at all.
		if (pv.tutorials)
		{			
			//don't spawn any powerups if we are on clustes 1 
			if (MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel == "1") return;
		}
		
		// Armour, compass and helmet use a strict > comparison, so with index 15 they first spawn
		// on cluster 16. They also require the player level to reach the item's unlockLevel. If a
		// mutator is active, the spawn is skipped but the schedule still advances, so that slot is
		// lost rather than deferred.
		if (( ClusterController.totalClustersSpawned > nextSpawnArmorIndex) && (SpawnRateData.FindByID(GameItemType.ARMOUR).unlockLevel <= pv.playerLevel))
		{
			if (activeMutator == null) SpawnPowerup(GameItemType.ARMOUR);
			nextSpawnArmorIndex = ClusterController.totalClustersSpawned + SpawnRateData.FindSpawnRate(GameItemType.ARMOUR);
		}
		
		if (( ClusterController.totalClustersSpawned > nextSpawnCompassIndex) && (SpawnRateData.FindByID(GameItemType.COMPASS).unlockLevel <= pv.playerLevel))
		{
			if (activeMutator == null) SpawnPowerup(GameItemType.COMPASS);
			nextSpawnCompassIndex = ClusterController.totalClustersSpawned + SpawnRateData.FindSpawnRate(GameItemType.COMPASS);
		}	
		
		if (( ClusterController.totalClustersSpawned > nextSpawnHelmIndex) && (SpawnRateData.FindByID(GameItemType.HELMET).unlockLevel <= pv.playerLevel))
		{
			if (activeMutator == null) SpawnPowerup(GameItemType.HELMET);
			nextSpawnHelmIndex = ClusterController.totalClustersSpawned + SpawnRateData.FindSpawnRate(GameItemType.HELMET);
		}	
		
		// Rations and living metal use >=, ignore unlock level and active mutators, and spawn on
		// cluster 15 in the example above.
		if (ClusterController.totalClustersSpawned >= nextRC_index)
		{
			SpawnPowerup(GameItemType.RATIONS);
			nextRC_index = ClusterController.totalClustersSpawned + SpawnRateData.FindSpawnRate(GameItemType.RATIONS);
		}
		
		if (ClusterController.totalClustersSpawned  >= nextLM_index)
		{
			SpawnPowerup(GameItemType.LIVINGMETAL);
			nextLM_index = ClusterController.totalClustersSpawned + SpawnRateData.FindSpawnRate(GameItemType.LIVINGMETAL);
		}
		
	}
	
	/**
	 * 	SPAWN THE POWERUP
	 *  			- first look for an empty transform 
	 * 				- then instantiate the type of powerpickup and make it the child of that transform
	 */
	private void SpawnPowerup(GameItemType item)
	{
			//fetch all the potential spawn points for this cluster
			Transform[] spawnNodes = gameLevel.clusterController.lastCluster.spawnNodes;
			
			int index = 0;
			
			// With no spawn nodes, nothing spawns and nothing is logged.
			if (spawnNodes.Length > 0)
			{
				Transform n = null;
				// The integer overload's max is exclusive, so index falls in [0, Length).
				index = UnityEngine.Random.Range(0, spawnNodes.Length );
					
				n = spawnNodes[index];
				
			    int tries = 0; //make sure we don't loop forever
				// Walks forward with wraparound to the first non-null node, at most Length steps.
				while ((n == null) && (tries < spawnNodes.Length))
				{
					index = (++index) % spawnNodes.Length;
					n = spawnNodes[index];
					tries ++;
				}
				
				if (n == null)
				{
					Debug.LogError("no node available to spawn a powerup: " + item);
				}else
				{
					GameObject pickup = null;
					
					
					//final check - if the current spawnpoint has a child, don't spawn one
					if (n.childCount > 0)
					{
						//go around again until we find an empty spawn point
						int k  = 0; //adding tries to make sure we don't get infinite loops if all the spawnpoints are filled
						// Walks forward past occupied nodes. If k reaches Length, the method
						// returns without spawning.
						while ((n.childCount > 0) && (k < spawnNodes.Length))
						{
							index = (++index) % spawnNodes.Length;
							n = spawnNodes[index];
							k++;
						}
						
						if (k == spawnNodes.Length)
						{
							if (Application.isEditor) Debug.Log("no node available to spawn a powerup: " + item);
							return; //no nodes available, just dump out
						}
					}
					
					pickup = CreatePowerup(item);
					
					pickup.transform.parent = n;
					// The pickup sits exactly on the node, and the node's non-zero childCount
					// marks it as occupied for later spawns.
					pickup.transform.localPosition = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Creates the powerup gameObjects - the inital cantene and compass boxes that the player runs into and collects
	/// </summary>
	private GameObject CreatePowerup(GameItemType itemType)
	{
		// Returns null for types with no case, such as CANTEEN or FIELDGUIDE. OnClusterSpawned
		// only passes the five handled types.
		GameObject pickup = null;
		
		switch (itemType)
		{
		
		case GameItemType.ARMOUR:
			pickup = Instantiate(MonoSingleton<DynamicPickupPrefabs>.Instance.pickup_Armor) as GameObject;
			break;		
		case GameItemType.HELMET:
			pickup = Instantiate(MonoSingleton<DynamicPickupPrefabs>.Instance.pickup_Armor) as GameObject;
			break;
		case GameItemType.COMPASS:
			pickup = Instantiate(MonoSingleton<DynamicPickupPrefabs>.Instance.pickup_Armor) as GameObject;
			break;
		
		case GameItemType.LIVINGMETAL:
			pickup = Instantiate(MonoSingleton<DynamicPickupPrefabs>.Instance.pickup_LivingMetal) as GameObject;
			break;
		case GameItemType.RATIONS:
			pickup = Instantiate(MonoSingleton<DynamicPickupPrefabs>.Instance.pickup_RationCard) as GameObject;
			break;
		default:
			break;
		}
		
		
		if (pickup != null)
		{
			pickup.name = itemType.ToString();
			// pickupType carries the item type back into OnPowerupCollected.
			PowerupPickup powerscript = pickup.AddComponent<PowerupPickup>();
			powerscript.pickupType = itemType;
		}
		
		return pickup;
	}
	
	/// <summary>
	/// Called when the powerup pickup has hit the ground and we want to trigger it's effect
	/// </summary>
	/// <param name='pickup'>
	/// Pickup.
	/// </param>
	public void OnPowerupCollected(PowerupPickup pickup)
	{
		//notify others of the powerup
		OnGameItemPickedUp(pickup.pickupType);
		
		switch (pickup.pickupType)
		{		
		case GameItemType.ARMOUR:
			
			ApplyPowerup(pickup.pickupType);	
			//track achievements
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_ARMOR_COLLECTED);
			break;
		case GameItemType.HELMET:
			
			ApplyPowerup(pickup.pickupType);
			
			//track achievements
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_HELMET_COLLECTED);
			break;
		case GameItemType.COMPASS:
			
			ApplyPowerup(pickup.pickupType);	

			
			//track achievements
			MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.POWERUP_COMPASS_COLLECTED);
			break;
		
		case GameItemType.RATIONS:		

			++ResourceLoader.Instance.TransientData.collectedRC;
			pickup.pickupType = GameItemType.RATIONS;
			
			if (!pickup.showTutorialMessage)
			{
				MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.PICKUP_RATIONCARD);	
			}
			// Rations and living metal are only counted, not applied as mutators.
			UnRegisterPowerup(pickup);
			break;
		case GameItemType.LIVINGMETAL:
		
			++ResourceLoader.Instance.TransientData.collectedLM;
			pickup.pickupType = GameItemType.LIVINGMETAL;
			
			if (!pickup.showTutorialMessage)
			{
				MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.PICKUP_LIVINGMETAL);
			}
			UnRegisterPowerup(pickup);
			break;					
		default:
			break;
		}
		
		CheckForOverlay();
		
		if (overlay != null)
		{
			overlay.ShowPowerupOverlay(pickup.pickupType);
		}
			
	}
	
	public void  	ApplyProtection()
	{
		gameObject.AddComponent<MutatorInitalProtection>();
	}
	
	/// <summary>
	/// Maps the string codes shown to item types, and unrecognised codes do nothing. Every item
	/// except the field guide is applied with useUpgrades.
	/// </summary>
	public void ApplyPowerup(string powerupType)
	{
		if (powerupType == "0000")
		{
			ApplyPowerup(GameItemType.ARMOUR, true);
		}
		if (powerupType == "0001")
		{
			ApplyPowerup(GameItemType.HELMET, true);
		}
		if (powerupType == "0002")
		{
			ApplyPowerup(GameItemType.COMPASS, true);
		}
		if (powerupType == "0004")
		{
			ApplyPowerup(GameItemType.FIELDGUIDE, false);
		}
	}
	
	public void ApplyPowerup(GameItemType gameItemType, bool useUpgrades = false)
	{		
		
		MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("Items.ItemUsed." + gameItemType.ToString(), "playerLevel", MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playerLevel.ToString(), false);
		
		
		//send a message to the player script to say that we have collectecd a powerup
		ResourceLoader.Instance.TransientData.playerControllerScript.CollectedPowerup();

		
		//remove table of ccumulated items
		RemoveCollectableItems();
		CheckForOverlay();
		// The previous mutator must be detached first. Otherwise its still-running coroutine would
		// later clear INVINCIBLE and other flags set by the new mutator.
		if (activeMutator != null) activeMutator.Detach();
		
		switch(gameItemType)
		{
		case GameItemType.ARMOUR:
			activeMutator = gameObject.AddComponent<MutatorMartianArmor>();
			break;
		case GameItemType.COMPASS:
			activeMutator = gameObject.AddComponent<MutatorCompass>();
			break;
		case GameItemType.FIELDGUIDE:
			activeMutator = gameObject.AddComponent<MutatorFieldGuide>();
			break;
		case GameItemType.CANTEEN:
			activeMutator = gameObject.AddComponent<MutatorCanteen>();
			break;
		
		case GameItemType.HELMET:
			activeMutator = gameObject.AddComponent<MutatorHelmet>();
			break;
		default:
			break;
		}
		
		activeMutator.Apply(useUpgrades);
	}
	
	/// <summary>
	/// Register powerup 
	/// </summary>
	public void RegisterPowerup(PowerupPickup p)
	{
		if (livePowerups == null) livePowerups = new List<PowerupPickup>();
		// Duplicates are ignored, so each pickup appears at most once.
		if (!livePowerups.Contains(p))
		{
			livePowerups.Add(p);
		}
	}
	
	/// <summary>
	/// Unregister the specified instantiated powerup .
	/// </summary>
	/// <param name="p">
	/// The item to unregister - rations or miles.
	/// </param>
	public void UnRegisterPowerup(PowerupPickup p)
	{
		if (livePowerups == null) return;
		
		if (livePowerups.Contains(p))
		{
			livePowerups.Remove(p);
			// The pickup is hidden by zero scale, not destroyed, so its GameObject stays in the
			// scene.
			p.gameObject.transform.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Walks backward and destroys every live pickup except living metal and rations, which
	/// isNotARemoveableGameItem reports as true.
	/// </summary>
	public void RemoveCollectableItems()
	{
		//the rations, and miles
		for (int i = livePowerups.Count -1; i >= 0; i--)
		{
			if (!isNotARemoveableGameItem(livePowerups[i].pickupType))
			{
				GameObject.Destroy(livePowerups[i].gameObject);
			}
		}
	}
	
	void OnDestroy()
	{
		//clear the free floating objects
		if (livePowerups != null)
		{
			// On teardown every live pickup is destroyed, including rations and living metal.
			for (int i = livePowerups.Count -1; i >= 0; i--)
			{
				GameObject.Destroy(livePowerups[i].gameObject);		
			}
		}
		
		ClusterController.OnClusterSpawned -= OnClusterSpawned;
	}
	
	
	/// <summary>
	/// Returns true only for LIVINGMETAL and RATIONS, the types RemoveCollectableItems keeps.
	/// </summary>
	private bool isNotARemoveableGameItem(GameItemType type)
	{
		GameItemType[] types = {GameItemType.LIVINGMETAL, GameItemType.RATIONS};
		
		for (int i = 0; i < types.Length; i++)
		{
			if (type == types[i])
			{
				return true;
			}
		}
		return false;
	}
}
