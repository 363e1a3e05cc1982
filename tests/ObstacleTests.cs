using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Id = GameItemAchievementId;

// Issue 6's jobs, played through the run's scenes as a player would (obstacles in the left lane x -6, crates in the centre), and the rules they rest on.
public class ObstacleTests
{
	/// <summary>
	/// The list is shared by all tests in the class. It is fed by one handler added once and never
	/// removed, and Running clears it before each run; a null clip is recorded as null.
	/// </summary>
	static readonly List<string> Heard = new List<string>();

	static ObstacleTests() { AudioSource.Played += c => Heard.Add(c == null ? null : c.name); }

	/// <summary>
	/// These are read through ResourceLoader.Instance on every use, so they follow the loader that
	/// exists after each reset.
	/// </summary>
	static PersistentGameVars Vars { get { return ResourceLoader.Instance.CachedGameplayVars; } }
	static TransientGameVars Run { get { return ResourceLoader.Instance.TransientData; } }
	static GusPlayerController Gus { get { return Run.playerControllerScript; } }
	static PlayerDamage Damage { get { return Gus.playerDamage; } }
	static MutatorPowerupSpawner Spawner { get { return MutatorPowerupSpawner.Instance; } }
	static List<Id> Ids { get { return AchievementsManager.Instance.idsCollected; } }

	static Player Running(Action setup = null)
	{
		Player player = RunTests.Boot();
		// The setup runs after boot but before Start, so a changed level already applies to the
		// run.
		setup?.Invoke();
		Heard.Clear();
		return RunTests.Start(player);
	}

	// Runs until Gus is at z, or until done (or the time is up).
	internal static void Until(Player player, float z, float seconds = 20f) { Until(player, () => Gus.transform.position.z >= z, seconds); }

	internal static void Until(Player player, Func<bool> done, float seconds = 20f)
	{
		// Seconds become frames at 60 per second, e.g. the default 20 s is 1200 frames. It stops
		// early once done, but never asserts done; callers check.
		for (int n = Mathf.RoundToInt(seconds * 60f); n > 0 && !done(); n--)
			player.Frame();
	}

	// Steering as a player holds left (-1) or right (1) from one lane to the next.
	internal static void Steer(Player player, int dir)
	{
		player.Run("axis Horizontal " + dir);
		// Holding for 1.2 s is enough to move one lane (6 m).
		player.Wait(1.2f);
		player.Run("axis Horizontal 0");
	}

	static string GusShown(Player player) { return player.Show().Split('\n').First(l => l.Contains("Gus(Clone)")); }

	static GameObject Find(string path) { return GameObject.Find(path); }

	[Fact]
	public void AFenceStunsWithItsEffectsAJumpClearsTheWireRecoveryAddsTheIdsAndTheShellKillsInItsLane()
	{
		Player player = Running();
		player.Wait(1.5f);
		Steer(player, -1);
		Until(player, () => Damage.stunAnimationTime > 0f, 3f);
		// The first fence in the left lane stops Gus between z 44 and 45.
		Assert.InRange(Gus.transform.position.z, 44f, 45f);
		Assert.Equal(3f, Damage.stunDuration);
		player.Wait(0.2f);
		Assert.Contains("stunned vignette shake", GusShown(player));
		Assert.Superset(new HashSet<string> { "snd_hit_fence", "snd_breathing" }, new HashSet<string>(Heard));
		Assert.Contains(Heard, h => h == "snd_hit_1" || h == "snd_hit_2");
		Until(player, 50.5f);
		// Jumping from z 50.5 clears the barbed wire.
		player.Run("key UpArrow down");
		player.Wait(0.5f);
		player.Run("key UpArrow up");
		Assert.False(Gus.isDead);
		Assert.Contains(Id.BARBEDWIRE_JUMP, Ids);
		Steer(player, 1);
		// The 1.2 s steer falls inside the 3 s stun; STUNNED is only added once the stun is over.
		Assert.DoesNotContain(Id.STUNNED, Ids);
		Until(player, 81f);
		// FENCE_LOW_STUN comes before STUNNED, and each is recorded once.
		Assert.Equal(new[] { Id.FENCE_LOW_STUN, Id.STUNNED }, Ids.Where(i => i == Id.STUNNED || i == Id.FENCE_LOW_STUN));
		Assert.DoesNotContain("stunned", GusShown(player));
		Steer(player, -1);
		// The shell in the left lane kills without a stun first.
		player.Wait(1.2f);
		Assert.True(Gus.isDead);
		Assert.Contains("snd_shell_explode", Heard);
		Assert.Contains("Crater [fx_crater]", player.Show());
	}

