/*
 * Serializable reward: rations and victisite amounts, a locked flag and a short id.
 */
using System;

[Serializable]
public class Reward
{
	public string itemIndexShort;
	public bool locked;
	public int rations;
	public int victisite;
}
