/*
 * Fills one day's tile from the reward DailyRewardPanel.Instance gives for itemIndex, hides any
 * label whose amount is zero and shows exactly one state icon. rewardPlayer pays an unlocked
 * reward through the cached daily rewards and marks the tile claimed; a locked one pays nothing
 * and returns false.
 */
using UnityEngine;

public class RewardItem : MonoBehaviour
{
	public int itemIndex;
	public UILabel dayLabel;
	public UILabel rationsLabel;
	public UILabel victisiteLabel;
	public GameObject lockedIcon;
	public GameObject claimedIcon;
	public GameObject todayIcon;

	public void Setup()
	{
		Reward reward = DailyRewardPanel.Instance.GetReward(itemIndex);
		dayLabel.text = "DAY " + (itemIndex + 1);
		rationsLabel.text = reward.rations + "[RC]";
		victisiteLabel.text = reward.victisite + "[LM]";
		rationsLabel.gameObject.SetActive(reward.rations > 0);
		victisiteLabel.gameObject.SetActive(reward.victisite > 0);
		ShowState(reward.locked, !reward.locked, false);
	}

	public void Setup(int numberOfDailyRewardsClaimed)
	{
		Setup();
		// Overrides the lock-based icons: with 2 claimed, tiles 0 and 1 show claimed, tile 2 shows
		// today and later tiles show locked.
		ShowState(itemIndex > numberOfDailyRewardsClaimed, itemIndex < numberOfDailyRewardsClaimed, itemIndex == numberOfDailyRewardsClaimed);
	}

	public bool rewardPlayer()
	{
		Reward reward = DailyRewardPanel.Instance.GetReward(itemIndex);
		if(reward.locked)
		{
			return false;
		}

		ResourceLoader.Instance.CachedDailyRewards.rewardPlayer(reward.rations, reward.victisite);
		ShowState(false, true, false);
		return true;
	}

	void ShowState(bool locked, bool claimed, bool today)
	{
		lockedIcon.SetActive(locked);
		claimedIcon.SetActive(claimed);
		todayIcon.SetActive(today);
	}
}