	// A new install at the level that unlocks level 2 starts it from the main menu: Gus runs in the forest.
	static Player Level2()
	{
		Player player = RunTests.Boot();
		Vars.playerLevel = ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock;
		foreach (string command in new[] { "click Settings", "click Back", "click Level2", "wait 5", "click Skip", "wait 0.5", "click Skip" })
			player.Run(command);
		return player;
	}

	[Fact]
	public void InTheForestSpidersAttackWhenGusComesCloseTheChaseSpiderWalksItsPathToAPerfectEndAndATentacleKills()
	{
		Player player = Level2();
		Gus.fastForwardSpeed = 8f;
		Func<string, Animator> anim = path => Find(path).GetComponent<Animator>();
		Until(player, 38f);
		Assert.False(anim("forest_a(Clone)/Spider").GetBool("bAttacking"));
		Until(player, 45f);
		Assert.True(anim("forest_a(Clone)/Spider").GetBool("bAttacking"));
		SpiderMovingObstacle spider = Find("chase_a(Clone)/ChaseSpider").GetComponent<SpiderMovingObstacle>();
		Vector3 start = spider.transform.position;
		Until(player, 72f);
		Assert.True(Find("forest_b(Clone)/SpiderKnockdown").GetComponent<Animation>().IsPlaying("knockdown"));
		// The chase spider keeps its x and z until the chase starts; StartChase is gone by z 82.
		Assert.True(anim("forest_b(Clone)/SpiderLurker").GetBool("bAttacking"));
		Assert.Equal((start.x, start.z), (spider.transform.position.x, spider.transform.position.z));
		Until(player, 82f);
		Assert.Null(Find("chase_a(Clone)/StartChase"));
		bool attacked = false;
		// Polls for up to 3 s until the spider reaches speed 12, noting any attack seen along the
		// way.
		for (int i = 0; i < 30 && spider.speed != 12f; i++, attacked |= spider.anim.GetBool("bAttacking"))
			player.Wait(0.1f);
		Assert.Equal(12f, spider.speed);
		Assert.True(attacked || spider.anim.GetBool("bAttacking"));
		Until(player, 101f);
		Assert.Contains(Id.CHASE_COMPLETE_PERFECT, Ids);
		Assert.DoesNotContain(Id.CHASE_COMPLETE_SURVIVE, Ids);
		Steer(player, 1); // the reversed camera turns the steering round: right is the left lane
		Until(player, () => Gus.isDead, 1f);
		Assert.InRange(Gus.transform.position.z, 115f, 118f);
		player.Wait(1.5f);
		// By the end of its path the spider is over 8 m ahead of its start and left of x -5.
		Assert.True(spider.transform.position.z > start.z + 8f && spider.transform.position.x < -5f);
	}

	// Armoured, Gus runs through the spider's legs upright: no SPIDER_SLIDE for it.
	[Fact]
	public void RunningUprightThroughASpiderEarnsNoSpiderSlide()
	{
		Player player = Level2();
		Spawner.ApplyPowerup(GameItemType.ARMOUR);
		Transform spider = Find("forest_a(Clone)/Spider").transform;
		// Gus is placed in the spider's lane, 6 m before it.
		Gus.transform.position = new Vector3(spider.position.x, Gus.transform.position.y, spider.position.z - 6f);
		Until(player, spider.position.z + 1f);
		Assert.False(Gus.isDead);
		Assert.DoesNotContain(Id.SPIDER_SLIDE, Ids);
	}

