using UnityEngine;

// The scene dressing: components no code calls, each put (placeholder art) where the scene it belongs to runs it; one builder a scene,
// called by that scene's builder once its own objects are made.
public static class Dressing
{
	public const int TileLayer = 9;

	// "Load"'s kept objects: AppRestartDetector (once a start) and the prefabs' dressing; the helmets' ring material pans (PowerupEffectPanner).
	public static void Persistent(GameObject root)
	{
		Make.Add<AppRestartDetector>(root, "AppRestartDetector");
		DynamicLevelPrefabs level = root.GetComponentInChildren<DynamicLevelPrefabs>();
		Gus(level.gus);
		Camera(level);
		DynamicPickupPrefabs pickups = root.GetComponentInChildren<DynamicPickupPrefabs>();
		foreach (GameObject helmet in new[] { pickups.attachment_helmet_forward, pickups.attachment_helmet_reverse })
			helmet.AddComponent<PowerupEffectPanner>().matrings = helmet.renderer.material;
	}

	// Gus's placeholder run clip (the Running state's, weighted by run_speed): footsteps (GusSounds) and AllowJumpFromSlide (GusAnimationController) as its events.
	static void Gus(GameObject gus)
	{
		AnimationClip run = new AnimationClip { name = "run", length = 0.8f, loop = true };
		run.AddEvent(new AnimationEvent { functionName = "PlayFootStepLeft", time = 0.2f });
		run.AddEvent(new AnimationEvent { functionName = "PlayFootStepRight", time = 0.6f });
		run.AddEvent(new AnimationEvent { functionName = "AllowJumpFromSlide", time = 0.7f });
		gus.GetComponent<Animator>().SetClip("Base Layer.Running", run, "run_speed");
	}

	// The game camera's effects: flare and vignette (CameraVignetteQuality), the fade from black as it comes in (CameraFader, its proxy
	// eased down from 100), the dirt splats (PlayerDirtSplats, also DynamicLevelPrefabs' hudEffect_DirtSplat).
	static void Camera(DynamicLevelPrefabs level)
	{
		GameObject effects = level.gameCamera.cameraEffectsContainer = Make.Child(level.gameCamera.gameObject, "CameraEffects");
		CameraVignetteQuality quality = effects.AddComponent<CameraVignetteQuality>();
		quality.flare = Make.Child(effects, "LensFlare");
		quality.vignette = Make.Add<GUITexture>(effects, "Vignette").gameObject;
		CameraFader fader = effects.AddComponent<CameraFader>();
		fader.fadeTexture = Make.Add<GUITexture>(effects, "Fade");
		fader.faderProxy = Make.Child(effects, "FaderProxy").transform;
		TweenPosition ease = fader.faderProxy.gameObject.AddComponent<TweenPosition>();
		ease.from = Vector3.up * 100f;
		PlayerDirtSplats dirt = level.hudEffect_DirtSplat = level.gameCamera.dirtEffect = Make.Add<PlayerDirtSplats>(effects, "DirtSplats");
		dirt.particles = dirt.gameObject.AddComponent<ParticleSystem>();
	}

	// The menu: an arrow pulsing beside Start (AnchorPulser); the store's uniforms list snaps to a row when the pointer is released (DragPanelSnap).
	public static void Menu(GameObject root)
	{
		AnchorPulser arrow = Make.Sprite(root.transform.FindChild("MainMenu").gameObject, "StartArrow", "arrow").gameObject.AddComponent<AnchorPulser>();
		arrow.anchor = arrow.gameObject.AddComponent<UIAnchor>();
		arrow.startPos = new Vector2(0.3f, 0f);
		arrow.endPos = new Vector2(0.35f, 0f);
		DragPanelSnap snap = root.transform.FindChild("StoreScreen/UniformsTab/UniformsGrid").gameObject.AddComponent<DragPanelSnap>();
		snap.direction = DragPanelSnap.snapDir.vertical;
		snap.snapSize = 185f;
	}

	// The run's HUD: the frame rate (HUDFPS), shown while the debug menu is on.
	public static void GameEndless(GameObject root)
	{
		HUDFPS fps = Make.Add<HUDFPS>(root.transform.FindChild("InGameUI").gameObject, "FPS");
		fps.fpsLabel = fps.gameObject.AddComponent<UILabel>();
	}

