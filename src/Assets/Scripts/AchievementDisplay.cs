/*
 * Each time this object is enabled, fills the stage-end achievement slots from the manager's
 * current achievements and shows the all-complete panel when the first slot gets the id -1.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementDisplay : MonoBehaviour 
{ 
	public UIPanel AchievementsCompeltePanel;

	public List<StageEndAchievement> AchievementDisplays = new List<StageEndAchievement>();

	void Awake()
	{
		
	}




	void OnEnable()
	{
		for(int i = 0; i < AchievementDisplays.Count; i ++)
		{
			// Slot i reads entry i, so currentAchievements needs at least as many entries as there
			// are slots.
			AchievementDisplays[i].SetInitialAchievementID( MonoSingleton<AchievementsManager>.Instance.currentAchievements[i].achievementId, true);
		}

		if(AchievementDisplays [0].achievementID == -1)
		{
			AchievementsCompeltePanel.alpha = 1;
		}
		else
		{
			AchievementsCompeltePanel.alpha = 0;
		}
	}
}
