/*
 * Tallies items by type name. Add(GameItem) forwards the item's type, and Add either bumps that
 * name's entry or appends a new one at 1.
 */
using System;
using System.Collections.Generic;

// item name -> count, as a list so that XmlSerializer can save it
[Serializable]
public class ItemIdItemCountKVPDict
{
	public List<ItemIdItemCount> ItemList = new List<ItemIdItemCount>();

	public void Add(GameItem gameItem)
	{
		Add(gameItem.gameItemType);
	}

	public void Add(GameItemType gameItemType)
	{
		string name = gameItemType.ToString();
		// Linear scan; adding the same type twice leaves one entry with a count of 2.
		foreach (ItemIdItemCount itemCount in ItemList)
		{
			if (itemCount.ItemName == name)
			{
				itemCount.ItemCount++;
				return;
			}
		}
		ItemIdItemCount newItem = new ItemIdItemCount();
		newItem.ItemName = name;
		newItem.ItemCount = 1;
		ItemList.Add(newItem);
	}

	public void Clear()
	{
		ItemList.Clear();
	}
}
