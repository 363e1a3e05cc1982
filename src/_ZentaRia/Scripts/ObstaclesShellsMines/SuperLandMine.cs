using UnityEngine;

public class SuperLandMine : ResetableGameObject, IResetableGameObject {

	public ObstacleTrigger trigger;
	public ParticleSystem particles;

	void OnEnable() {
		ResetGameState();

	}

	private void TestMe(GameObject go) {
		trigger.onObstacleEnter-=TestMe;
		gameObject.renderer.enabled = false;
		particles.Play();
	}
	


	public override void ResetGameState() {

		gameObject.renderer.enabled = true;
		trigger.onObstacleEnter-=TestMe;
		trigger.onObstacleEnter-=TestMe;
		trigger.onObstacleEnter+=TestMe;

	}
}