	[Fact]
	public void CratesInTheCentreAreCollectedForTheirRewardAndAPowerupCrateAppliesItsPowerup()
	{
		Player player = Running();
		// Recorded before any crate is picked up.
		int rc = Vars.RationCards, lm = Vars.LivingMetal;
		Gus.fastForwardSpeed = 12f;
		Until(player, () => Ids.Contains(Id.PICKUP_LIVINGMETAL));
		OverlayPowerup overlay = UnityEngine.Object.FindObjectOfType(typeof(OverlayPowerup)) as OverlayPowerup;
		Assert.Equal(("LIVING METAL", "crateVicticite"), (overlay.label.text, overlay.sprite.spriteName));
		player.Wait(0.2f);
		string shown = player.Show();
		Assert.Contains("OverlayPowerup\n        Name \"", shown);
		Assert.Contains("LMUpdate\n          Amount \"+1\"", shown);
		// While the +1 shows, the LM counter is hidden; it returns with the new total half a
		// second later.
		Assert.DoesNotContain("LM \"", shown);
		player.Wait(0.5f);
		Assert.Contains("LM \"" + (lm + 1) + "\"", player.Show());
		int crates = Ids.Count(i => i == Id.PICKUP_RATIONCARD);
		Assert.True(crates > 1);
		// Each ration crate gives 25 RC and the one living metal crate gives 1 LM, e.g. 3 ration
		// crates give rc + 75.
		Assert.Equal((rc + 25 * crates, lm + 1), (Vars.RationCards, Vars.LivingMetal));
		Assert.Contains("snd_pickup", Heard);
		Until(player, () => Ids.Contains(Id.POWERUP_ARMOR_COLLECTED));
		Assert.IsType<MutatorMartianArmor>(Spawner.activeMutator);
		Assert.True(Run.INVINCIBLE);
		player.Quit();
		// Quitting writes the currencies to the "mw_persist" pref.
		Assert.Contains("<RationCards>" + Vars.RationCards + "</RationCards>", PlayerPrefs.GetString("mw_persist"));
	}

	[Fact]
	public void PowerupsTakeEffectWearOffAndANewOneDetachesTheActiveOne()
	{
		Player player = Running();
		Until(player, 40f);
		int from = Run.DistanceTraveled;
		Spawner.ApplyPowerup(GameItemType.COMPASS);
		player.Wait(2f);
		// The compass fast-forwards at speed 12 while invincible.
		Assert.Equal((12f, true), (Gus.fastForwardSpeed, Run.INVINCIBLE));
		Assert.Contains("snd_compass", Heard);
		Until(player, () => !Gus.fastforwarding);
		// It covers 100 to 120 m, then both values reset.
		Assert.InRange(Run.DistanceTraveled - from, 100, 120);
		Assert.Equal((0f, false), (Gus.fastForwardSpeed, Run.INVINCIBLE));
		Assert.DoesNotContain("attachment_", player.Show());
		Spawner.ApplyPowerup(GameItemType.ARMOUR);
		player.Wait(0.5f);
		Assert.Contains("invincible head armor\"\n    attachment_armour(Clone) [fx_armour]", player.Show());
		player.Wait(8f);
		Assert.False(Run.INVINCIBLE);
		Assert.DoesNotContain("attachment_", player.Show());
		Spawner.ApplyPowerup(GameItemType.ARMOUR);
		player.Frame();
		// The helmet replaces the active armour, so invincibility ends.
		Spawner.ApplyPowerup(GameItemType.HELMET);
		player.Wait(0.5f);
		Assert.False(Run.INVINCIBLE);
		Assert.Contains("shield 3 head helmet\"\n    attachment_helmet_forward(Clone) [fx_helmet_forward]", player.Show());
		Assert.Equal(2, Find("attachment_helmet_forward(Clone)").GetComponent<PowerupRingAnimator1>().rings.Length);
		player.Wait(13f);
		// After about 13 s all three helmet shields are gone and the gas mask head returns.
		Assert.Equal(0, Damage.stunPreventionCount);
		Assert.DoesNotContain("attachment_", player.Show());
		Assert.Equal(GusHeadType.GAS_MASK, Gus.GetComponent<GusHeadStyle>().curHead);
		Spawner.ApplyPowerup(GameItemType.COMPASS);
		player.Wait(1f);
		Spawner.ApplyPowerup(GameItemType.ARMOUR);
		player.Wait(0.5f);
		// Armour applied during the compass stops the fast-forward.
		Assert.Equal(0f, Gus.fastForwardSpeed);
		player.Wait(3.5f);
		Spawner.ApplyPowerup(GameItemType.ARMOUR);
		player.Wait(6f);
		// Armour wears off within 8.5 s (see above). Here 10 s pass since the first armour, so
		// applying it again restarts its time.
		Assert.True(Run.INVINCIBLE);
	}

