using UnityEngine;

public class ArtilleryObstacle : ResetableGameObject, IResetableGameObject  {

	public bool isObstacle; //not scenery

	public ObstacleTrigger animTrigger;
	public ShellFall shellAnimation;

	public bool testAnim;
	private float testTime;

	private bool playingAnim;

	private float minRange = 33f;
	private float maxRange = 45f;

	// Use this for initialization
	void Start () {

		if(isObstacle) {
			minRange = 23f; //spawn on track 1-4, within the width of the track
			maxRange = 23f;
		}

		ResetGameState();
	}

	public void StartShellAnimation(GameObject go) {

		if(!playingAnim) {
			playingAnim = true;
			shellAnimation.StartAnimation();
		} 
	}

	public override void ResetGameState() {
		playingAnim = false;
		
		//if the animTrigger is null it's because this object is a system object!
		if(animTrigger!=null) {
			animTrigger.onObstacleEnter-=StartShellAnimation;
			animTrigger.onObstacleEnter+=StartShellAnimation;
			
			if(!isObstacle) { //increase frequency of scenery items
				
				animTrigger.GetComponent<SphereCollider>().radius = Random.Range(minRange, maxRange);
				
			}
			
		}
		
		shellAnimation.ResetAnimation();
	}

}
