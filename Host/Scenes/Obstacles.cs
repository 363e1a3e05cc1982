using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The clusters' obstacles, built into the cluster prefabs. Level 1's stand in the left lane (x -6), the centre lane holds the crate nodes (and the tutorial's own):
// fence, barbed wire low and high, sandbags, landmine, artillery, grenade, tree, exploding soldiers, with achievement volumes over them;
// level 2's spiders, the chase and a tentacle. Each obstacle's root shows in `show` where it is and what it does (Marker).
public static class Obstacles
{
	/// <summary>
	/// This is the x of the left lane, where the float overloads of Root and Hazard put obstacles
	/// at the given z.
	/// </summary>
	public const float Lane = -6f;

	// Each obstacle is built at the cluster's origin and moved to its place once built (a child keeps its world position when parented).
	static readonly List<KeyValuePair<Transform, Vector3>> places = new List<KeyValuePair<Transform, Vector3>>();

	/// <summary>
	/// Applies the pending positions and empties the list. Every public builder ends with it;
	/// otherwise its positions would carry into the next cluster built.
	/// </summary>
	static ClusterObject Placed(ClusterObject c)
	{
		foreach (KeyValuePair<Transform, Vector3> p in places)
			p.Key.localPosition = p.Value;
		places.Clear();
		return c;
	}

	public static ClusterObject TrenchA(ClusterObject c)
	{
		Fence(c, new Vector3(Lane, 0f, 5f));
		Achieve(Hazard(c, "BarbedWireLow", 14f, DamageTypes.BARBWIRE_LOW, Box(new Vector3(0f, 0.2f, 0f), new Vector3(2f, 0.4f, 0.4f))), GameItemAchievementId.BARBEDWIRE_JUMP, 1.5f, 3f);
		return Placed(c);
	}

	public static ClusterObject TrenchB(ClusterObject c)
	{
		WireHigh(c, new Vector3(Lane, 0f, 5f));
		Achieve(Hazard(c, "Sandbags", 14f, DamageTypes.SANDBAG_BUNCKER, Box(new Vector3(0f, 0.22f, 0f), new Vector3(2f, 0.45f, 1.2f))), GameItemAchievementId.OBSTACLE_JUMP, 1.5f, 3f);
		return Placed(c);
	}

	static void Fence(ClusterObject c, Vector3 at)
	{
		// A radius of 1 centred 0.6 down means the ball's top is only 0.4 above the root.
		Achieve(Hazard(c, "Fence", at, DamageTypes.FENCE, Ball(new Vector3(0f, -0.6f, 0f), 1f)), GameItemAchievementId.JUMP, 1.5f, 3f);
	}

	static void WireHigh(ClusterObject c, Vector3 at)
	{
		// The wire's box spans y 1 to 2.5 and leaves the space below it open. The slide volume
		// (centre 0.5, height 1) fills y 0 to 1 under it.
		Achieve(Hazard(c, "BarbedWireHigh", at, DamageTypes.BARBWIRE_HIGH, Box(new Vector3(0f, 1.75f, 0f), new Vector3(2f, 1.5f, 0.4f))), GameItemAchievementId.SLIDE, 0.5f, 1f);
	}

	// The tutorial's fence, high wire and crates (its own: showTutorialMessage) stand in Gus's path, the centre lane, after their messages (Clusters.Cluster).
	public static ClusterObject TutorialJump(ClusterObject c)
	{
		Fence(c, new Vector3(0f, 0f, 14f));
		return Placed(c);
	}

	public static ClusterObject TutorialSlide(ClusterObject c)
	{
		WireHigh(c, new Vector3(0f, 0f, 14f));
		return Placed(c);
	}

	public static ClusterObject TutorialCrates(ClusterObject c)
	{
		TutorialCrate(c, GameItemType.RATIONS, 12f);
		TutorialCrate(c, GameItemType.LIVINGMETAL, 16f);
		return Placed(c);
	}

	static void TutorialCrate(ClusterObject c, GameItemType type, float z)
	{
		GameObject crate = Prefabs.Crate(type.ToString(), c.gameObject);
		places.Add(new KeyValuePair<Transform, Vector3>(crate.transform, new Vector3(0f, 0f, z)));
		PowerupPickup pickup = crate.AddComponent<PowerupPickup>();
		pickup.pickupType = type;
		pickup.showTutorialMessage = true;
	}

	// The artillery's trigger reaches 11.5 m: the shell's one-second fall ends where a runner in the lane then is.
	public static ClusterObject TrenchC(ClusterObject c)
	{
		GameObject root = Root(c, "Artillery", 14f);
		ArtilleryObstacle artillery = root.AddComponent<ArtilleryObstacle>();
		artillery.isObstacle = true;
		artillery.animTrigger = Sphere(root, "Range", 11.5f);
		// The artillery shell gets killzone radius 2 and the one-second fall clip.
		artillery.shellAnimation = Shell(root, 2f, true);
		root = Root(c, "Grenade", 4f);
		GrenadeObstacle grenade = root.AddComponent<GrenadeObstacle>();
		grenade.notifyzone = Sphere(root, "Range", 4f);
		grenade.projectorRoot = Make.Sprite(root, "Projector", "fx_grenade_shadow").gameObject;
		grenade.projectorRoot.SetActive(false);
		grenade.startPos = new Vector3(2f, 0f, 6f);
		grenade.particles = Make.Add<ParticleSystem>(root, "Blast");
		return Placed(c);
	}

	public static ClusterObject NoMansLandA(ClusterObject c)
	{
		GameObject root = Root(c, "SoldierGroup", 6f);
		ExplodingSoldierGroupTableau group = root.AddComponent<ExplodingSoldierGroupTableau>();
		group.tableauAnim = Anim(root, "soldier_group_blast", 1f, "soldier_group_idle");
		group.animTrigger = Sphere(root, "Range", 2.5f);
		group.blast = Make.Add<ArtilleryObstacle>(root, "Blast");
		group.blast.isObstacle = true;
		// The soldiers' blast has no fall clip, so nothing here fires OnShellAnimationComplete for
		// it.
		group.blast.shellAnimation = Shell(group.blast.gameObject, 2.5f, false);
		root = Hazard(c, "Tree", 15f, DamageTypes.TREE, Box(new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 1.5f)));
		TreeExploder tree = root.AddComponent<TreeExploder>();
		tree.anim = Anim(root, "tree_fall", 1f);
		Make.Set(tree, "treesmashAudio", Make.Source(root, "Smash", "snd_tree_smash", false));
		// The capsule spans y 0 to 6. Marker reads this collider's absence as "smashed", so it has
		// to sit on the root itself.
		CapsuleCollider trunk = root.AddComponent<CapsuleCollider>();
		trunk.center = new Vector3(0f, 3f, 0f);
		trunk.height = 6f;
		return Placed(c);
	}

	// The mine's trigger waits 0.2 s before it judges: a runner heading into it is then inside the killzone, one passing by its edge is not.
	public static ClusterObject NoMansLandB(ClusterObject c)
	{
		GameObject root = Root(c, "Landmine", 10f);
		root.AddComponent<MeshRenderer>();
		ObstacleTrigger trigger = Sphere(root, "Trigger", 2.5f);
		trigger.triggerTime = 0.2f;
		// The trigger reaches 2.5 but the killzone only 0.5.
		Damage(root, DamageTypes.LANDMINE, trigger).killzone = 0.5f;
		SuperLandMine mine = root.AddComponent<SuperLandMine>();
		mine.trigger = trigger;
		mine.particles = Make.Add<ParticleSystem>(root, "Explosion");
		return Placed(c);
	}

	// Forest: a spider that attacks when Gus comes within 6 m, its legs over the lane (slide under: SPIDER_SLIDE); one that knocks down, one that lurks.
	public static ClusterObject ForestA(ClusterObject c)
	{
		GameObject root = Hazard(c, "Spider", 10f, DamageTypes.SPIDER, Box(new Vector3(0f, 1.75f, 0f), new Vector3(2f, 1.5f, 1f)));
		Achieve(root, GameItemAchievementId.SPIDER_SLIDE, 0.5f, 1f);
		SpiderObstacle spider = root.AddComponent<SpiderObstacle>();
		spider.anim = Spider(root);
		spider.trigger = Sphere(root, "Near", 6f);
		spider.alien_attack = Make.Source(root, "Attack", "snd_alien_attack", false);
		return Placed(c);
	}

	public static ClusterObject ForestB(ClusterObject c)
	{
		GameObject root = Hazard(c, "SpiderKnockdown", 6f, DamageTypes.SPIDER_LEG, Box(new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 1f)));
		SpiderAnimTrigger knock = root.AddComponent<SpiderAnimTrigger>();
		knock.anim = Anim(root, "knockdown", 2f, "idle");
		knock.trigger = Sphere(root, "Near", 6f);
		root = Root(c, "SpiderLurker", 16f);
		SpiderAnimationTrigger lurker = root.AddComponent<SpiderAnimationTrigger>();
		lurker.anim = Spider(root);
		lurker.farTrigger = Sphere(root, "Far", 10f);
		return Placed(c);
	}

	// The chase: passing the start sets the spider off along its path (node_1, node_2, …: faster and attacking from node_3, done at node_4); the end judges it.
	public static ClusterObject ChaseA(ClusterObject c)
	{
		SpiderMovingObstacle spider = Mover(c, "ChaseSpider", MovementType.Path, new Vector3(-2f, 0f, 0f), new Vector3(Lane, 0f, 6f), new Vector3(Lane, 0f, 14f), new Vector3(Lane, 0f, 22f));
		// Looks nodes up by the names Mover gives them, where node_1 is nodes[0]. ChaseA passes
		// four nodes, so node_3 and node_4 exist.
		ConnectorIcon attack = spider.pathnodeContainer.FindChild("node_3").GetComponent<ConnectorIcon>();
		attack.changeSpeed = attack.startAttack = true;
		attack.speed = 12f;
		spider.pathnodeContainer.FindChild("node_4").GetComponent<ConnectorIcon>().endAttack = true;
		StartChaseTrigger start = Clusters.Trigger(c.gameObject, "StartChase", 1f).AddComponent<StartChaseTrigger>();
		start.spider = spider;
		start.endTrigger = Clusters.Trigger(c.gameObject, "EndChase", 19f).AddComponent<EndChaseTrigger>();
		return Placed(c);
	}

	public static ClusterObject ChaseB(ClusterObject c)
	{
		Hazard(c, "Tentacle", 18f, DamageTypes.SPIDER_TENTACLE, Box(new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 1f)));
		// The spider starts at (-2, 0, 0), its first node, then roams a rectangle from x -8 to -4
		// and z 4 to 16.
		Mover(c, "RoamingSpider", MovementType.Roaming, new Vector3(-2f, 0f, 0f), new Vector3(-8f, 0f, 4f), new Vector3(-8f, 0f, 16f), new Vector3(-4f, 0f, 16f), new Vector3(-4f, 0f, 4f));
		return Placed(c);
	}

	// A moving spider and its path nodes (the first where it stands), its attack trigger and the damage it does when it runs into Gus.
	static SpiderMovingObstacle Mover(ClusterObject c, string name, MovementType type, params Vector3[] nodes)
	{
		// The first node is also the root's place, so an empty node list throws here.
		GameObject root = Root(c, name, nodes[0]);
		// The Box factory is called at once on the root, where Hazard calls it inside.
		Damage(root, DamageTypes.SPIDER_MOVER, Box(new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 1.5f))(root));
		SpiderMovingObstacle spider = root.AddComponent<SpiderMovingObstacle>();
		spider.movementType = type;
		spider.anim = Spider(root);
		spider.attackTrigger = Sphere(root, "Near", 3f);
		// The path hangs off the cluster, not the spider, and is not in places. Its nodes are in
		// cluster space and stay put while the spider moves.
		spider.pathnodeContainer = Make.Child(c.gameObject, name + "Path").transform;
		for (int i = 0; i < nodes.Length; i++)
			Make.Add<ConnectorIcon>(spider.pathnodeContainer.gameObject, "node_" + (i + 1)).transform.localPosition = nodes[i];
		return spider;
	}

	// The spiders' placeholder controller: idle, and attack while bAttacking (a second each), back to idle; no blend between them.
	static Animator Spider(GameObject go)
	{
		Animator anim = go.AddComponent<Animator>();
		// With zero duration, states switch with no blend.
		anim.transitionDuration = 0f;
		anim.AddState("Base Layer.idle", 1f);
		anim.AddState("Base Layer.attack", 1f);
		anim.AddTransition("Base Layer.idle", "Base Layer.attack", "bAttacking", "Attack");
		anim.AddTransition("Base Layer.attack", "Base Layer.idle", null, "AttackEnd");
		return anim;
	}

	// The obstacle's root in the lane, with its Marker.
	static GameObject Root(ClusterObject c, string name, float z) { return Root(c, name, new Vector3(Lane, 0f, z)); }

	static GameObject Root(ClusterObject c, string name, Vector3 at)
	{
		GameObject root = Make.Child(c.gameObject, name);
		places.Add(new KeyValuePair<Transform, Vector3>(root.transform, at));
		// Marker writes into this label every LateUpdate, which is what makes the root print in
		// show.
		root.AddComponent<Marker>().label = root.AddComponent<UILabel>();
		return root;
	}

	// An obstacle that does damage: its DamageObstacle and the trigger made on its root.
	static GameObject Hazard(ClusterObject c, string name, float z, DamageTypes type, System.Func<GameObject, ObstacleTrigger> trigger) { return Hazard(c, name, new Vector3(Lane, 0f, z), type, trigger); }

	static GameObject Hazard(ClusterObject c, string name, Vector3 at, DamageTypes type, System.Func<GameObject, ObstacleTrigger> trigger)
	{
		GameObject root = Root(c, name, at);
		Damage(root, type, trigger(root));
		return root;
	}

	// Spiders' legs, movers and tentacles kill outright (no stun achievement names them); the rest stun.
	static DamageObstacle Damage(GameObject root, DamageTypes type, ObstacleTrigger trigger)
	{
		DamageObstacle damage = root.AddComponent<DamageObstacle>();
		damage.damageType = type;
		damage.shouldKill = type == DamageTypes.SPIDER_LEG || type == DamageTypes.SPIDER_MOVER || type == DamageTypes.SPIDER_TENTACLE;
		damage.trigger = trigger;
		// The clip name comes from the enum: FENCE gives "snd_hit_fence".
		damage.soundEffect = Make.Clip("snd_hit_" + type.ToString().ToLower());
		return damage;
	}

	static System.Func<GameObject, ObstacleTrigger> Box(Vector3 center, Vector3 size)
	{
		return root => {
			BoxCollider box = Make.Add<BoxCollider>(root, "Trigger");
			box.isTrigger = true;
			box.center = center;
			box.size = size;
			return box.gameObject.AddComponent<ObstacleTrigger>();
		};
	}

	static System.Func<GameObject, ObstacleTrigger> Ball(Vector3 center, float radius)
	{
		return root => {
			ObstacleTrigger trigger = Sphere(root, "Trigger", radius);
			trigger.GetComponent<SphereCollider>().center = center;
			return trigger;
		};
	}

	static ObstacleTrigger Sphere(GameObject root, string name, float radius)
	{
		SphereCollider sphere = Make.Add<SphereCollider>(root, name);
		sphere.isTrigger = true;
		sphere.radius = radius;
		return sphere.gameObject.AddComponent<ObstacleTrigger>();
	}

	// An achievement volume over (or under) the obstacle: from y to y + height, its id added when Gus passes it as the id asks.
	static void Achieve(GameObject root, GameItemAchievementId id, float y, float height)
	{
		BoxCollider box = Make.Add<BoxCollider>(root, id.ToString());
		box.isTrigger = true;
		// The box is centred on y: (1.5, 3) covers y 0 to 3, and (0.5, 1) covers y 0 to 1.
		box.center = new Vector3(0f, y, 0f);
		box.size = new Vector3(2f, height, 0.5f);
		box.gameObject.AddComponent<AchievementsTrigger>().achieveID = id;
	}

	// An Animation with its clips (the first is its clip), each lasting its length.
	static Animation Anim(GameObject go, string clip, float length, params string[] others)
	{
		Animation anim = go.AddComponent<Animation>();
		// The main clip plays once; the extra clips loop. All of them share the same length.
		anim.clip = new AnimationClip { name = clip, length = length };
		foreach (string other in others)
			anim.AddClip(new AnimationClip { name = other, length = length, loop = true }, other);
		return anim;
	}

	// A falling shell (ShellFall): its clip fires OnShellAnimationComplete at its end; the crater's killzone kills within radius, stuns within 1.5 radius.
	static ShellFall Shell(GameObject parent, float radius, bool falls)
	{
		GameObject go = Make.Child(parent, "Shell");
		go.AddComponent<MeshRenderer>();
		ShellFall shell = go.AddComponent<ShellFall>();
		shell.damageType = DamageTypes.ARTILERY;
		shell.setCrater = ShellFall.craterSetting.alwaysCrater;
		shell.explosion = Make.Sprite(go, "Explosion", "fx_explosion").gameObject;
		shell.crater = Make.Sprite(go, "Crater", "fx_crater").gameObject;
		shell.reticle = Make.Sprite(go, "Reticle", "fx_reticle").gameObject;
		shell.trail = Make.Child(go, "Trail");
		shell.trail.AddComponent<ParticleSystem>();
		shell.thisAudio = Make.Source(go, "Boom", "snd_shell_explode", false);
		// The killzone lives on the crater object, so it stays inactive until the crater is.
		shell.killzone = shell.crater.AddComponent<SphereCollider>();
		shell.killzone.isTrigger = true;
		shell.killzone.radius = radius;
		// The reticle starts 3 back along z from the shell.
		shell.reticleStartPos = new Vector3(0f, 0f, -3f);
		foreach (GameObject fx in new[] { shell.explosion, shell.crater, shell.reticle, shell.trail })
			fx.SetActive(false);
		if (falls) {
			Animation anim = Anim(go, "shell_fall", 1f);
			// The event fires at 1 s, the clip's full length, so it lands on its last frame.
			anim.clip.AddEvent(new AnimationEvent { functionName = "OnShellAnimationComplete", time = 1f });
		}
		return shell;
	}

	// The host's view of an obstacle or crate for `show`: where it is, and what it does (attacking, exploded, smashed, its clip playing).
	public class Marker : MonoBehaviour
	{
		public UILabel label;

		void LateUpdate()
		{
			Vector3 p = transform.position;
			// A root at (-6, 0, 14) gives "x -6 z 14". The invariant culture keeps the decimal
			// point a dot.
			string state = string.Format(CultureInfo.InvariantCulture, "x {0:0.#} z {1:0.#}", p.x, p.z);
			Animator animator = GetComponent<Animator>();
			Animation anim = GetComponent<Animation>();
			// The shell's Trail is skipped so that a running trail never reads as exploded.
			ParticleSystem particles = System.Array.Find(gameObject.GetComponentsInChildren<ParticleSystem>(), ps => ps.name != "Trail");
			if (animator != null && animator.GetBool("bAttacking"))
				state += " attacking";
			if (anim != null && anim.IsPlaying(anim.clip.name))
				state += " " + anim.clip.name;
			if (particles != null && particles.isPlaying)
				state += " exploded";
			if (GetComponent<TreeExploder>() != null && GetComponent<CapsuleCollider>() == null)
				state += " smashed";
			label.text = state;
			// A root scaled to zero hides its label, so show drops it.
			label.enabled = transform.localScale != Vector3.zero;
		}
	}
}
