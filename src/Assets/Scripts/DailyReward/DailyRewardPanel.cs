/*
 * Shows a row of reward items bound to the cached daily rewards, pays out the reward at the
 * current claim count and moves that count forward. Each time the panel is enabled, every item is
 * set up again with the claim count and closing is blocked. After a completed claim the count
 * wraps to zero once it passes the last reward, everything is saved, and a coroutine allows
 * closing after 60 frames. Closing hides the panel and then raises CloseComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;


public class DailyRewardPanel : MonoSingleton<DailyRewardPanel> {
	public GameObject panel;
	public List<RewardItem> rewardItems = new List<RewardItem>();
	
	/// <summary>
	/// The empty default delegate lets this be raised with no subscribers.
	/// </summary>
	public static event Action CloseComplete = delegate { };
	
	public bool canClose = false;
	
	#region IModelGameObject implementation
	/// <summary>
	/// Gives each item its list position so it matches the same slot in the cached rewards.
	/// </summary>
	protected override void Init() {
		this.gameObject.SetActive(false);
		for (int i = 0; i < rewardItems.Count; i++) {
			rewardItems[i].itemIndex = i;
		}
	}
	#endregion
	
	void Start () {
	}
	
	public void ResetRewards() {
		for (int i = 0; i < rewardItems.Count; i++) {
			rewardItems[i].Setup();
		}
	}
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable() {
		canClose = false;
		for (int i = 0; i < rewardItems.Count; i++) {
			rewardItems[i].Setup(ResourceLoader.Instance.CachedDailyRewards.numberOfDailyRewardsClaimed);
		}
	}
	
	/// <summary>
	/// Example with 7 rewards and a count of 6: slot 6 is paid, the index becomes 7, which is above
	/// 6, so the count wraps to 0 and the rewards are reset. If rewardPlayer returns false, nothing
	/// is saved and closing stays blocked.
	/// </summary>
	public void unlockReward() {
		int index = ResourceLoader.Instance.CachedDailyRewards.numberOfDailyRewardsClaimed;
		
		RewardItem itemUnlocked = rewardItems[index];
		Reward reward = ResourceLoader.Instance.CachedDailyRewards.rewards[index];
		reward.locked = false;
		bool didComplete = itemUnlocked.rewardPlayer();
		
		if (!didComplete) {
			return;
		}
		
		index++;
		
		if (index > ResourceLoader.Instance.CachedDailyRewards.rewards.Count -1) {
			index = 0;
			ResourceLoader.Instance.CachedDailyRewards.ResetRewards();
		}
		
		ResourceLoader.Instance.CachedDailyRewards.numberOfDailyRewardsClaimed = index;
		ResourceLoader.Instance.SaveAll();
		
		StartCoroutine("EnableClose");
	}
	
	public Reward GetReward(int requestIndex) {
		return ResourceLoader.Instance.CachedDailyRewards.rewards[requestIndex];
	}
	
	/// <summary>
	/// Counts frames, not seconds, so the wait lasts one second only at 60 frames per second.
	/// </summary>
	IEnumerator EnableClose() {
		int t = 0;
		while(t < 60) { //1 sec
			yield return new WaitForEndOfFrame();
			t++;
		}
		
		canClose = true;
	}
	
	/// <summary>
	/// Does nothing until EnableClose has run to the end, and OnEnable clears the flag again
	/// whenever the panel opens.
	/// </summary>
	void OnClosePressed() {
		if (canClose) {
			this.gameObject.SetActive(false);
			CloseComplete();
		}
	}
}
