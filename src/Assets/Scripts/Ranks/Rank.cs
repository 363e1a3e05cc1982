/*
 * Serializable plain record: a name, a RankType and an int unlockLevel.
 */
using System;

[System.Serializable]
public class Rank
{
	public string rankName;
	public RankType rankType;
	public int unlockLevel;
}
