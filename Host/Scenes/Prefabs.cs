/*
 * Fills the prefab fields of the persistent object's DynamicLevelPrefabs, DynamicPickupPrefabs and
 * DynamicSounds components with objects made in code. It also offers Crate and Skybox to other
 * builders. Fill first names layer 8 "Ground", which Gus's ground mask uses, then builds Gus, the
 * camera and the pickups. Each prefab comes from Engine.NewPrefab with the components and children
 * its scripts read. GusView, added to Gus, writes his position and state into a label every frame
 * and logs the sounds played.
 */
using System;
using System.Globalization;
using UnityEngine;

// The prefabs the run instantiates, put where the code looks for them (DynamicLevelPrefabs, DynamicPickupPrefabs in "Load"):
// Gus, the game camera, the stun vignette, the personal best indicator, the crates and powerup attachments, DynamicSounds' clips; and the skybox a LevelTheme holds.
public static class Prefabs
{
	/// <summary>
	/// Gus's ground mask is 1 &lt;&lt; 8 = 256, so ground objects must be on this layer.
	/// </summary>
	public const int GroundLayer = 8;

	public static void Fill(GameObject persistent)
	{
		LayerMask.SetLayerName(GroundLayer, "Ground");
		// The persistent object must already have children named DynamicLevelPrefabs,
		// DynamicPickupPrefabs and DynamicSounds with those components. FindChild returns null for
		// a missing name, and the GetComponent call then throws.
		DynamicLevelPrefabs level = persistent.transform.FindChild("DynamicLevelPrefabs").GetComponent<DynamicLevelPrefabs>();
		level.gus = Gus();
		level.gameCamera = GameCamera();
		level.hudEffect_Stunned = Engine.NewPrefab("StunnedVignette").AddComponent<StunnedVignette>();
		// The vignette's GUITexture is kept in its texture field, and GusView reads whether it is
		// enabled.
		level.hudEffect_Stunned.texture = level.hudEffect_Stunned.gameObject.AddComponent<GUITexture>();
		level.personal_best_indicator = Engine.NewPrefab("PersonalBestIndicator");
		Make.Child(level.personal_best_indicator, "Flag");
		Make.Label(level.personal_best_indicator, "Sign", "PERSONAL BEST");
		DynamicPickupPrefabs pickups = persistent.transform.FindChild("DynamicPickupPrefabs").GetComponent<DynamicPickupPrefabs>();
		pickups.pickup_Armor = Crate("crate_armour");
		pickups.pickup_RationCard = Crate("crate_rations");
		pickups.pickup_LivingMetal = Crate("crate_livingmetal");
		pickups.attachment_armor = Attachment("armour");
		pickups.attachment_helmet_forward = Attachment("helmet_forward");
		pickups.attachment_helmet_reverse = Attachment("helmet_reverse");
		pickups.attachment_compass = Attachment("compass");
		pickups.attachment_fieldguide = Attachment("fieldguide");
		DynamicSounds sounds = persistent.transform.FindChild("DynamicSounds").GetComponent<DynamicSounds>();
		sounds.compassEffect = Make.Clip("snd_compass");
		sounds.armourEffect = Make.Clip("snd_armour");
		sounds.helmetEffect = Make.Clip("snd_helmet");
	}

	// A crate (a prefab, or in a cluster: Obstacles.TutorialCrates): the trigger Gus runs into (MutatorPowerupSpawner adds the PowerupPickup that collects it) and its Marker.
	public static GameObject Crate(string name, GameObject parent = null)
	{
		// Without a parent the crate is a prefab of its own; with one it is an ordinary child, as
		// in a cluster.
		GameObject crate = parent == null ? Engine.NewPrefab(name) : Make.Child(parent, name);
		SphereCollider sphere = crate.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 1f;
		// The trigger sphere has radius 1 and is raised 0.5 above the crate's origin.
		sphere.center = new Vector3(0f, 0.5f, 0f);
		crate.AddComponent<Obstacles.Marker>().label = crate.AddComponent<UILabel>();
		return crate;
	}

	// A powerup's glow on Gus (its material pulses); the helmets' rings turn with a PowerupRingAnimator1.
	static GameObject Attachment(string name)
	{
		GameObject fx = Engine.NewPrefab("attachment_" + name);
		fx.AddComponent<MeshRenderer>();
		fx.AddComponent<UISprite>().spriteName = "fx_" + name;
		// Only helmet_forward and helmet_reverse get rings; armour, compass and fieldguide do not.
		// For example, "helmet_forward" gives the prefab attachment_helmet_forward with sprite
		// fx_helmet_forward and children ring_1 and ring_2.
		if (name.StartsWith("helmet"))
			fx.AddComponent<PowerupRingAnimator1>().rings = new[] { Make.Child(fx, "ring_1"), Make.Child(fx, "ring_2") };
		return fx;
	}