	[Fact]
	public void TheBoostPanelSellsTheUnlockedPowerupsSendsThePoorToTheStoreAndTheFieldGuideRaisesTheMultiplier()
	{
		Player player = RunTests.Boot();
		// Level 4 unlocks the field guide. It costs 200, one more than the 199 RC held.
		Vars.playerLevel = 4;
		Vars.RationCards = 199;
		player.Run("click Start");
		player.Wait(5f);
		player.Run("click Skip");
		player.Wait(0.5f);
		string shown = player.Show();
		foreach (string item in new[] { "0000 [icon_armour]\n        Cost \"100[RC]\"", "0001 [icon_helmet]\n        Cost \"75[RC]\"", "0002 [icon_compass]\n        Cost \"150[RC]\"", "0004 [icon_fieldguide]\n        Cost \"200[RC]\"" })
			Assert.Contains(item, shown);
		player.Run("click 0004");
		Assert.Contains("cantPowerup\n      Message \"NOT ENOUGH RATION CARDS\"\n      OpenStore \"STORE\"", player.Show());
		Assert.Equal(199, Vars.RationCards);
		player.Run("click OpenStore");
		Assert.NotNull(Find("GameUI/StoreScreen/PurchasesTab"));
		Vars.RationCards = 200;
		player.Run("click StoreClose");
		Assert.Contains("BoostPanel1", player.Show());
		player.Run("click 0004");
		Assert.Equal(0, Vars.RationCards);
		// A purchase is saved to prefs at once, not at the end of the run.
		Assert.Contains("<RationCards>0</RationCards>", PlayerPrefs.GetString("mw_persist"));
		Assert.Superset(new HashSet<Id> { Id.POWERUP_FIELDGUIDE_PURCHASED, Id.POWERUP_ANY_PURCHASED }, new HashSet<Id>(Ids));
		Assert.True(Gus.enabled);
		Until(player, 36f);
		Assert.True(Run.usedXPBonus);
		Assert.InRange(Run.DistanceTraveled, 1, 5);
		// The field guide doubles the score multiplier.
		Assert.Contains("Label \"x2\"", player.Show());
	}

	[Fact]
	public void DeathLeadsToTheContinueScreenWhereLMRevivesAndWithoutItTheCountdownEndsTheRun()
	{
		Player player = Running();
		Until(player, 110f);
		Spawner.ApplyPowerup(GameItemType.HELMET);
		Steer(player, -1);
		Until(player, () => Gus.isDead, 2f);
		// The helmet does not stop the shell; Gus dies at z 129 to 130, and death uses up the
		// shields.
		Assert.InRange(Gus.transform.position.z, 129f, 130f);
		Assert.Equal((0f, 0), (Gus.targetMoveSpeed, Damage.stunPreventionCount));
		Assert.Contains("snd_dead", Heard);
		player.Wait(0.2f);
		Assert.Contains("dead vignette deathcam\"\n  ", player.Show());
		player.Wait(4.5f);
		Assert.DoesNotContain("ContinueScreen1", player.Show());
		// The continue screen shows between 4.7 and 5.7 s after death.
		player.Wait(1f);
		Assert.Contains("ContinueScreen1\n      Background [bg_continue]\n      Title \"CONTINUE?\"\n      0003 [icon_medkit]\n        Cost \"3[LM]\"\n      GiveUp \"GIVE UP\"", player.Show());
		player.Run("click 0003");
		// Reviving costs 3 LM and leaves 2, so the run started with 5.
		Assert.Equal(2, Vars.LivingMetal);
		Assert.Contains("<LivingMetal>2</LivingMetal>", PlayerPrefs.GetString("mw_persist"));
		Assert.Contains(Id.CONTINUE_PURCHASE, Ids);
		Assert.False(Gus.isDead);
		Assert.True(Run.godMode);
		Vector3 node = Find("nomansland_b(Clone)/spawnNode_2").transform.position + Vector3.up;
		// Gus comes back 1 m above the cluster's second spawn node, in god mode for about 3.5 s.
		Assert.InRange((Gus.transform.position - node).magnitude, 0f, 0.3f);
		player.Wait(3.5f);
		Assert.True(Gus.transform.position.z > 160f && !Run.godMode);
		ResourceLoader.Instance.CachedGameplayModifiers.ContinueVariant = 1;
		Steer(player, -1);
		Until(player, () => Gus.isDead, 6f);
		Assert.True(Gus.isDead);
		player.Wait(5.5f);
		player.Run("click 0003");
		Assert.Contains("cantContinue\n      Message \"NOT ENOUGH LIVING METAL\"\n      OpenStore \"STORE\"\n      Back \"BACK\"", player.Show());
		player.Wait(6f);
		player.Run("click Back");
		// Back from the shortage message starts a 5 s countdown, and the stage ends when it runs
		// out.
		Assert.Contains("CountDown \"5\"", player.Show());
		Assert.Equal(2, Vars.LivingMetal);
		player.Wait(5.5f);
		Assert.True(Find("GameUI").GetComponent<GameUIController>().stageEnd.activeSelf);
		Assert.False(Gus.gameObject.activeSelf);
	}

