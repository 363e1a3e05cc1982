using System;
using UnityEngine;

// The cluster package scenes: each a root named as its scene with a ClusterSequence (exitOptions: the packages that may follow) and its cluster prefabs
// (their obstacles: Obstacles.cs).
public static class Clusters
{
	public const float Length = 20f;

	public static void Register()
	{
		Package("Level_1_Tutorial", false, new[] { "Level_1_Start" },
			() => Cluster("tutorial_move", ClusterObjectEvents.SPAWN_CLUSTER, TutorialType.MOVE),
			() => Obstacles.TutorialJump(Cluster("tutorial_jump", ClusterObjectEvents.SPAWN_CLUSTER, TutorialType.ACTION_JUMP)),
			() => Obstacles.TutorialSlide(Cluster("tutorial_slide", ClusterObjectEvents.SPAWN_CLUSTER, TutorialType.ACTION_SLIDE)),
			() => Obstacles.TutorialCrates(Cluster("tutorial_crates", ClusterObjectEvents.SPAWN_CLUSTER, TutorialType.PICKUPS_RATIONS, TutorialType.PICKUPS_LIVINGMETAL)),
			() => Cluster("tutorial_end", ClusterObjectEvents.TUTORIAL_END, TutorialType.MULTIPLIER_INFO));
		Package("Level_1_Start", false, new[] { "Level_1_Trenches" },
			() => Cluster("start_trench", ClusterObjectEvents.SPAWN_CLUSTER),
			() => Cluster("start_record", ClusterObjectEvents.RECORD_DISTANCE));
		Package("Level_1_Trenches", true, new[] { "Level_1_NoMansLand" },
			() => Obstacles.TrenchA(Cluster("trench_a", ClusterObjectEvents.SPAWN_CLUSTER)),
			() => Obstacles.TrenchB(Cluster("trench_b", ClusterObjectEvents.SPAWN_CLUSTER)),
			() => Obstacles.TrenchC(Cluster("trench_c", ClusterObjectEvents.SPAWN_CLUSTER)));
		Package("Level_1_NoMansLand", true, new[] { "Level_1_Trenches" },
			() => Obstacles.NoMansLandA(Cluster("nomansland_a", ClusterObjectEvents.SPAWN_CLUSTER)),
			() => Obstacles.NoMansLandB(Cluster("nomansland_b", ClusterObjectEvents.SPAWN_CLUSTER)));
		Package("Level_2_Start", false, new[] { "Level_2_Forest" },
			() => Cluster("forest_start", ClusterObjectEvents.SPAWN_CLUSTER),
			() => Cluster("forest_record", ClusterObjectEvents.RECORD_DISTANCE));
		Package("Level_2_Forest", true, new[] { "Level_2_Chase" },
			() => Obstacles.ForestA(Cluster("forest_a", ClusterObjectEvents.SPAWN_CLUSTER)),
			() => Obstacles.ForestB(Cluster("forest_b", ClusterObjectEvents.SPAWN_CLUSTER)));
		Package("Level_2_Chase", true, new[] { "Level_2_Forest" },
			() => Obstacles.ChaseA(Cluster("chase_a", ClusterObjectEvents.SPAWN_CLUSTER)),
			() => Obstacles.ChaseB(Cluster("chase_b", ClusterObjectEvents.SPAWN_CLUSTER)));
	}

	// A package scene: its clusters in order on the spawn stack; a fixed one refills with the same order, a random one with 4 to 6 random clusters.
	static void Package(string name, bool randomize, string[] exits, params Func<ClusterObject>[] clusters)
	{
		Engine.RegisterScene(name, () => {
			ClusterSequence sequence = new GameObject(name).AddComponent<ClusterSequence>();
			sequence.exitOptions = exits;
			sequence.randomize = randomize;
			sequence.clusterObjects = Array.ConvertAll(clusters, c => c());
			for (int i = 0; i < clusters.Length; i++)
				sequence.clusterObjectSpawnStack.Add(i);
			sequence.minCount = randomize ? 4 : clusters.Length;
			sequence.maxCount = randomize ? 7 : clusters.Length;
		});
	}

	// A cluster prefab: 20 m of ground (20 m wide) on the ground layer, connectors at both ends, the player's spawn, crate nodes in the centre lane,
	// its ClusterTrigger half way along, and a TutorialEventMessage trigger for each tutorial before it.
	public static ClusterObject Cluster(string name, ClusterObjectEvents trigger, params TutorialType[] tutorials)
	{
		GameObject root = Engine.NewPrefab(name);
		BoxCollider ground = Make.Add<BoxCollider>(root, "Ground");
		ground.gameObject.layer = Prefabs.GroundLayer;
		ground.size = new Vector3(Length, 1f, Length);
		ground.center = new Vector3(0f, -0.5f, Length / 2f);
		ClusterObject cluster = root.AddComponent<ClusterObject>();
		cluster.connectorIn = Make.Child(root, "connectorIn").transform;
		cluster.connectorOut = Make.Child(root, "connectorOut").transform;
		cluster.connectorOut.localPosition = new Vector3(0f, 0f, Length);
		cluster.playerSpawn = Make.Child(root, "playerSpawn").transform;
		cluster.playerSpawn.localPosition = new Vector3(0f, 0f, 2f);
		cluster.spawnNodes = new Transform[3];
		for (int i = 0; i < 3; i++) {
			cluster.spawnNodes[i] = Make.Child(root, "spawnNode_" + (i + 1)).transform;
			cluster.spawnNodes[i].localPosition = new Vector3(0f, 0f, 4f + 5f * i);
		}
		Trigger(root, trigger.ToString(), Length / 2f).AddComponent<ClusterTrigger>().triggerType = trigger;
		for (int i = 0; i < tutorials.Length; i++)
			Trigger(root, "tutorial_" + tutorials[i], 4f + 4f * i).AddComponent<TutorialEventMessage>().tutorialType = tutorials[i];
		Dressing.Cluster(cluster);
		return cluster;
	}

	// A trigger across the cluster's width at z.
	public static GameObject Trigger(GameObject root, string name, float z)
	{
		BoxCollider box = Make.Add<BoxCollider>(root, name);
		box.isTrigger = true;
		box.size = new Vector3(Length, 4f, 1f);
		box.center = new Vector3(0f, 2f, 0f);
		box.transform.localPosition = new Vector3(0f, 0f, z);
		return box.gameObject;
	}
}
