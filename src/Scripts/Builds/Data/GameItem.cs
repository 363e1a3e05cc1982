/*
 * Serializable item definition: type, sprite, upgrade texts and costs, powerup and continue costs,
 * spawn rate, unlock level and state, display order and effect values.
 */
using System;

[Serializable]
public class GameItem
{
	public int itemIndex;
	public string itemName;
	public string itemSprite;
	public GameItemType gameItemType;
	public bool itemUpgrade;
	public string itemUpgradeDesc;
	public string unlockDescription;
	public int powerupCost;		//RC
	public int continueCost;	//LM
	public int spawnRate;
	public int unlockLevel;
	public bool unlocked;
	public int displayOrder;
	public int[] upgradeCosts;
	public float[] effect;
}
