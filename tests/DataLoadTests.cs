using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataLoadTests
{
	[Fact]
	public void NewInstallLoadsShippedDataGetsStartingCurrenciesAndReadsSavedProgressBack()
	{
		Engine.Reset();
		// A fresh random folder gives each run an empty prefs file, so the loader treats this as a
		// new install and nothing saved by other tests leaks in.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "prefs.txt");
		GameObject overlay = new GameObject("LoadingOverlay");
		LoadingOverlay loading = overlay.AddComponent<LoadingOverlay>();
		loading.loadingBar = new GameObject("bar").AddComponent<UISprite>();
		new GameObject("GameEntry").AddComponent<GameEntry>();

		ResourceLoader loader = MonoSingleton<ResourceLoader>.Instance;
		Assert.NotEmpty(loader.CachedGameItems.powerups);
		Assert.NotEmpty(loader.CachedPlayerLevels.levels);
		Assert.NotEmpty(loader.CachedStorePurchases.purchases);
		Assert.NotEmpty(loader.CachedUniforms.playerUniforms);
		Assert.NotEmpty(loader.CachedRanks.playerRanks);
		Assert.NotEmpty(loader.CachedDailyRewards.rewards);
		Assert.NotEmpty(loader.CachedAchievements.collection);
		Assert.NotNull(loader.CachedAchievementProgress);
		Assert.NotNull(loader.CachedAdConfiguration);
		GameplayModifiers modifiers = loader.CachedGameplayModifiers;
		// On a new install the currencies start at the modifiers' starting values.
		Assert.Equal(modifiers.startingLM, loader.CachedGameplayVars.LivingMetal);
		Assert.Equal(modifiers.startingRC, loader.CachedGameplayVars.RationCards);

		loader.CachedGameplayVars.RationCards += 120;
		loader.CachedGameplayVars.playerLevel = 3;
		loader.CachedGameplayVars.experience = 42;
		loader.SaveAll();
		// After the reset the next Instance is a new loader, checked below, so these values can
		// only come back from the prefs file SaveAll wrote.
		Engine.Reset();

		PersistentGameVars saved = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars;
		Assert.NotSame(loader, ResourceLoader.Instance);
		Assert.Equal(modifiers.startingLM, saved.LivingMetal);
		Assert.Equal(modifiers.startingRC + 120, saved.RationCards);
		Assert.Equal(3, saved.playerLevel);
		Assert.Equal(42, saved.experience);
	}
}
