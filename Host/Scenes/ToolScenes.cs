using UnityEngine;

// The XML data tools, each alone in its scene as the editor plays it: "ItemCreatorPurchases" and "LevelCreatorXML".
public static class ToolScenes
{
	public static void ItemCreator() { new GameObject("ItemCreatorPurchases").AddComponent<ItemCreatorPurchases>(); }

	public static void LevelCreator() { new GameObject("LevelCreatorXML").AddComponent<LevelCreatorXML>(); }
}