	[Fact]
	public void PlayerDamageIgnoresHitsUnderProtectionCooldownHelmetAndInvincibilityAndKillsOnASecondHitOnceRecording()
	{
		Player player = Running();
		// A run begins in god mode, so this first stun is ignored.
		Assert.True(Run.godMode);
		Damage.Stun(DamageTypes.FENCE);
		Assert.Equal(0f, Damage.stunAnimationTime);
		player.Wait(3.5f);
		Assert.False(Run.godMode);
		// One canteen upgrade cuts the stun from 3 s to 2.7 s.
		Vars.upgradeLevels.Upgrade(GameItemType.CANTEEN);
		Damage.UpdateStunDuration();
		Assert.Equal(2.7f, Damage.stunDuration, 3);
		Spawner.ApplyPowerup(GameItemType.HELMET);
		player.Frame();
		// Each blocked hit uses one of the helmet's three shields; after the third, the helmet
		// mutator ends.
		for (int i = 3; i > 0; i--) {
			Assert.Equal(i, Damage.stunPreventionCount);
			Damage.Stun(DamageTypes.FENCE);
		}
		player.Frame();
		Assert.Equal(0f, Damage.stunAnimationTime);
		Assert.False(Spawner.activeMutator);
		Damage.Stun(DamageTypes.FENCE);
		Assert.Equal(2.7f, Damage.stunAnimationTime, 3);
		// A second hit right after a stun is ignored. After 0.3 s, the next one kills, but only
		// while distance is recorded and Gus isn't invincible.
		Damage.Stun(DamageTypes.FENCE);
		Assert.False(Gus.isDead);
		player.Wait(0.3f);
		Run.recordDistanceTraveled = false;
		Damage.Stun(DamageTypes.FENCE);
		Run.recordDistanceTraveled = Run.INVINCIBLE = true;
		Damage.Stun(DamageTypes.FENCE);
		// Invincibility also blocks Kill.
		Damage.Kill(DamageTypes.LANDMINE);
		Assert.False(Gus.isDead);
		Run.INVINCIBLE = false;
		Damage.Stun(DamageTypes.FENCE);
		Assert.True(Gus.isDead);
	}

	// Runs to trench_b and puts Gus in its lane 8 m before the high wire; returns the wire.
	static Transform BeforeTheHighWire(Player player)
	{
		Until(player, 52f);
		Transform wire = Find("trench_b(Clone)/BarbedWireHigh").transform;
		// Gus is put in the wire's lane, 8 m before it.
		Gus.transform.position = new Vector3(wire.position.x, Gus.transform.position.y, wire.position.z - 8f);
		return wire;
	}

