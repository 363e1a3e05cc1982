/*
 * Plays knockdown once when something enters the linked trigger; a game-state reset crossfades
 * back to idle and re-arms it.
 */
using UnityEngine;

public class SpiderAnimTrigger : ResetableGameObject, IResetableGameObject {
	public ObstacleTrigger trigger;
	public Animation anim;
	
	public AudioSource triggerSound;
	
	bool attacking = false;
	
	void Awake() {
		trigger.onObstacleEnter += OnCloseTrigger;
	}
	
	void OnCloseTrigger(GameObject other) {
		// The flag ignores later entries until reset.
		if (!attacking) {
			attacking = true;
			anim.CrossFade("knockdown");
		}
	}

	public override void ResetGameState ()
	{
		attacking = false;
		
		anim.CrossFade("idle");
	}

	public override ResetableGameObject ShowGameObject()
	{
		return this;
	}
	
	void OnDestroy() {
		trigger.onObstacleEnter -= OnCloseTrigger;
	}
	
	void OnEnable() {
	}
}
