/*
 * Sets the animator's attacking flag on the far trigger and clears it on reset.
 */
using UnityEngine;

public class SpiderAnimationTrigger : ResetableGameObject, IResetableGameObject {
	
	public ObstacleTrigger farTrigger;
	public Animator anim;
	
	void Start() {
		ResetGameState();
	}
	
	void OnFarTrigger(GameObject other) {
		anim.SetBool("bAttacking",true);
	}
	
	#region implemented abstract members of ResetableGameObject
	public override void ResetGameState () {
		anim.SetBool("bAttacking",false);
		
		// Removing before adding keeps a single subscription, since reset runs at Start and
		// possibly again later.
		farTrigger.onObstacleEnter -= OnFarTrigger;
		farTrigger.onObstacleEnter += OnFarTrigger;
	}
	#endregion
	
	void OnDestroy() {
		farTrigger.onObstacleEnter -= OnFarTrigger;
	}
}
