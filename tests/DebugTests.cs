using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 9's debug level, the debug menu's parts and the scene dressing, played through the host's scenes, and the rules they rest on.
public class DebugTests
{
	/// <summary>
	/// These are read through ResourceLoader.Instance on every use, so after Engine.Reset they
	/// refer to the new loader rather than one held from before.
	/// </summary>
	static PersistentGameVars Vars { get { return ResourceLoader.Instance.CachedGameplayVars; } }
	static TransientGameVars Run { get { return ResourceLoader.Instance.TransientData; } }
	static GusPlayerController Gus { get { return Run.playerControllerScript; } }

	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	// The debug scene on a new install: a four-finger touch shows DebugLevel's buttons; Restart Level starts the run.
	static Player DebugLevel()
	{
		Engine.Reset();
		Player player = new Player(StartupJobTests.NewPrefs(), "DebugLevel");
		RunTests.Forget();
		Assert.DoesNotContain("[Restart Level]", player.Show());
		// Four fingers are held for one frame and then released; before this, no debug button
		// shows.
		player.Run("touch 100 100 200 200 300 300 400 400");
		player.Frame();
		player.Run("touch");
		Assert.Equal("", player.Run("gui Restart Level"));
		player.Wait(4f);
		return player;
	}

	[Fact]
	public void DebugLevelsButtonsRunKillReviveStunAndFadeTheOverlayUnderTheWatermarkThatOutlivesTheScene()
	{
		Player player = DebugLevel();
		ClusterController clusters = UnityEngine.Object.FindObjectOfType(typeof(ClusterController)) as ClusterController;
		Assert.StartsWith("tutorial_move", clusters.visibleClusters[0].name);
		Assert.True(Gus.enabled && Gus.transform.position.z > 20f);
		player.Run("gui LANDMINE");
		Assert.True(Gus.isDead);
		// After the revive, 3.5 s pass before Gus is checked alive.
		player.Run("gui Revive Player:");
		player.Wait(3.5f);
		Assert.False(Gus.isDead);
		float z = Gus.transform.position.z;
		player.Run("gui FENCE #2");
		player.Wait(0.1f);
		Assert.True(Gus.playerDamage.stunAnimationTime > 0f && !Gus.isDead && Gus.playerDamage.effect_stun.texture.enabled);
		player.Run("gui Reset Player");
		player.Wait(0.5f);
		// Reset Player clears the stun and Gus moves on past where the fence stopped him.
		Assert.True(Gus.playerDamage.stunAnimationTime == 0f && Gus.bDebug && Gus.transform.position.z > z);
		Assert.Contains("LoadingBar [loading_bar]", player.Show());
		player.Run("gui Camera EffectsAndroid");
		player.Wait(1f);
		string shown = player.Show();
		// The loading overlay leaves within a second of pressing Camera EffectsAndroid.
		Assert.DoesNotContain("LoadingBar", shown);
		Assert.Contains("DebugWaterMark\n    DebugInfo \"DEBUG BUILD - NOT FOR RELEASE\"", shown);
		// The watermark must survive loading another scene.
		Application.LoadLevel("Menu");
		player.Wait(0.5f);
		Assert.Contains("DebugInfo \"DEBUG BUILD - NOT FOR RELEASE\"", player.Show());
	}

	[Fact]
	public void DebugLevelsGodModeLocksGusToTheGroundAndNothingKillsHim()
	{
		Player player = DebugLevel();
		// The label shows the current state, so pressing "Godmode: off" turns it on, and "Godmode:
		// on" below turns it off.
		player.Run("gui Godmode: off");
		Assert.True(Run.godMode && Gus.lockGroundPosition);
		// God mode sets lockGroundPosition again on every frame.
		Gus.lockGroundPosition = false;
		player.Frame();
		Assert.True(Gus.lockGroundPosition);
		player.Run("gui LANDMINE");
		Assert.False(Gus.isDead);
		player.Run("gui Godmode: on");
		Assert.False(Run.godMode || Gus.lockGroundPosition);
	}

