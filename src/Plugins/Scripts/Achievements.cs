/*
 * Keeps per-level achievement lists and a CURRENT list that refers to one of them. It also copies
 * cached system achievement counts onto system achievements whose collection ID matches.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Achievements {

	public  List<Achievement> CURRENT = new List<Achievement>();
	
	//Level 1 Achievements
	public  List<Achievement> collection = new List<Achievement>();
	
	//Level 2
	public  List<Achievement> level_2 = new List<Achievement>();

	//System Wide Achievements
	public List<Achievement> systemAchievements = new List<Achievement>();

	public void SetLevel(string level) {
		// Level "3" leaves CURRENT unchanged. Any unknown level falls back to the level 1
		// collection.
		switch(level) {
		case "1":
			CURRENT = collection;
			break;
		case "2":
			CURRENT = level_2;
			break;
		case "3":
			break;
		default:
			CURRENT = collection;
			break;
		}
	
	}

	public List<Achievement> GetAchievements(string level) {
		switch(level) {
		case "1":
			return collection;
		case "2":
			return level_2;
		case "3":
			break;
		}

		return collection;
	}


	public void updateSystemAchievementProgress() {
		
		// Each system achievement takes the count of the first cached entry with a matching
		// CollectionID. Achievements with no match keep their count.
		foreach(Achievement ac in systemAchievements) {
			foreach(CurrentAchievement ca in MonoSingleton<ResourceLoader>.Instance.CachedAchievementProgress.currentSystemAchievements) {
				if(ca.CollectionID == ac.collectionID) {
					ac.collectionCount = ca.CollectionCount;
					break;
				}
			}
		}
	}

	
}
