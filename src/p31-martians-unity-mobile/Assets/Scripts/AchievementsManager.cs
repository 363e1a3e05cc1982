/*
 * Runs achievement tracking for a play session. It keeps two active achievement slots for the
 * current level, records the item ids collected during the session, evaluates achievements against
 * them and writes progress back into ResourceLoader's cached AchievementProgress. SetLevel or
 * Reset must run before the slot-based calls, because they fill currentAchievements from the saved
 * slots through UpdateActiveAchievements. When an achievement completes, its id is stored in the
 * level's completed list and logged to analytics. GetNextAchievement then swaps the finished slot
 * for the first catalog achievement that is neither completed nor already shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager : MonoSingleton<AchievementsManager>
{
    /// <summary>
    /// Achievement catalog used by GetAchievement and FindIncompleteAchievement. It is copied from
    /// ResourceLoader in Init and replaced whenever ResourceLoader raises AchievementsUpdatedEvent.
    /// </summary>
    [SerializeField] private Achievements allAchievements;
    public float distanceTraveled;

    public bool AllAchievementsComplete = false;

    public bool showDebug = true;

    public List<GameItemAchievementId> idsCollected = new List<GameItemAchievementId>();

    private List<CurrentAchievement> activeAchievements = new List<CurrentAchievement>(); //Define what Achievement will accomplish for the next session
    public List<Achievement> currentAchievements = new List<Achievement>();//Current Achievements for the session

    /// <summary>
    /// Level key passed to every AchievementProgress lookup. Slot calls need "1", "2" or "3",
    /// because any other key yields a null list and the indexing that follows throws.
    /// </summary>
    string currentLevel = "1";

    protected override void Init()
    {
        this.showDebug = ResourceLoader.Instance.CachedGameplayVars.DebugMenu;

        LoadAchievements();
    }

    public void SetLevel(string level)
    {
        this.currentLevel = level;

        allAchievements.SetLevel(currentLevel);

        this.activeAchievements.Clear();

        // Indexes 0 and 1 are present for a valid level because CurrentAchievements seeds at least
        // two slots. The entries are the saved CurrentAchievement objects themselves, so later
        // edits by saveProgress and saveNewAchievement act on the same instances.
        this.activeAchievements.Add(ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[0]);
        this.activeAchievements.Add(ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[1]);

        UpdateActiveAchievements();
    }

    private void LoadAchievements()
    {
        allAchievements = ResourceLoader.Instance.CachedAchievements;
        ResourceLoader.AchievementsUpdatedEvent += HandleAchievementsUpdatedEvent;
    }

    public void AddId(GameItemAchievementId id)
    {
        // System achievements are evaluated against this single id before it is appended to the
        // session list that EvaluateAchievement and preprocess read.
        EvaluateSystemAchievement(id);
        idsCollected.Add(id);
    }

    public PreProcessData preprocess()
    {
        PreProcessData preprocessData = new PreProcessData();
        preprocessData.achievementReward = new List<int>();

        int rewardAchievementLM = 0;
        int currentRew = 0;

        // Gathers each slot's positive PreProcess result in slot order. Zero results are skipped,
        // so the reward list can be shorter than the number of slots.
        for (int i = 0; i < currentAchievements.Count; i++)
        {   
             currentRew = currentAchievements[i].PreProcess(idsCollected);
             rewardAchievementLM += currentAchievements[i].PreProcess(idsCollected);

             if(currentRew > 0)
                 preprocessData.achievementReward.Add(currentRew);
        }

        return preprocessData;
    }

    public List<Achievement> EvaluateAchievement(int id)
    {
        Debug.Log("EvaluateAchievement " + id);
        Debug.Log("EvaluateAchievement " + idsCollected);
        // Only slots whose achievementId equals id are evaluated, each against the full session id
        // list. The whole slot list is returned either way, so an unmatched id gets it back
        // unchanged.
        for (int i = 0; i < currentAchievements.Count; i++)
        {
            if (currentAchievements[i].achievementId == id)
                currentAchievements[i].Evaluate(this.idsCollected);
        }
        
        return currentAchievements;
    }

    public void EvaluateSystemAchievement(GameItemAchievementId id)
    {
        Debug.Log("==== EvaluateSystemAchievement ==== " + id);
        // System achievements see a one-element list holding just this pickup, not the session ids
        // gathered so far.
        List<GameItemAchievementId> _idsCollected = new List<GameItemAchievementId>();
        _idsCollected.Add(id);

        for (int i = 0; i < ResourceLoader.Instance.CachedAchievements.systemAchievements.Count; i++)
        {
            ResourceLoader.Instance.CachedAchievements.systemAchievements[i].Evaluate(_idsCollected);
        }
    }

    public void Clear()
    {
        idsCollected.Clear();
        distanceTraveled = 0.0f;
    }

    /// <summary>
    /// Rebuilds currentAchievements from the saved slots, copying each saved collection count onto
    /// the catalog achievement found by id. An id that is not in the catalog yields a fresh
    /// Achievement.
    /// </summary>
    private List<Achievement> UpdateActiveAchievements()
    {
        this.currentAchievements.Clear();
        
        for (int i = 0; i < activeAchievements.Count; i++)
        {
            Achievement achievement = GetAchievement(activeAchievements[i].Id);
            achievement.collectionCount = activeAchievements[i].CollectionCount;

            // Removing the handler before adding it keeps one subscription per achievement, even
            // when SetLevel and Reset rebuild the slots again and again.
            achievement.onAchievementComplete -= this.onAchievementComplete;
            achievement.onAchievementComplete += this.onAchievementComplete;
            currentAchievements.Add(achievement);
        }

        return currentAchievements;
    }

    void onAchievementComplete(int id)
    {        
        // Records completion under the current level. This is the list IsComplete reads when
        // FindIncompleteAchievement picks a replacement.
        ResourceLoader.Instance.CachedAchievementProgress.CompletedIds(currentLevel).Add(id);

        string completedIds= "";
        for (int a = 0; a < ResourceLoader.Instance.CachedAchievementProgress.CompletedIds(currentLevel).Count; a++)
            completedIds += ResourceLoader.Instance.CachedAchievementProgress.CompletedIds(currentLevel)[a].ToString();
        

        Dictionary<string, string> eventParams = new Dictionary<string, string>
        {
            { "playerLevel", ResourceLoader.Instance.CachedGameplayVars.playerLevel.ToString()},
            { "stage", ResourceLoader.Instance.TransientData.GameLevel},
        };

        // The event name joins stage and id with no separator before CompleteID. For example,
        // GameLevel "2" and id 5 give Progress.AchievementForStage.2CompleteID.05.
        AnalyticsManager.Instance.LogNamedEvent ("Progress.AchievementForStage." + ResourceLoader.Instance.TransientData.GameLevel + "CompleteID.0" + id, eventParams, false);
    }    

    public Achievement GetNextAchievement(int completedID)
    {
        for (int i = 0; i < currentAchievements.Count; i++)
        {
            // Replaces the slot holding completedID: the handler moves to the new achievement, and
            // the saved slot's id is rewritten with its count reset to zero. If no slot matches, a
            // fresh Achievement is returned and nothing is saved.
            if(currentAchievements[i].achievementId == completedID)
            {
                currentAchievements[i].onAchievementComplete -= this.onAchievementComplete;
                currentAchievements[i] = FindIncompleteAchievement();
                currentAchievements[i].onAchievementComplete += this.onAchievementComplete;

                saveNewAchievement(completedID, currentAchievements[i].achievementId);
                return currentAchievements[i];
            }
        }

        return new Achievement();
    }

    /// <summary>
    /// Returns the first catalog achievement that is not completed on this level and is not already
    /// in either slot, which requires currentAchievements to hold at least two entries. When none
    /// qualifies, it sets AllAchievementsComplete and returns a fresh Achievement.
    /// </summary>
    private Achievement FindIncompleteAchievement()
    {
        for (int i = 0; i < allAchievements.CURRENT.Count; i++)
        {
            if (!IsComplete(allAchievements.CURRENT[i].achievementId, false))
            {
                if(allAchievements.CURRENT[i].achievementId != this.currentAchievements[0].achievementId && allAchievements.CURRENT[i].achievementId != this.currentAchievements[1].achievementId)
                    return allAchievements.CURRENT[i];
            }
        }

        AllAchievementsComplete = true;

        return new Achievement();
    }

    public void saveProgress(int achievementID, GameItemAchievementId collectionID, int collectionCount, bool systemAchievement)
    {
        // System progress is keyed by collection id, not by achievement id. An existing entry has
        // its count updated in place and the method returns without calling
        // SaveAchievementProgress. Only a new entry is appended and saved.
        if (systemAchievement)
        {
            for (int i = 0; i < ResourceLoader.Instance.CachedAchievementProgress.currentSystemAchievements.Count; i++)
            {        
                if (ResourceLoader.Instance.CachedAchievementProgress.currentSystemAchievements[i].CollectionID == collectionID)
                {
                    ResourceLoader.Instance.CachedAchievementProgress.currentSystemAchievements[i].CollectionCount = collectionCount;
                    return;
                }
            }

            CurrentAchievement systemResult = new CurrentAchievement();
            systemResult.Id = achievementID;
            systemResult.CollectionID = collectionID;
            systemResult.CollectionCount = collectionCount;

            ResourceLoader.Instance.CachedAchievementProgress.currentSystemAchievements.Add(systemResult);
            ResourceLoader.Instance.SaveAchievementProgress();
            return;
        }

        // Level progress updates the saved slot whose Id matches. An unknown id changes nothing,
        // and no save is triggered on this path.
        for (int i = 0; i < ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel).Count; i++)
        {
            if (ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[i].Id == achievementID)
            {
                ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[i].CollectionCount = collectionCount;
                return;
            }
        }
    }

    private void saveNewAchievement(int oldId, int newId)
    {
        for (int i = 0; i < ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel).Count; i++)
        {            
            if (ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[i].Id == oldId)
            {
                ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[i].Id = newId;
                ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[i].CollectionCount = 0;
                return;
            }
        }
    }

    /// <summary>
    /// Linear search of the current level's completed ids, or of the system completed list when
    /// isSystemAchievement is true.
    /// </summary>
    private bool IsComplete(int id, bool isSystemAchievement)
    {
        if (!isSystemAchievement)
        {
            for (int i = 0; i < ResourceLoader.Instance.CachedAchievementProgress.CompletedIds(currentLevel).Count; i++)
            {                
                if (ResourceLoader.Instance.CachedAchievementProgress.CompletedIds(currentLevel)[i] == id)
                        return true;
            }
        }
        else
        {
            for (int i = 0; i < ResourceLoader.Instance.CachedAchievementProgress.completedSystemAchievements.Count; i++)
            {                
                if (ResourceLoader.Instance.CachedAchievementProgress.completedSystemAchievements[i] == id)
                        return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Searches the level catalog before the system list, so an id present in both resolves to the
    /// level achievement. An unmatched id returns a fresh Achievement.
    /// </summary>
    public Achievement GetAchievement(int searchFor)
    {
        for (int i = 0; i < allAchievements.CURRENT.Count; i++)
        {
            if (allAchievements.CURRENT[i].achievementId == searchFor)
                return allAchievements.CURRENT[i];
        }

        for (int i = 0; i < allAchievements.systemAchievements.Count; i++)
        {
            if (allAchievements.systemAchievements[i].achievementId == searchFor)
                return allAchievements.systemAchievements[i];
        }

        return new Achievement();
    }

    public void Reset()
    {
        this.activeAchievements.Clear();

        // Returns to level 1 and rebuilds its slots. It then clears the session pickups and zeroes
        // the collection count and both completion percentages on each cached system achievement.
        this.currentLevel = "1";
            
        this.activeAchievements.Add(ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[0]);
        this.activeAchievements.Add(ResourceLoader.Instance.CachedAchievementProgress.CurrentAchievements(currentLevel)[1]);

        UpdateActiveAchievements();

        this.idsCollected.Clear();
        
        // Reset collection count of SYSTEM Achievements
        for (int i = 0; i < ResourceLoader.Instance.CachedAchievements.systemAchievements.Count; i++)
        {
            ResourceLoader.Instance.CachedAchievements.systemAchievements[i].collectionCount = 0;
            ResourceLoader.Instance.CachedAchievements.systemAchievements[i].previousCompletionPerc = 0.0f;
            ResourceLoader.Instance.CachedAchievements.systemAchievements[i].completionPerc = 0.0f;
        }
    }

    /// <summary>
    /// Only swaps the catalog reference. The already-built currentAchievements keep the
    /// achievements taken from the previous catalog until UpdateActiveAchievements runs again.
    /// </summary>
    void HandleAchievementsUpdatedEvent(Achievements newAchievements)
    {
        this.allAchievements = newAchievements;
    }

    void TestAchievements()
    {
        Debug.Log("== TEST ACHIEVEMENTES ==");
    }
}

/// <summary>
/// Result of preprocess: the positive per-slot rewards, in slot order.
/// </summary>
public class PreProcessData
{
    public List<int> achievementReward;
}
