using UnityEngine;

public class MainMenuAchievementsDisplay : MonoBehaviour
{
	public string level;
	public UILabel label;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	//Update the Player Achievements.
	//Format @"2/24"
	public void UpdateDisplay()
	{
		
		
		// Completed count over total, both for this level. For example, 2 of 24 shows "2/24".
		this.label.text = ResourceLoader.Instance.CachedAchievementProgress.CompletedIds(this.level).Count.ToString()+@"/"+
			ResourceLoader.Instance.CachedAchievements.GetAchievements(this.level).Count.ToString();
	}
	
	
}
