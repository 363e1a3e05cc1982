/*
 * Serializable rank list with lookup by level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Ranks
{
	public List<Rank> playerRanks = new List<Rank>();

	public Rank GetRank(int level) {
		var index = 0;
		// Keeps the last match: unlock levels 1, 5 and 10 at level 7 give the second rank.
		for(int i=0; i < playerRanks.Count; i++) {
			if(playerRanks[i].unlockLevel <= level) {
				index = i;
			}
		}
		
		return playerRanks[index];
	}
}
