using System.Collections.Generic;
using UnityEngine;

// "Level_1" and "Level_2": the level script (Level_1; LevelInfo for the forest chase) with its LevelCameraController, the ClusterController
// and its starting packages, the MutatorPowerupSpawner, the LevelTheme with its skybox and fog, and its GameSound ambience (faded out at the stage end).
public static class LevelScenes
{
	public static void Level1()
	{
		Level<Level_1>("Level_1", CameraMode.FORWARD, new Color(0.55f, 0.5f, 0.4f), new[] { "amb_trenches", "amb_artillery" }, "Level_1_Tutorial", "Level_1_Start");
	}

	public static void Level2()
	{
		Level<LevelInfo>("Level_2", CameraMode.REVERSED, new Color(0.3f, 0.4f, 0.35f), new[] { "amb_forest", "amb_spiders" }, "Level_2_Start");
	}

	static void Level<T>(string name, CameraMode camMode, Color fog, string[] sounds, params string[] packages) where T : AbstractGameLevel
	{
		GameObject root = new GameObject(name);
		T level = root.AddComponent<T>();
		level.camMode = camMode;
		level.clusterController = root.AddComponent<ClusterController>();
		level.clusterController.startingPackages = new List<string>(packages);
		level.clusterController.curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
		root.AddComponent<MutatorPowerupSpawner>().gameLevel = level;
		LevelTheme theme = root.AddComponent<LevelTheme>();
		theme.skybox = Prefabs.Skybox("skybox_" + name.ToLower());
		theme.fogMode = FogMode.Linear;
		theme.fogcolor = fog;
		foreach (string sound in sounds)
			Make.Source(root, sound, sound, true).gameObject.AddComponent<GameSound>().rootOnly = true;
		Dressing.Level(root);
	}
}
