/*
 * Holds serialized gameplay tuning values and a table that maps distance thresholds to score
 * multipliers. Callers clear the table, add entries, then sort the keys.
 * GetDistanceMultiplierWithDistance sorts only when no sorted list exists yet, so
 * SortDistanceMultipliers must be called again after any later change to the table. The lookup
 * then walks the keys from the highest down and picks the smallest threshold that is still at or
 * above the distance travelled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplierInfo
{
	public float multiplier;
	public int index;
	public int fieldguideIndex;
	public float delta;
	public float nextLevelDelta;
}


[System.Serializable]
public class GameplayModifiers
{

	public int ContinueVariant = 1;
	
	public float multiplierDistance;
	public float multiplierLevelRC;
	public int multiplierSoldiers;
	public int multiplierCoup;
	
	public int Level2Unlock;
	
	public int startingLM = 0;
	public int startingRC = 0;
	public int defaultInputConfigStyle;
	
	public float stunDuration = 0;
	
	public int helmetProtectionCount;

	public bool level2Unlocked = false;
	public float spawnProtectionDuration = 0;
	
	private Dictionary<int, float> distanceMultipliers = new Dictionary<int, float>(); 
	
	public int cratePickupRewardRC;
	public int cratePickupRewardLM;
	
	List<int> keyListSorted;
	
	
	public List<string> defaultDistanceMultipliers;
	
	public void ClearDistanceModifiers()
	{
		distanceMultipliers.Clear();
	}
	
	public void AddDistanceMultiplier( int distance, float multiplier )
	{
		// Dictionary.Add throws an ArgumentException if the same distance is added twice.
		distanceMultipliers.Add( distance, multiplier );
	}

	public void SortDistanceMultipliers()
	{
		keyListSorted = new List<int>( distanceMultipliers.Keys );
		keyListSorted.Sort( delegate(int item1, int item2) { return item1.CompareTo(item2); });
	}
	
	public MultiplierInfo GetDistanceMultiplierWithDistance( int distanceTravelled )
	{
		MultiplierInfo info = new MultiplierInfo();
			
		info.multiplier = 1;
		info.index = 0;
		if( keyListSorted == null )
		{
			SortDistanceMultipliers();
		}
		
		// When the XP bonus is used, fieldguideStart is the lowest key index the search may reach.
		// When the bonus is unused it is zero, so every key can match.
		int fieldguideStart = (int)SpawnRateData.FindItemEffect( GameItemType.FIELDGUIDE );
		if(!MonoSingleton<ResourceLoader>.Instance.TransientData.usedXPBonus )
		{
			fieldguideStart = 0; 
		}
		info.fieldguideIndex = fieldguideStart; 
		
		// An empty table or a non-positive distance returns multiplier 1 and index 0.
		// fieldguideIndex is still filled in.
		if( distanceMultipliers.Count == 0 || distanceTravelled <= 0 )
		{
			return info;
		}
			
		// The highest threshold is the default result, so a distance beyond every key keeps the
		// last entry's multiplier.
		int lastKey = keyListSorted.Count-1;
		info.multiplier = distanceMultipliers[ keyListSorted[ lastKey ] ];
		info.index = lastKey;
		
		// Each key at or above the distance overwrites the result, and the first smaller key ends
		// the loop. Example with keys 100, 200 and 300 and a distance of 150: 300 matches, 200
		// matches, 100 breaks. The result is index 1, delta 1 - 1/3 ≈ 0.67, and nextLevelDelta
		// (150-100)/(200-100) = 0.5.
		for (int i = keyListSorted.Count-1; i >= fieldguideStart; --i)
		{
			
			int key = keyListSorted[i];
			float m = distanceMultipliers[key];
			
			if( distanceTravelled <= key )
			{
				info.multiplier = m;
				info.index = i;
				info.delta = 1 - (i / (float)keyListSorted.Count);
				if( i > 0)
				{
						if(MonoSingleton<ResourceLoader>.Instance.TransientData.usedXPBonus && i <= fieldguideStart)
						{
							info.nextLevelDelta = distanceTravelled / (float)key;
						}
						else
						{
							info.nextLevelDelta = (distanceTravelled - keyListSorted[i-1]) / (float)(key - keyListSorted[i-1]);
						}
				}
				else
				{
					info.nextLevelDelta = distanceTravelled / (float)key;
				}
			}
			else
			{
				break;
			}
		}
		
		return info;
	}
	
	public void NextContinueVariant()
	{
		// Cycles the variant through 0, 1 and 2.
		ContinueVariant = (ContinueVariant += 1) % 3;
	}
}
