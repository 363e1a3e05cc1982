/*
 * Serializable pair of an item name and its count.
 */
using System;

[Serializable]
public class ItemIdItemCount
{
	public string ItemName;
	public int ItemCount;
}
