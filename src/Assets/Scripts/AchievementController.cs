/*
 * Runs the end-of-stage achievement sequence over a list of StageEndAchievement slots, one slot at
 * a time. Each slot's init calls back into UpdateNextAchievement when its bar animation ends or
 * when it is skipped, so currentAch walks the list in order. After the last slot, if every slot is
 * complete, the slots are switched out with staggered delays and each one reports back through
 * NewAchievementUpdate. Otherwise the stage-complete controller is told the check is done.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementController : MonoBehaviour 
{ 
	public StageCompleteController stageCompleteController;
	public UIPanel AchievementsCompeltePanel;

	private int newUpdateCounter;

	public List<StageEndAchievement> AchievementDisplays = new List<StageEndAchievement>();

	private  int currentAch;
	
	void Awake()
	{
		// Slot i takes the manager's i-th current achievement, so currentAchievements needs at
		// least as many entries as there are slots.
		for(int i = 0; i < AchievementDisplays.Count; i ++)
		{
			AchievementDisplays[i].SetInitialAchievementID( MonoSingleton<AchievementsManager>.Instance.currentAchievements[i].achievementId, false);
		}

		// This needs at least one slot. An id of -1 in the first slot shows the all-complete panel
		// straight away.
		if(AchievementDisplays [0].achievementID == -1)
		{
			AchievementsCompeltePanel.alpha = 1;
		}

	}

	public void UpdateAchievements()
	{
		AchievementDisplays[currentAch].init();
	}


	public void UpdateNextAchievement()
	{
		currentAch++;

		if(currentAch < AchievementDisplays.Count)
		{
			AchievementDisplays[currentAch].init();
		}
		else
		{
			currentAch = 0;

			int testCounter = 0;
			for(int i = 0; i < AchievementDisplays.Count; i++)
			{
				if(AchievementDisplays[i].data.IsComplete())
				{
					testCounter++;
				}
			}

			// The delays run 1s, 2s, 3s and so on, so the slots leave one after another.
			if(testCounter == AchievementDisplays.Count)
			{
				for(int i = 0; i < AchievementDisplays.Count; i++)
				{
					AchievementDisplays[i].SwitchOut(1f + (i * 1f));
				}
			}
			else
			{
				stageCompleteController.AchivementCheckCompleted();
			}
		}
	}

	public void NewAchievementUpdate()
	{
		newUpdateCounter++;

		// This waits until every slot has reported after switching out.
		if(newUpdateCounter == AchievementDisplays.Count)
		{
			if(MonoSingleton<AchievementsManager>.Instance.AllAchievementsComplete)
			{
				Debug.Log("ALL COMPLETE");

				TweenAlpha tween = TweenAlpha.Begin(AchievementsCompeltePanel.gameObject, 1f, 1f);
				tween.eventReceiver = this.gameObject;
				tween.callWhenFinished = "FadeInAllComplete";
			}
			else
			{
				stageCompleteController.AchivementCheckCompleted();

				newUpdateCounter = 0;
			}



		}
	}

	void FadeInAllComplete()
	{
		stageCompleteController.AchivementCheckCompleted();
	}

	public void Reset()
	{
		for(int i = 0; i < AchievementDisplays.Count; i++)
		{
			AchievementDisplays[i].Reset();
		}
	}

	public void addReward(int lmAmount)
	{
		stageCompleteController.addAchievemenAward(lmAmount);
	}
}
