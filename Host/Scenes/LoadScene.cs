/*
 * Builds the "Load" scene: GameEntry every time, plus the loading overlay and the "Persistent"
 * tree only when no earlier load has made them. Both trees carry DontDestroy. The Persistent build
 * adds managers first, then the prefab holders, then fills and dresses them.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

// "Load": the loading overlay, GameEntry, and the objects that live for the whole game (built once; DontDestroy keeps them).
public static class LoadScene
{
	public static void Build()
	{
		// A "Persistent" object already present means an earlier load built both trees; building
		// them again would create a second set of managers.
		bool kept = GameObject.Find("Persistent") != null;
		if (!kept)
			Overlay();
		new GameObject("GameEntry").AddComponent<GameEntry>();
		if (!kept)
			Persistent();
	}

	public static void Overlay()
	{
		GameObject root = new GameObject("LoadingOverlay");
		root.AddComponent<DontDestroy>();
		LoadingOverlay overlay = root.AddComponent<LoadingOverlay>();
		overlay.pannel = root.AddComponent<UIPanel>();
		// Both fades last 0.5 s, start disabled and report to the root by name. Fade-in runs alpha
		// 0 to 1 and calls FadeInComplete; fade-out runs 1 to 0 and calls FadeOutComplete.
		overlay.tweenInFade = Fade(root, 0f, 1f, "FadeInComplete");
		overlay.tweenOutFade = Fade(root, 1f, 0f, "FadeOutComplete");
		overlay.backgroundTexture = Make.Add<UITexture>(root, "Background");
		overlay.logo = Make.Add<UITexture>(root, "Logo");
		overlay.loadingBarGroup = Make.Child(root, "LoadingBarGroup");
		overlay.loadingBar = Make.Sprite(overlay.loadingBarGroup, "LoadingBar", "loading_bar");
	}

	static TweenAlpha Fade(GameObject go, float from, float to, string finished)
	{
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.from = from;
		tween.to = to;
		tween.duration = 0.5f;
		tween.eventReceiver = go;
		tween.callWhenFinished = finished;
		tween.enabled = false;
		return tween;
	}

	public static void Persistent()
	{
		GameObject root = new GameObject("Persistent");
		root.AddComponent<DontDestroy>();
		// The ad defaults are written into the ResourceLoader's cached configuration as soon as
		// the loader is added.
		Ads(Make.Add<ResourceLoader>(root, "ResourceLoader").CachedAdConfiguration);
		// appStore is set by field name through Make.Set.
		Make.Set(Make.Add<AnalyticsManager>(root, "AnalyticsManager"), "appStore", AppStoresEnum.amazon);
		Make.Add<AchievementsManager>(root, "AchievementsManager");
		PersistentMusic music = Make.Add<PersistentMusic>(root, "PersistentMusic");
		music.audioListener = music.gameObject.AddComponent<AudioListener>();
		music.playerDeathSound = Make.Clip("snd_player_death");
		music.menuMusic = Make.Source(music.gameObject, "MenuMusic", "music_menu", true);
		music.gameMusic = Make.Source(music.gameObject, "GameMusic", "music_game", true);
		RewardPanel(root);
		// Each type gets a child named after it, e.g. "DynamicLevelPrefabs". They must exist
		// before Prefabs.Fill and Dressing.Persistent, which finds two of them with
		// GetComponentInChildren.
		foreach (Type type in new[] { typeof(DynamicLevelPrefabs), typeof(DynamicPickupPrefabs), typeof(ItemMeshes), typeof(UniformRefs), typeof(DynamicSounds), typeof(CBUIManagerMartians), typeof(VungleMartiansManager) })
			Make.Child(root, type.Name).AddComponent(type);
		Prefabs.Fill(root);
		Dressing.Persistent(root);
		// the vendor SDKs' manager prefabs (placeholders: the stand-ins need no manager object)
		Make.Add<RequiredPrefabs>(root, "RequiredPrefabs").prefabs = Array.ConvertAll(new[] { "PlayHavenManager", "ChartboostManager", "GPGManager", "EtceteraAndroidManager" }, Engine.NewPrefab);
	}

	// The inspector's ad settings (kept until the first save; then the saved ones): every interstitial placement on, one ad every second check.
	static void Ads(AdConfiguration ads)
	{
		ads.MainMenu = ads.GameEnd = ads.GameEndRetry = ads.GameEndOpenStore = true;
		ads.AdDelay = 2;
	}

	// One RewardItem a day of the shipped DailyRewards; panel is the panel's own object.
	static void RewardPanel(GameObject root)
	{
		DailyRewardPanel panel = Make.Add<DailyRewardPanel>(root, "DailyRewardPanel");
		panel.panel = panel.gameObject;
		// The day count is the number of "<Reward>" tags in the DailyRewards text. Seven tags make
		// Day1 to Day7, and none leaves only the close button.
		int days = Regex.Matches(((TextAsset)Resources.Load("DailyRewards")).text, "<Reward>").Count;
		for (int i = 0; i < days; i++) {
			RewardItem item = Make.Add<RewardItem>(panel.panel, "Day" + (i + 1));
			item.dayLabel = item.gameObject.AddComponent<UILabel>();
			item.rationsLabel = Make.Label(item.gameObject, "Rations", "");
			item.victisiteLabel = Make.Label(item.gameObject, "Victisite", "");
			item.lockedIcon = Make.Sprite(item.gameObject, "Locked", "reward_locked").gameObject;
			item.claimedIcon = Make.Sprite(item.gameObject, "Claimed", "reward_claimed").gameObject;
			item.todayIcon = Make.Sprite(item.gameObject, "Today", "reward_today").gameObject;
			panel.rewardItems.Add(item);
		}
		Make.Button(panel.panel, "RewardClose", panel.panel, "OnClosePressed", "CLOSE");
	}
}