	// A level's scenery, kept with its root: RequiredLevelObjects (the windmill's sails turning (Rotator), drifting smoke (TextureOffsetPusher),
	// a machine gun nest (RandomMachineFire), the Martian gas ahead of Gus (MutatorMartianGas, its MartianGasEmitter prefab)); ruins kept
	// on fast devices (QualityTest, ObjectQuality); a wreck riding the cluster it stands on (ClusterReparent, ClusterReparentTrigger);
	// a chase off the track; SkyboxSettings on the skybox.
	public static void Level(GameObject root)
	{
		GameObject required = Make.Child(root, "RequiredLevelObjects");
		required.AddComponent<RequiredLevelObjects>();
		Make.Add<Rotator>(Make.Child(required, "Windmill"), "Sails");
		TextureOffsetPusher smoke = Make.Add<MeshRenderer>(required, "Smoke").gameObject.AddComponent<TextureOffsetPusher>();
		smoke.animate = true;
		RandomMachineFire gun = Make.Add<AudioSource>(required, "MachineGun").gameObject.AddComponent<RandomMachineFire>();
		gun.audioSource = gun.GetComponent<AudioSource>();
		gun.sounds = new[] { new AudioClip { name = "snd_mg_burst_1", length = 0.6f }, new AudioClip { name = "snd_mg_burst_2", length = 0.9f } };
		gun.particles = Make.Child(gun.gameObject, "MuzzleFlash");
		MutatorMartianGas gas = Make.Add<MutatorMartianGas>(required, "MutatorMartianGas");
		gas.martian_gas = Engine.NewPrefab("MartianGas");
		gas.martian_gas.AddComponent<MartianGasEmitter>();
		required.transform.localPosition = new Vector3(-30f, 0f, 100f);
		GameObject ruins = Make.Child(root, "Ruins");
		ruins.AddComponent<QualityTest>();
		ObjectQuality quality = ruins.AddComponent<ObjectQuality>();
		quality.objects = new[] { Make.Child(ruins, "Fires") };
		quality.renderers = new[] { Make.Add<MeshRenderer>(ruins, "Rubble") };
		Wreck(root);
		Chase(root);
		LevelTheme theme = root.GetComponent<LevelTheme>();
		theme.skybox.AddComponent<SkyboxSettings>().fogcolor = theme.fogcolor;
	}

	// A wreck on the first cluster: its ground sensor meets the cluster's ground (ClusterParent) and ClusterReparent makes it the cluster's child.
	static void Wreck(GameObject root)
	{
		GameObject wreck = Make.Child(root, "Wreck");
		wreck.AddComponent<Rigidbody>().isKinematic = true;
		wreck.AddComponent<ClusterReparent>();
		BoxCollider sensor = Make.Add<BoxCollider>(wreck, "GroundSensor");
		sensor.isTrigger = true;
		sensor.size = new Vector3(1f, 0.4f, 1f);
		sensor.gameObject.AddComponent<ClusterReparentTrigger>().clusterReparentTriggers = new ClusterReparentTrigger[0];
		wreck.transform.position = new Vector3(7f, 0f, 12f);
	}

	// Off to the side on its own track (TileLayer): a soldier runs (PlayerMotor) and jumps once grounded, a Martian flies after him (EnemyMotor)
	// with its catch zone (TriggerFollower), and a camera rig follows the soldier (SmoothCam).
	static void Chase(GameObject root)
	{
		LayerMask.SetLayerName(TileLayer, "TileLayer");
		GameObject chase = Make.Child(root, "Chase");
		BoxCollider track = Make.Add<BoxCollider>(chase, "Track");
		track.gameObject.layer = TileLayer;
		track.size = new Vector3(4f, 1f, 20000f);
		track.center = new Vector3(0f, -0.5f, 10000f);
		PlayerMotor soldier = Body<PlayerMotor>(chase, "Soldier", 20f);
		soldier.allowInput = soldier.doJump = true;
		soldier.jumpVel = 0.4f;
		soldier.speedZ = 10f;
		EnemyMotor martian = Body<EnemyMotor>(chase, "Martian", 0f);
		martian.rigidbody.useGravity = false;
		martian.allowMovement = true;
		martian.targetRB = soldier.rigidbody;
		TriggerFollower follower = chase.AddComponent<TriggerFollower>();
		follower.followTarget = martian.gameObject;
		BoxCollider catchZone = Make.Add<BoxCollider>(chase, "CatchZone");
		catchZone.isTrigger = true;
		catchZone.size = Vector3.one * 3f;
		follower.trigger = catchZone.gameObject;
		SmoothCam cam = Make.Add<SmoothCam>(chase, "ChaseCam");
		cam.target = soldier.transform;
		cam.dist = 8f;
		cam.height = 3f;
		cam.hDamp = 2f;
		cam.rDamp = 3f;
		chase.transform.localPosition = new Vector3(-40f, 0f, 0f);
	}

	// A rigid body standing on the track at z, its collider a metre above its pivot (where the motors' ground ray looks).
	static T Body<T>(GameObject chase, string name, float z) where T : Component
	{
		T motor = Make.Add<T>(chase, name);
		motor.transform.localPosition = new Vector3(0f, -1f, z);
		motor.gameObject.AddComponent<Rigidbody>();
		motor.gameObject.AddComponent<BoxCollider>().center = new Vector3(0f, 1.5f, 0f);
		return motor;
	}

	// A cluster's ground tagged "ground" with its ClusterParent; ruins of terrain whose mesh colliders BoxTerain removes; debris turned at
	// random (RandomRotation) whose art's Animation RemoveComponent takes off.
	public static void Cluster(ClusterObject cluster)
	{
		GameObject ground = cluster.transform.FindChild("Ground").gameObject;
		ground.tag = "ground";
		ground.AddComponent<ClusterParent>().clusterTransform = cluster.transform;
		GameObject terrain = Make.Child(cluster.gameObject, "Terrain");
		terrain.AddComponent<BoxTerain>();
		Make.Add<MeshCollider>(terrain, "terrain_mesh");
		terrain.transform.localPosition = new Vector3(-9f, 0f, 10f);
		GameObject debris = Make.Child(cluster.gameObject, "Debris");
		debris.transform.localPosition = new Vector3(8f, 0f, 15f);
		debris.AddComponent<RandomRotation>();
		debris.AddComponent<Animation>();
		debris.AddComponent<RemoveComponent>().componentToRemove = "Animation";
	}
}
