/*
 * Checks the startup rules on objects built in each test: when the daily reward falls due and when
 * it restarts from day one, the ad countdown, and how a MonoSingleton's Instance follows scene
 * loads. Fresh resets the engine and points PlayerPrefs at a new file.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules issue 3's jobs rest on.
public class StartupRuleTests
{
	static void Fresh()
	{
		Engine.Reset();
		PlayerPrefs.FilePath = StartupJobTests.NewPrefs();
	}

	[Fact]
	public void DailyRewardIsNeverDueOnTheFirstCheckThenDueAfterTheOffsetAndRestartsAfterTwoOffsets()
	{
		Fresh();
		// With a 60-minute offset and 3 claimed, 61 minutes ago is not due on the first check but
		// due on the second, and 59 is not due and keeps the count. At 121, past two offsets, it
		// is due again, with the count back to 0 and the first reward locked.
		DailyRewards rewards = new DailyRewards { minuteOffset = 60, numberOfDailyRewardsClaimed = 3 };
		rewards.rewards.Add(new Reward());
		rewards.lastRewardGranted = DateTime.Now.AddMinutes(-61);
		Assert.False(rewards.dailyRewardAvailable());
		Assert.True(rewards.dailyRewardAvailable());
		rewards.lastRewardGranted = DateTime.Now.AddMinutes(-59);
		Assert.False(rewards.dailyRewardAvailable());
		Assert.Equal(3, rewards.numberOfDailyRewardsClaimed);
		rewards.lastRewardGranted = DateTime.Now.AddMinutes(-121);
		Assert.True(rewards.dailyRewardAvailable());
		Assert.Equal(0, rewards.numberOfDailyRewardsClaimed);
		Assert.True(rewards.rewards[0].locked);
	}

	[Fact]
	public void AfterTheLastDayTheRewardsStartAgainFromTheFirst()
	{
		StartupJobTests.Boot(StartupJobTests.NewPrefs());
		DailyRewards rewards = ResourceLoader.Instance.CachedDailyRewards;
		int last = rewards.rewards.Count - 1, rc = ResourceLoader.Instance.CachedGameplayVars.RationCards;
		// Claiming the last day pays its rations, then sets the count to 0 and locks every reward.
		rewards.numberOfDailyRewardsClaimed = last;
		DailyRewardPanel.Instance.unlockReward();
		Assert.Equal(rc + rewards.rewards[last].rations, ResourceLoader.Instance.CachedGameplayVars.RationCards);
		Assert.Equal(0, rewards.numberOfDailyRewardsClaimed);
		Assert.All(rewards.rewards, reward => Assert.True(reward.locked));
	}

	[Fact]
	public void ShowAdSaysYesEveryAdDelayTimes()
	{
		Fresh();
		AdConfiguration ads = new AdConfiguration { AdDelay = 3, AdCount = 0 };
		// With AdDelay 3 from a count of 0, the third and sixth calls say yes.
		bool[] shown = Enumerable.Range(0, 6).Select(i => ads.ShowAd()).ToArray();
		Assert.Equal(new[] { false, false, true, false, false, true }, shown);
	}

	[Fact]
	public void MonoSingletonFindsTheSceneObjectBeforeItsAwakeAndFollowsSceneLoads()
	{
		Fresh();
		DynamicSounds first = null, second = null;
		// Instance is read inside the scene setup that adds the component, before a frame has run.
		Engine.RegisterScene("A", () => {
			new GameObject("Sounds").AddComponent<DynamicSounds>();
			first = DynamicSounds.Instance;
		});
		Engine.RegisterScene("B", () => second = new GameObject("Sounds").AddComponent<DynamicSounds>());
		Application.LoadLevel("A");
		Engine.Step();
		Assert.NotNull(first);
		Assert.Same(first, DynamicSounds.Instance);
		Application.LoadLevel("B");
		Engine.Step();
		// Unity's bool conversion is false for a destroyed object: loading B destroys A's object,
		// and Instance moves to B's.
		Assert.False(first);
		Assert.Same(second, DynamicSounds.Instance);
		// Kept across the load, second stays the Instance even though scene A adds a new Sounds
		// object.
		UnityEngine.Object.DontDestroyOnLoad(second);
		Application.LoadLevel("A");
		Engine.Step();
		Assert.Same(second, DynamicSounds.Instance);
	}
}
