/*
 * Holds the serializable achievement progress: for each level, a list of in-progress achievement
 * slots and a list of completed achievement ids, plus a separate pair of lists for system
 * achievements. Both lookup methods take a level key string, with "1", "2" and "3" mapping to the
 * numbered lists. Callers read and change the returned lists directly, so those changes land in
 * this object's fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One saved achievement slot: which achievement it is, how many items count toward it, and, for
/// system entries, the collected item kind that the entry is keyed by.
/// </summary>
[System.Serializable]
public class CurrentAchievement
{			
	[SerializeField] int id;
	[SerializeField] int collectionCount;
	[SerializeField] GameItemAchievementId collectionID;

	public GameItemAchievementId CollectionID 
	{  
		get { return collectionID; }
		set { collectionID = value; }
	}

	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	
	public int CollectionCount
	{
		get { return collectionCount;}
		set { collectionCount = value;}
	}
}

[System.Serializable]
public class AchievementProgress
{
	[SerializeField] public List<CurrentAchievement> currentAchievements = new List<CurrentAchievement>();
	[SerializeField] public List<CurrentAchievement> currentAchievements_2 = new List<CurrentAchievement>();
	[SerializeField] public List<CurrentAchievement> currentAchievements_3 = new List<CurrentAchievement>();	
	[SerializeField] public List<CurrentAchievement> currentSystemAchievements = new List<CurrentAchievement>();
	
	[SerializeField] public List<int> completedIds = new List<int> ();
	[SerializeField] public List<int> completedIds_2 = new List<int> ();
	[SerializeField] public List<int> completedIds_3 = new List<int> ();
	[SerializeField] public List<int> completedSystemAchievements = new List<int> ();
	
	/// <summary>
	/// Maps a level key to its completed-id list. "system" is accepted here, unlike in
	/// CurrentAchievements, and any other key returns null, so a caller that indexes or adds into
	/// the result throws for an unknown level.
	/// </summary>
	public List<int> CompletedIds(string level)
	{		
		if(level=="system")
			return completedSystemAchievements;
		else if(level=="1")
			return completedIds;
		else if (level == "2")
			return completedIds_2;
		else if (level == "3")
			return completedIds_3;
		else
			return null;
	}
	
	public List<CurrentAchievement> CurrentAchievements(string level)
	{
		if(level=="1")
		{
			// A level list with fewer than two entries gets two fresh slots appended, with ids 1
			// and 2 and zero counts, so callers may index [0] and [1]. For example, an empty list
			// becomes ids [1, 2], while a list holding one entry keeps that entry and grows to
			// three.
			if(currentAchievements.Count < 2) {
				for(int i = 0; i < 2; i++) {
					CurrentAchievement newAchievement = new CurrentAchievement();
					newAchievement.Id = i + 1;
					
					currentAchievements.Add(newAchievement);
				}
			}
			
			return currentAchievements;
		} else if (level == "2") {
			if(currentAchievements_2.Count < 2) {
				for(int i = 0; i < 2; i++) {
					CurrentAchievement newAchievement = new CurrentAchievement();
					newAchievement.Id = i + 1;
					
					currentAchievements_2.Add(newAchievement);
				}
			}
			
			return currentAchievements_2;
		
		}
		else if (level == "3")
		{
			if (currentAchievements_3.Count < 2)
			{
				for (int i = 0; i < 2; i++)
				{
					CurrentAchievement newAchievement = new CurrentAchievement();
					newAchievement.Id = i + 1;

					currentAchievements_3.Add(newAchievement);
				}
			}

			return currentAchievements_3;
			
		}
		else
			return null;
	}
	
	public void ClearCompletedIds() {
		this.completedIds.Clear();
		this.completedIds_2.Clear();
		this.completedIds_3.Clear();
		this.completedSystemAchievements.Clear();
	}
	
	public void ClearCurrentAchievements() {
		this.currentAchievements.Clear();
		this.currentAchievements_2.Clear();
		this.currentAchievements_3.Clear();
		this.currentSystemAchievements.Clear();
	}
	
	/// <summary>
	/// Empties only the two system lists and leaves progress on the numbered levels untouched.
	/// </summary>
	public void ClearSystemAchievements() {
		this.currentSystemAchievements.Clear();
		this.completedSystemAchievements.Clear();
	}
}
