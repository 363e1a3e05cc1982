/*
 * Hides the mine and plays its particles the first time something enters the trigger, and re-arms
 * it on enable or reset.
 */
using UnityEngine;

public class SuperLandMine : ResetableGameObject, IResetableGameObject {

	public ObstacleTrigger trigger;
	public ParticleSystem particles;

	void OnEnable() {
		ResetGameState();

	}

	private void Explode(GameObject go) {
		trigger.onObstacleEnter-=Explode;
		gameObject.renderer.enabled = false;
		particles.Play();
	}
	


	public override void ResetGameState() {

		gameObject.renderer.enabled = true;
		// Removing before adding leaves exactly one subscription, however often reset runs.
		trigger.onObstacleEnter-=Explode;
		trigger.onObstacleEnter-=Explode;
		trigger.onObstacleEnter+=Explode;

	}
}
