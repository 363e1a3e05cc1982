using UnityEngine;

// "DebugLevel": level 1 as the editor plays it, DebugLevel in place of LevelProxy (its buttons show on a four-finger touch),
// DebugCharacterInput's buttons and DebugInfoLoader; the objects "Load" keeps, if no earlier scene made them, and the store's art placeholders.
// "DEBUGINFO": DebugWaterMark with the shipped debug text (Resources/DebugInfo.txt).
public static class DebugScenes
{
	public static void Register()
	{
		Engine.RegisterScene("DebugLevel", Level);
		Engine.RegisterScene("DEBUGINFO", Info);
	}

	static void Level()
	{
		if (GameObject.Find("Persistent") == null) {
			LoadScene.Overlay();
			LoadScene.Persistent();
		}
		StoreScreen.Assets();
		LevelScenes.Level1();
		GameObject debug = new GameObject("Debug");
		debug.AddComponent<DebugLevel>();
		debug.AddComponent<DebugCharacterInput>().showGUI = true;
		debug.AddComponent<DebugInfoLoader>();
	}

	static void Info()
	{
		DebugWaterMark mark = new GameObject("DebugWaterMark").AddComponent<DebugWaterMark>();
		mark.debugLabel = Make.Label(mark.gameObject, "DebugInfo", "");
		mark.debugInfoData = (TextAsset)Resources.Load("DebugInfo");
	}
}
