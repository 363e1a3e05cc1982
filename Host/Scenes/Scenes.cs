/*
 * Registers each scene name with the builder Engine runs when that scene loads, then lets Clusters
 * and DebugScenes register theirs.
 */
using UnityEngine;

// Every scene the scripts load, by name, built in code when loaded.
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Load", LoadScene.Build);
		Engine.RegisterScene("Menu", MenuScene.Build);
		Engine.RegisterScene("ItemCreatorPurchases", ToolScenes.ItemCreator);
		Engine.RegisterScene("LevelCreatorXML", ToolScenes.LevelCreator);
		// Both intro scenes share one builder and differ only in the level string passed.
		Engine.RegisterScene("Level_1_introcinematics", () => IntroScene.Build("1"));
		Engine.RegisterScene("Level_2_introcinematics", () => IntroScene.Build("2"));
		Engine.RegisterScene("GameEndless", GameEndlessScene.Build);
		Engine.RegisterScene("Level_1", LevelScenes.Level1);
		Engine.RegisterScene("Level_2", LevelScenes.Level2);
		Clusters.Register();
		DebugScenes.Register();
	}
}
