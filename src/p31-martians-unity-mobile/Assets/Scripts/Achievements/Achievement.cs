/*
 * Tracks one achievement's progress by counting either distance or matching collected item ids
 * against collectionTarget, kept as a 0–1 fraction in completionPerc. Evaluate changes that state:
 * on completion it saves progress through AchievementsManager, then either reports to
 * PlayGameServices (system achievements) or raises onAchievementComplete; otherwise UpdateProgress
 * keeps or resets the count and saves it. PreProcess and QuickCheck repeat the same arithmetic on
 * local copies without changing any field. PreProcess returns the rewardLM bonus a run would earn,
 * and QuickCheck returns the clamped fraction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Achievement 
{
    public delegate void AchievementComplete(int id);
    /// <summary>
    /// Raised with achievementId only when a non-system achievement completes inside Evaluate.
    /// </summary>
    public event AchievementComplete onAchievementComplete;
    
    // Extra return reward and Level Multiplier.
    public int rewardLM = 0;
    public int rewardRC = 0;
    public int appleID = -1;
    public int achievementId = -1;
    public int previousDist;
    public int collectionCount = 0;
    /// <summary>
    /// Set by UpdateProgress to the accumulated fraction, or to 0 for non-accumulative
    /// achievements.
    /// </summary>
    public float previousCompletionPerc = 0;
    /// <summary>
    /// Once this reaches 1, IsComplete is true and Evaluate and PreProcess return immediately.
    /// </summary>
    public float completionPerc = 0;
    public float collectionTarget = 0;
    public string achievementName;
    public string achievementDesc;
    public string recordId;
    public string icon;
    public string androidID;
    public bool accumulative;
    public bool complete = false;
    public bool system = false;
    public int level = 1;
    
    public GameItemAchievementId collectionID;
    public AchievementType achievementType;
    
    public void Evaluate(List<GameItemAchievementId> ids)
    {
        if (IsComplete()) {
            return;
        }

        // This branch always returns, so distance achievements never reach the id loop below.
        if (collectionID == GameItemAchievementId.DISTANCE)
        {
            // Evaluate Distance achievemet EX 100m
            if (system)
            {
                if (!ids.Contains(GameItemAchievementId.DISTANCE))
                    return;
                // System distance progress moves a fixed 50 per call, matching the increment of 50
                // sent to PlayGameServices; with a target of 500, ten calls complete it.
                collectionCount += 50;
            }
            else
            {
                // Example: count 80, distance 30.7, target 100 gives 80 + 30 = 110, then 1.1,
                // which is clamped to 1 and completes.
                collectionCount += (int)AchievementsManager.Instance.distanceTraveled;
            }

            completionPerc = collectionCount / collectionTarget;
            completionPerc = Mathf.Clamp(completionPerc, 0f, 1f);

            if (completionPerc >= 1.0f)
            {
                AchievementsManager.Instance.saveProgress(this.achievementId, collectionID, collectionCount, system);

                if (system)
                {
                    Debug.Log("ACHIVEMENT COMPLETE:" + appleID.ToString() + " - " + achievementName + " - " + completionPerc + " - " + collectionCount + "/" + collectionTarget);
                    PlayGameServices.unlockAchievement(androidID, true);
                }
                else
                    onAchievementComplete(achievementId);
            }
            else
            {
                if (system)
                {
                    Debug.Log("ACHIVEMENT UPDATE XX :" + androidID.ToString() + " - " + achievementName + " - " + completionPerc + " - " + collectionCount + "/" + collectionTarget);
                    PlayGameServices.incrementAchievement(androidID, 50);
                }

                // For non-accumulative achievements this resets collectionCount to 0, so the
                // target must be reached within a single call.
                UpdateProgress();
            }

            return;
        }

        // Each id equal to collectionID adds one to the count.
        for (int i = 0; i < ids.Count; i++)
        {
            if (ids[i] == collectionID)
            {
                collectionCount += 1;
                completionPerc = collectionCount / collectionTarget;

                // Completion requires the count to land exactly on the target; a count already
                // past it keeps incrementing without completing here.
                if (collectionCount == collectionTarget)
                {
                    i = ids.Count;
                    AchievementsManager.Instance.saveProgress(this.achievementId, collectionID, collectionCount, system);

                    if (system)
                    {
                        Debug.Log("ACHIVEMENT COMPLETE:" + androidID.ToString() + " - " + achievementName + " - " + completionPerc + " - " + collectionCount + "/" + collectionTarget);
                        PlayGameServices.incrementAchievement(androidID, 1);
                        PlayGameServices.unlockAchievement(androidID, true);

                        // Only system achievements are added to the cached completed list.
                        ResourceLoader.Instance.CachedAchievementProgress.completedSystemAchievements.Add(this.achievementId);
                    }
                    else
                        onAchievementComplete(achievementId);

                    return;
                }
                else
                {
                    if (system)
                    {
                        Debug.Log("ACHIVEMENT UPDATE XX :" + androidID.ToString() + " - " + achievementName + " - " + completionPerc + " - " + collectionCount + "/" + collectionTarget);
                        PlayGameServices.incrementAchievement(androidID, 1);
                    }
                }
            }
        }

        // Reached when the loop ends without completing, including when no id matched.
        UpdateProgress();
    }

    /// <summary>
    /// Predicts this run's outcome using copies of the count: returns rewardLM if the run would
    /// complete the achievement, otherwise 0.
    /// </summary>
    public int PreProcess(List<GameItemAchievementId> ids)
    {        
        if (IsComplete())
            return 0;

        int _collectionCount = collectionCount;
        float _completionPerc;

        if (collectionID == GameItemAchievementId.DISTANCE)
        {
            // Evaluate Distance achievemet EX 100m
            _collectionCount += (int)AchievementsManager.Instance.distanceTraveled;
            _completionPerc = _collectionCount / collectionTarget;

            // If the distance falls short, execution continues into the id loop below instead of
            // returning.
            if (_completionPerc >= 1.0f)
                return rewardLM; //Reward with LM extra         
        }

        for (int i = 0; i < ids.Count; i++)
        {
            if (ids[i] == collectionID)
            {
                _collectionCount += 1;
                _completionPerc = _collectionCount / collectionTarget;

                if (_collectionCount == collectionTarget)
                    return rewardLM; //Reward with LM extra

            }
        }
        
        return 0; //No reward with LM extra
    }

    /// <summary>
    /// Accumulative achievements keep collectionCount and record its fraction; others start again
    /// from zero. Either way the resulting count is saved.
    /// </summary>
    private void UpdateProgress()
    {
        Debug.Log("UpdateProgress");
        if (accumulative)
            previousCompletionPerc = collectionCount / collectionTarget;
        else
        {
            previousCompletionPerc = 0.0f;
            collectionCount = 0;
        }

        Debug.Log("UpdateProgress " + achievementId);
        Debug.Log("UpdateProgress " + collectionID);
        Debug.Log("UpdateProgress " + collectionCount);
        Debug.Log("UpdateProgress " + system);

        AchievementsManager.Instance.saveProgress(achievementId, collectionID, collectionCount, system);
    }

    public bool IsComplete()
    {
        return completionPerc >= 1.0f;
    }

    /// <summary>
    /// Reads the collected ids from AchievementsManager and distance from TransientData rather than
    /// taking parameters; returns 0 when neither contributes.
    /// </summary>
    public float QuickCheck()
    {
        List<GameItemAchievementId> ids = AchievementsManager.Instance.idsCollected;

        int _collectionCount = collectionCount;
        float _completionPerc = 0;

        if (collectionID == GameItemAchievementId.DISTANCE)
        {
            // Evaluate Distance achievemet EX 100m
            _collectionCount += MonoSingleton<ResourceLoader>.Instance.TransientData.DistanceTraveled;
            _completionPerc = _collectionCount / collectionTarget;
        }

        for (int i = 0; i < ids.Count; i++)
        {
            if (ids[i] == collectionID)
            {
                _collectionCount += 1;
                _completionPerc = _collectionCount / collectionTarget;
            }
        }

        // Clamping keeps the value between 0 and 1 even when the count passes the target.
        _completionPerc = Mathf.Clamp(_completionPerc, 0f, 1f);
        
        return _completionPerc;
    }
}