	// Gus: the controller, his collider and proxy (tagged "Player"), the tree_collider that smashes trees, the placeholder animator (Running, Jump, Slide), sounds, head meshes and damage.
	static GameObject Gus()
	{
		GameObject gus = Engine.NewPrefab("Gus");
		GusPlayerController player = gus.AddComponent<GusPlayerController>();
		player.controller = gus.AddComponent<CharacterController>();
		player.groundMask = 1 << GroundLayer;
		player.jumpHeight = 4f;
		player.fastForwardSpeed = 0f;
		player.lookTarget = Make.Child(gus, "LookTarget").transform;
		// The look target sits 10 ahead when running forward and 10 behind in reverse. The camera
		// sits 6 back forward and 7 back in reverse, at height 3 both ways.
		player.forwardLookTargetPosition = new Vector3(0f, 1f, 10f);
		player.forwardHeight = 3f;
		player.forwardDistance = 6f;
		player.reverseLookTargetPosition = new Vector3(0f, 1f, -10f);
		player.reverseHeight = 3f;
		player.reverseDistance = 7f;
		GameObject proxy = Make.Child(gus, "CollisionProxy");
		// The proxy child carries the Player tag and a capsule of radius 0.3 centred one unit up.
		// Its owner links back to the controller.
		proxy.tag = "Player";
		player.collisionProxy = proxy.AddComponent<PlayerCollisionProxy>();
		player.collisionProxy.capsule = proxy.AddComponent<CapsuleCollider>();
		player.collisionProxy.capsule.center = Vector3.up;
		player.collisionProxy.capsule.radius = 0.3f;
		player.collisionProxy.owner = player;
		BoxCollider tree = Make.Add<BoxCollider>(gus, "tree_collider");
		tree.center = Vector3.up;
		tree.size = new Vector3(0.6f, 1f, 0.6f);
		tree.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		GusHeadStyle head = gus.AddComponent<GusHeadStyle>();
		// Six SkinnedMeshRenderer children make up characterMesh in this order: helmet, gas_mask,
		// helmet_powerup, armour_head, body, legs.
		head.characterMesh = Array.ConvertAll(new[] { "helmet", "gas_mask", "helmet_powerup", "armour_head", "body", "legs" }, n => Make.Add<SkinnedMeshRenderer>(gus, n));
		Animator anim = gus.AddComponent<Animator>();
		// Each state carries a collider height and centre: running is 2.4 tall at y 1, jump 1.2 at
		// y 1.5, slide 0.9 at y 0.45.
		anim.AddState("Base Layer.Running", 1f, ("ColliderHeight", 2.4f), ("ColliderY", 1f));
		anim.AddState("Base Layer.Jump", 0.8f, ("ColliderHeight", 1.2f), ("ColliderY", 1.5f));
		anim.AddState("Base Layer.Slide", 0.8f, ("ColliderHeight", 0.9f), ("ColliderY", 0.45f));
		anim.AddTransition("Base Layer.Running", "Base Layer.Jump", "jump", "JumpStart");
		// The way back to Running passes null where the way out passes "jump" or "slide". Each
		// transition names its own event.
		anim.AddTransition("Base Layer.Jump", "Base Layer.Running", null, "JumpEnd");
		anim.AddTransition("Base Layer.Running", "Base Layer.Slide", "slide", "SlideStart");
		anim.AddTransition("Base Layer.Slide", "Base Layer.Running", null, "SlideEnd");
		GusSounds sounds = gus.AddComponent<GusSounds>();
		sounds.footsteps = new[] { Make.Clip("snd_footstep_1"), Make.Clip("snd_footstep_2") };
		sounds.jumps = new[] { Make.Clip("snd_jump_1"), Make.Clip("snd_jump_2") };
		sounds.hits = new[] { Make.Clip("snd_hit_1"), Make.Clip("snd_hit_2") };
		sounds.stuns = new[] { Make.Clip("snd_stun") };
		sounds.slide = Make.Clip("snd_slide");
		sounds.dead = Make.Clip("snd_dead");
		sounds.breathing = Make.Source(gus, "Breathing", "snd_breathing", true);
		// The animation controller and PlayerDamage share the one Animator and GusSounds made
		// above, so these steps must come after them.
		player.animController = gus.AddComponent<GusAnimationController>();
		player.animController.anim = anim;
		player.animController.sounds = sounds;
		player.playerDamage = gus.AddComponent<PlayerDamage>();
		player.playerDamage.player = player;
		player.playerDamage.gusSounds = sounds;
		gus.AddComponent<GusView>().label = gus.AddComponent<UILabel>();
		return gus;
	}

