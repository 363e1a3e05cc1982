/*
 * Serializable record of public fields for one uniform: id, texts, unlock level, two costs, state,
 * type and order.
 */
using System;

[Serializable]
public class Uniform
{
	public int id;
	public string itemName;
	public string desription;
	public string unlockDescription;
	public int unlockLevel;
	public int lmCost;
	public int rcCost;
	public bool unlocked;
	public UniformType uniformType;
	public int displayOrder;
	public CurrencyTypeEnum currencyType;
}
