/*
 * Serializable holder of powerup and upgrade item lists. When upgrades is empty, it is filled on
 * request from powerups with itemUpgrade set.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class GameItems
{
	public List<GameItem> powerups = new List<GameItem>();
	public List<GameItem> upgrades = new List<GameItem>();

	public List<GameItem> GetUpgradableItems()
	{
		if (upgrades.Count == 0)
		{
			foreach (var item in powerups)
			{
				if (item.itemUpgrade)
					upgrades.Add(item);
			}
		}
		return upgrades;
	}

	public List<GameItem> GetUpgradableItemsSorted()
	{
		// Sorting a copy by displayOrder leaves the stored upgrades list in its original order.
		List<GameItem> upgrades = new List<GameItem>(GetUpgradableItems());

		upgrades.Sort( (item1, item2) => {
			return item1.displayOrder.CompareTo(item2.displayOrder);
		});

		return upgrades;
	}
}