	// GameCamera with its "game_cam" Camera and the speed streaks (StreakPulse).
	static GameCamera GameCamera()
	{
		GameCamera camera = Engine.NewPrefab("GameCamera").AddComponent<GameCamera>();
		camera.hDamp = 5f;
		camera.rDamp = 0.5f;
		Camera cam = Make.Add<Camera>(camera.gameObject, "game_cam");
		// The MainCamera tag lets lookups of the main camera find game_cam.
		cam.tag = "MainCamera";
		StreakPulse streaks = Make.Add<StreakPulse>(cam.gameObject, "Streaks");
		streaks.parts = new[] { Make.Child(streaks.gameObject, "streak_1").transform, Make.Child(streaks.gameObject, "streak_2").transform };
		streaks.pulseScale = 0.1f;
		streaks.pulseRate1 = streaks.pulseRate2 = 20f;
		return camera;
	}

	// The host's view of Gus on screen, for `show`: his lane (x), height (y), way run (z), action and state, what the camera and vignette do;
	// and what he hears while he is about (but the UI's clicks), logged as `sound NAME`.
	public class GusView : MonoBehaviour
	{
		public UILabel label;

		/// <summary>
		/// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static Played event
		/// from holding a handler for a disabled view.
		/// </summary>
		void OnEnable() { AudioSource.Played += Heard; }

		void OnDisable() { AudioSource.Played -= Heard; }

		void Heard(AudioClip clip)
		{
			// Skips null clips and every name starting with "snd_ui", such as the "snd_uiClick_1"
			// that every Make.Button adds.
			if (clip != null && !clip.name.StartsWith("snd_ui"))
				Console.WriteLine("sound " + clip.name);
		}

		void LateUpdate()
		{
			GusAnimationController anim = GetComponent<GusAnimationController>();
			PlayerDamage damage = GetComponent<PlayerDamage>();
			GusHeadType head = GetComponent<GusHeadStyle>().curHead;
			// Only the camera is looked up scene-wide and may be missing, so only its checks guard
			// against null. The other components are expected on Gus as Gus() builds him.
			GameCamera cam = FindObjectOfType(typeof(GameCamera)) as GameCamera;
			TransientGameVars run = ResourceLoader.Instance.TransientData;
			Vector3 p = transform.position;
			// Rounds to one decimal. Adding 0f turns a rounded -0 into +0, so -0.04 is written as
			// 0.
			Func<float, float> round = v => (float)Math.Round(v, 1) + 0f;
			// Jumping wins over sliding and dead wins over stunned. The remaining flags are
			// appended in this fixed order.
			string state = anim.isJumping ? " jumping" : anim.isSliding ? " sliding" : "";
			state += anim.isDead ? " dead" : damage.stunAnimationTime > 0f ? " stunned" : "";
			state += damage.effect_stun != null && damage.effect_stun.texture.enabled ? " vignette" : "";
			state += cam != null && cam.shakeTimer > 0f ? " shake" : "";
			state += cam != null && cam.bDeathCam ? " deathcam" : "";
			state += run.godMode ? " protected" : "";
			state += run.INVINCIBLE ? " invincible" : "";
			state += damage.stunPreventionCount > 0 ? " shield " + damage.stunPreventionCount : "";
			// The gas mask is left out; any other head is added by its lowercased enum name.
			state += head != GusHeadType.GAS_MASK ? " head " + head.ToString().ToLower() : "";
			// Invariant culture keeps the decimal point a dot, for example "x 0 y 1.2 z 35.4
			// jumping shield 2".
			label.text = string.Format(CultureInfo.InvariantCulture, "x {0} y {1} z {2}{3}", round(p.x), round(p.y), round(p.z), state);
		}
	}

	public static GameObject Skybox(string name)
	{
		GameObject sky = Engine.NewPrefab(name);
		sky.AddComponent<SkyboxFollower>();
		return sky;
	}
}