	// Also, in this tutorial run, the movement message hides itself once faded (TutorialMessage).
	[Fact]
	public void TheDebugMenuShowsTheFrameRateInTheRunAndTheSettingsDebugButtonsWhileQualityObjectsStay()
	{
		Player player = RunTests.Boot(true);
		player.Run("click Settings");
		Assert.Null(GameObject.Find("DebugButtons"));
		// Debug only takes effect once Settings is opened again.
		player.Run("click Debug");
		player.Run("click Back");
		player.Run("click Settings");
		Assert.NotNull(GameObject.Find("DebugButtons"));
		player.Run("click Back");
		RunTests.Start(player, false);
		player.Wait(1f);
		// The host steps 60 frames per second (see Until's seconds * 60), hence 60.00.
		Assert.Contains("FPS \"60.00 FPS\"", player.Show());
		Vars.DebugMenu = false;
		// Turning DebugMenu off hides the counter on the next frame.
		player.Frame();
		Assert.DoesNotContain("FPS", player.Show());
		Assert.All(new[] { "Ruins", "Fires", "LensFlare", "Vignette" }, name => Assert.NotNull(GameObject.Find(name)));
		Assert.True(Get<MeshRenderer>("Rubble").enabled);
		UIPanel message = TutorialHUD.Instance.msg_movement[2];
		Assert.True(message.gameObject.activeSelf);
		player.Wait(3f);
		Assert.False(message.gameObject.activeSelf);
	}

	static Vector2 Offset(Renderer r) { return r.material.GetTextureOffset("_MainTex"); }

	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	[Fact]
	public void TheDressingAnimatesTheMenuTheRunTheLevelAndItsClusters()
	{
		List<string> played = new List<string>();
		Action<AudioClip> heard = c => played.Add(c.name);
		// AudioSource.Played is static; the finally removes the handler so later tests don't
		// record into this list.
		AudioSource.Played += heard;
		try {
			Player player = RunTests.Boot();
			Vector2 arrow = Get<UIAnchor>("StartArrow").relativeOffset;
			player.Frame();
			// The start arrow moves from one frame to the next.
			Assert.NotEqual(arrow, Get<UIAnchor>("StartArrow").relativeOffset);
			Vars.playerLevel = 2;
			player.Run("click Start");
			player.Wait(5f);
			player.Run("click Skip");
			player.Wait(0.5f);
			Gus.animController.anim.SetFloat("run_speed", 1f);
			Gus.animController.isSliding = true;
			player.Wait(1f);
			// With run_speed 1, the slide ends within a second.
			Assert.False(Gus.animController.isSliding);
			played.Clear();
			player.Run("click 0001");
			player.Wait(3f);
			Assert.Contains("snd_footstep_1", played);
			Assert.Contains("snd_footstep_2", played);
			Assert.Contains(played, n => n.StartsWith("snd_mg_burst_"));
			GameObject flash = Get<RandomMachineFire>("MachineGun").particles, helmet = GameObject.Find("attachment_helmet_forward(Clone)");
			Renderer smoke = Get<MeshRenderer>("Smoke");
			Vector2 drift = Offset(smoke);
			HashSet<bool> flashes = new HashSet<bool>();
			// 90 frames is 1.5 s. Seeing both true and false means the muzzle flash turned on and
			// off.
			for (int i = 0; i < 90; i++, player.Frame())
				flashes.Add(flash.activeSelf);
			Assert.Equal(2, flashes.Count);
			Assert.NotEqual(drift, Offset(smoke));
			Assert.NotEqual(0f, helmet.transform.FindChild("ring_1").localPosition.y);
			Assert.True(Offset(helmet.renderer).x > 1f);
			UVScaler ring = Get<UVScaler>("Ring");
			Assert.Equal(new Vector2(ring.uv_x, 0f), Offset(ring.ring.renderer));
			Assert.True(ring.uv_x > 0f);
			Assert.NotEqual(Vector3.one, GameObject.Find("streak_1").transform.localScale);
			Assert.True(Get<Transform>("Sails").rotation.eulerAngles.z > 1f);
			// The fade is fully transparent and spans the whole screen width.
			Assert.Equal((0f, 1f), (Get<GUITexture>("Fade").color.a, Get<GUITexture>("Fade").pixelInset.width / Screen.width));
			Assert.Equal((-1f, 55f), (Camera.main.depth, (float)Math.Round(Camera.main.fieldOfView)));
			Assert.Equal(Vector3.zero, Get<Transform>("RequiredLevelObjects").localPosition + Get<Transform>("Windmill").localPosition);
			// The gas stays 40 m ahead of Gus, to one decimal place.
			Assert.Equal(40f, At("MartianGas(Clone)").z - Gus.transform.position.z, 1);
			ClusterController clusters = UnityEngine.Object.FindObjectOfType(typeof(ClusterController)) as ClusterController;
			Assert.All(clusters.visibleClusters, c => Assert.True(c.transform.FindChild("Debris").GetComponent<Animation>() == null && c.gameObject.GetComponentInChildren<MeshCollider>() == null));
			Assert.Contains(clusters.visibleClusters, c => c.transform.FindChild("Debris").localEulerAngles.y != 0f);
			Assert.StartsWith("start_trench", Get<Transform>("Wreck").parent.name);
			PlayerMotor soldier = Get<PlayerMotor>("Soldier");
			Assert.True(!soldier.doJump && soldier.isGrounded && soldier.rigidbody.velocity.z > 9f);
			Assert.True(Get<Rigidbody>("Martian").velocity.z > 1f);
			Assert.Equal(At("Martian"), At("CatchZone"));
			// The chase camera trails the soldier by 7 to 9 m.
			Assert.InRange(soldier.transform.position.z - At("ChaseCam").z, 7f, 9f);
			soldier.movementDirection.x = 0.2f;
			player.Wait(0.5f);
			// A steering input of 0.2 gives a sideways speed of 0.5 to 1.05 within half a second.
			Assert.InRange(soldier.rigidbody.velocity.x, 0.5f, 1.05f);
			player.Run("click Pause");
			player.Run("click Info");
			Assert.Equal((true, false), (GameObject.Find("InfoScreen") != null, GameObject.Find("PauseScreen") != null));
			player.Run("click InfoClose");
			Assert.Equal((false, true), (GameObject.Find("InfoScreen") != null, GameObject.Find("PauseScreen") != null));
		} finally {
			AudioSource.Played -= heard;
		}
	}

