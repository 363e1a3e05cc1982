/// <summary>
/// Static lookups over the powerups list in the cached GameItems held by ResourceLoader. Lookups by
/// GameItemType stop at the first match. Lookups by itemIndex scan the whole list and keep the last
/// match. Misses yield 0 or null. In the index lookups, a stored value of 0 cannot be told apart
/// from a miss. FindUnlocksAtLevel also changes the cached items by marking newly reached ones
/// unlocked.
/// </summary>
public static class SpawnRateData 
{		
	/// <summary>
	/// The first match wins, so any later powerup with the same type is never read.
	/// </summary>
	public static int FindSpawnRate ( GameItemType gameItemType )
	{
	    GameItems gameItems = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;
	 
	    for (int i = 0; i < gameItems.powerups.Count; i++)
	    {			
	        if (gameItems.powerups[i].gameItemType == gameItemType)
	        {
	            return gameItems.powerups[i].spawnRate;
	        }			
	    }
		
	    // Add a log so we know if we have no spawnrates for powerups defined
	    UnityEngine.Debug.LogError("Could not retrieve spawnrate for item: " + gameItemType);
	    return 0;
		
	}

    /// <summary>
    /// The loop never breaks, so when itemIndex values repeat, the last matching entry's spawnRate
    /// is returned.
    /// </summary>
    public static int FindSpawnRate ( int searchFor )
    {
    	int foundAmount = 0;

        GameItems gameItems = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;		
        for (int i = 0; i < gameItems.powerups.Count; i++)
        {			
            if (gameItems.powerups[i].itemIndex == searchFor)
            {
            	foundAmount = gameItems.powerups[i].spawnRate;
            }			
        }

        // Add a log so we know if we have no spawnrates for powerups defined
        if (foundAmount == 0)
        {
            // This log also fires when an item is found with spawnRate 0, because 0 also serves as
            // the not-found result.
            UnityEngine.Debug.Log("Could not retrieve spawnrate for item index " + searchFor);
        }
        return foundAmount;

    }

    /// <summary>
    /// As with the spawn rate lookup, the last match wins, and an unlock level of 0 triggers the
    /// same log as a miss.
    /// </summary>
    public static int FindUnlockLevel ( int searchFor )
    {
    	int foundAmount = 0;

        GameItems gameItems = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;		
        for (int i = 0; i < gameItems.powerups.Count; i++)
        {			
            if (gameItems.powerups[i].itemIndex == searchFor)
            {
            	foundAmount = gameItems.powerups[i].unlockLevel;
            }			
        }

        // Add a log so we know if we have no unlock levels for powerups defined
        if (foundAmount == 0)
        {
            UnityEngine.Debug.Log("Could not retrieve unlockLevel for item index " + searchFor);
        }
        return foundAmount;

    }

    /// <summary>
    /// Returns the element from the cached list itself, so changes to the result change the cache.
    /// Returns null when no type matches.
    /// </summary>
    public static GameItem FindByID ( GameItemType type )
    {        
        GameItems gameItems = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;     
        for (int i = 0; i < gameItems.powerups.Count; i++)
        {            
            if (gameItems.powerups[i].gameItemType == type)
            {
                return gameItems.powerups[i];
            }            
        }

        UnityEngine.Debug.Log("Could not find GameItem: " + type );
        return null;
    }    

    /// <summary>
    /// Returns only items whose unlockLevel exactly equals level and that were not already
    /// unlocked, and sets their unlocked flag in the cache. A repeat call with the same level
    /// returns an empty list. Jumping from level 3 to 5 never reports level 4 items.
    /// </summary>
    public static System.Collections.Generic.List<GameItem> FindUnlocksAtLevel( int level )
    {
        System.Collections.Generic.List<GameItem> newUnlocks = new System.Collections.Generic.List<GameItem>();
        GameItems gameItems = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;
        for (int i = 0; i < gameItems.powerups.Count; i++)
        {
            if (gameItems.powerups[i].unlockLevel == level)
            {
                UnityEngine.Debug.Log(gameItems.powerups[i].itemName + " : " + gameItems.powerups[i].unlocked);
                if (gameItems.powerups[i].unlocked == false)
                {
                    gameItems.powerups[i].unlocked = true;
                    UnityEngine.Debug.Log(gameItems.powerups[i].itemName + " unlocks at level " + level);
                    newUnlocks.Add(gameItems.powerups[i]);
                }
            }
        }
        return newUnlocks;
    }

    /// <summary>
    /// Indexes the item's effect array by the player's upgrade level for that type; for example,
    /// upgrade level 2 reads effect[2]. The item must exist, and effect must be longer than the
    /// upgrade level.
    /// </summary>
    public static float FindItemEffect ( GameItemType gType )
    {
        GameItem g = FindByID(gType);
        int level = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.upgradeLevels.GetUpgradeLevel(gType);
        return g.effect[level];
    }

    /// <summary>
    /// The type-based version of FindUnlockLevel: the first match wins, and a miss returns 0
    /// without a log.
    /// </summary>
    public static int FindUnlockLevel ( GameItemType gameItemType )
    {
        GameItems gameItems = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;

        for (int i = 0; i < gameItems.powerups.Count; i++)
        {
            if (gameItems.powerups[i].gameItemType == gameItemType)
            {
                return gameItems.powerups[i].unlockLevel;
            }
        }
        return 0;
    }
}
