using System;
using UnityEngine;
using System.Collections.Generic;

//This class mainly represents when the last time a reward was given to the player 
//as well as a collection of rewards

[Serializable]
public class DailyRewards
{
    public static event Action ResetRewardsEvent = delegate {};

    public bool firstLoad = true;

    public int numberOfDailyRewardsClaimed = 0;  //this is how many whole days player has claimed rewards for

    public int minuteOffset = 1440;  //1440 minutes = 24 hours

    public DateTime lastRewardGranted = default(DateTime);

    public List<Reward> rewards = new List<Reward>();

    public void ResetRewards()
    {       
        for (int i = 0; i < rewards.Count; i++)
        {
            rewards[i].locked = true;
        }
        Debug.LogWarning("RESET resetRewardsEvent RESET");
        DailyRewardPanel.Instance.ResetRewards();
    }

    //Check if condition have been met to provide the player with reward
    public bool dailyRewardAvailable()
    {
        DateTime dateTimeNow = DateTime.Now;
        DateTime lastGranted = lastRewardGranted;
        var currentRewardTime = dateTimeNow - lastGranted;
        // If more than two offset periods have passed since the last grant (2880 minutes with the
        // default 1440), the claimed count and every reward's lock are reset before availability
        // is decided. A default lastRewardGranted gives a span far over this, so a player who was
        // never rewarded is reset here.
        if (currentRewardTime.TotalMinutes > (2 * minuteOffset))  //allows player two days before rewards rest
        {
            numberOfDailyRewardsClaimed = 0;
            ResetRewards();
        }

        // The reset above still runs on this first call. Only the availability answer is
        // suppressed, and the flag is then cleared so later calls compare elapsed time.
        if (firstLoad == true)  //If this is the first time the player has interacted with the reward panel, return false
        {
            firstLoad = false;
            return false;
        }

        // Example: a grant 25 hours ago is 1500 minutes, and 1500 > 1440 returns true.
        return currentRewardTime.TotalMinutes > minuteOffset;
    }

    public void rewardPlayer(int rations, int victisite)
    {
        Debug.Log("rewardPlayer rations" + rations + " victisite:" + victisite);
        ResourceLoader.Instance.CachedGameplayVars.RationCards += rations;
        ResourceLoader.Instance.CachedGameplayVars.LivingMetal += victisite;
        //Grab and set the DateTime to now
        lastRewardGranted = DateTime.Now;

        // The save runs after the timestamp is set, so the stored time is the one later
        // elapsed-time checks measure from.
        ResourceLoader.Instance.SaveAll();
    }
}