	[Fact]
	public void MartiansUIButtonSoundClicksOnlyWhileTheSoundIsOn()
	{
		Player player = RunTests.Boot();
		List<string> played = new List<string>();
		Action<AudioClip> heard = c => played.Add(c.name);
		AudioSource.Played += heard;
		try {
			foreach (string button in new[] { "Settings", "Sound", "Back", "Settings" })
				player.Run("click " + button);
		} finally {
			AudioSource.Played -= heard;
		}
		// Only the first Settings click is heard. The Sound button turns sound off, and its own
		// click and the later ones make no sound.
		Assert.Equal(new[] { "snd_uiClick_1" }, played.Where(n => n.StartsWith("snd_ui")));
	}

	// Under a parent offset from the origin, the list keeps its other axes.
	[Fact]
	public void DragPanelSnapSpringsTheListToTheNearestRowWithinItsEndsOnceThePointerIsReleased()
	{
		StoreTests.Isolate();
		Player player = RunTests.Boot();
		player.Run("click Store");
		player.Run("click TabUniforms");
		Transform list = GameObject.Find("UniformsGrid").transform;
		// The parent is moved off the origin; the snap must still leave the list's local x and z
		// at 0.
		list.parent.localPosition = new Vector3(40f, 0f, -10f);
		// Rows are 185 apart. -60 springs back to the first row at 0, and 5000 to the last row at
		// (childCount - 1) * 185.
		foreach ((float dragged, float snapped) in new[] { (300f, 185f), (-60f, 0f), (5000f, (list.childCount - 1) * 185f) }) {
			list.localPosition = new Vector3(0f, dragged, 0f);
			player.Run("touch 640 360");
			player.Frame();
			Assert.Equal(dragged, list.localPosition.y);
			player.Run("touch");
			player.Wait(1f);
			Assert.Equal(new Vector3(0f, snapped, 0f), list.localPosition);
		}
	}
}