	[Fact]
	public void ASlidePassesUnderTheHighWireTheLandmineStunsAtItsEdgeAndKillsInsideItsKillzone()
	{
		Player player = Running();
		Transform wire = BeforeTheHighWire(player);
		Until(player, wire.position.z - 2f);
		// Sliding starts 2 m before the wire.
		player.Run("key DownArrow down");
		player.Wait(0.1f);
		player.Run("key DownArrow up");
		Until(player, wire.position.z + 1f);
		Assert.Equal(0f, Damage.stunAnimationTime);
		Assert.Contains(Id.SLIDE, Ids);
		Steer(player, 1);
		Until(player, 120f);
		Transform mine = Find("nomansland_b(Clone)/Landmine").transform;
		// 2.3 m to the side is the mine's edge, which stuns but doesn't kill.
		Gus.transform.position = new Vector3(mine.position.x + 2.3f, Gus.transform.position.y, mine.position.z - 6f);
		Until(player, mine.position.z + 1f);
		Assert.True(Damage.stunAnimationTime > 0f && !Gus.isDead);
		// The stun is cleared so the next hit isn't a second hit that kills anyway; this way the
		// death below comes from the killzone.
		Damage.ClearStun();
		player.Wait(0.2f);
		Gus.transform.position = new Vector3(mine.position.x, Gus.transform.position.y, mine.position.z - 6f);
		Until(player, mine.position.z + 1f, 1f);
		Assert.True(Gus.isDead);
		// Gus dies within 1.25 m before the mine's centre.
		Assert.InRange(mine.position.z - Gus.transform.position.z, 0f, 1.25f);
	}

	// An animator whose running collider is 2 high, centred at 1: running into the high wire is no slide.
	[Fact]
	public void RunningIntoTheHighWireEarnsNoSlide()
	{
		Player player = Running();
		Transform wire = BeforeTheHighWire(player);
		Gus.animController.anim.SetFloat("ColliderHeight", 2f);
		Until(player, wire.position.z + 1f);
		Assert.True(Damage.stunAnimationTime > 0f);
		Assert.DoesNotContain(Id.SLIDE, Ids);
	}

	[Fact]
	public void CratesComeOnTheirScheduleOnlyWhenUnlockedAndNoPowerupIsActiveAndNotInTheTutorial()
	{
		Dictionary<int, string> spawned = new Dictionary<int, string>();
		// For each cluster number, records the sorted names of what sits on its spawn nodes, or ""
		// when they are empty.
		Action spawn = () => spawned[ClusterController.totalClustersSpawned] = string.Join(" ", ((ClusterController)UnityEngine.Object.FindObjectOfType(typeof(ClusterController))).lastCluster.spawnNodes.Where(n => n.childCount > 0).Select(n => n.GetChild(0).name).OrderBy(n => n));
		// Rations every 2 clusters, living metal every 6; the armour worn from the start makes the helmet (turn 8) and armour (9)
		// wait for their next turns (16, 18); the compass stays locked at level 2.
		Player player = Running(() => Vars.playerLevel = 2);
		ClusterController.OnClusterSpawned += spawn;
		try {
			Spawner.ApplyPowerup(GameItemType.ARMOUR);
			Gus.fastForwardSpeed = 12f;
			// Waits up to 24 s for cluster 18.
			for (int i = 0; i < 240 && !spawned.ContainsKey(18); i++)
				player.Wait(0.1f);
			string[] expected = { "", "RATIONS", "", "RATIONS", "", "LIVINGMETAL RATIONS", "", "RATIONS", "", "RATIONS", "", "LIVINGMETAL RATIONS", "", "RATIONS", "", "HELMET RATIONS", "", "ARMOUR LIVINGMETAL RATIONS" };
			Assert.Equal(expected, Enumerable.Range(1, 18).Select(k => spawned[k]));
			player = RunTests.Boot(true);
			RunTests.Start(player, false);
			player.Wait(6f);
			Assert.True(Vars.tutorials);
			// In the tutorial every pickup shows its tutorial message.
			Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(PowerupPickup)), p => Assert.True(((PowerupPickup)p).showTutorialMessage));
		} finally {
			// OnClusterSpawned is static; without removing the handler, later tests would write
			// into this dictionary.
			ClusterController.OnClusterSpawned -= spawn;
		}
	}
}
