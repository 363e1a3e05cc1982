/*
 * Shows a level button as playable or locked by comparing the player's level with Level2Unlock, on
 * Start and whenever UpdateDisplay is called.
 */
using UnityEngine;

public class LevelLock : MonoBehaviour {
	public UILabel label;
	public UISprite lockSprite;
	public UIButtonMessage clickScript;
	public string levelName;
	// Use this for initialization
	void Start () {
		// Reaching the threshold exactly unlocks: with threshold 5, level 5 enables the click and
		// shows levelName, while level 4 shows UNLOCKS AT LVL 5.
		if (ResourceLoader.Instance.CachedGameplayVars.playerLevel >= ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock) {
			clickScript.enabled = true;
			lockSprite.enabled = false;
			label.text = levelName;
		} else {
			clickScript.enabled = false;
			lockSprite.enabled = true;
			label.text = "UNLOCKS AT LVL " + ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock;
		}
	}
	
	public void UpdateDisplay() {
		if (ResourceLoader.Instance.CachedGameplayVars.playerLevel >= ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock) {
			clickScript.enabled = true;
			lockSprite.enabled = false;
			label.text = levelName;
		} else {
			clickScript.enabled = false;
			lockSprite.enabled = true;
			label.text = "UNLOCKS AT LVL " + ResourceLoader.Instance.CachedGameplayModifiers.Level2Unlock;
		}
	}
}
