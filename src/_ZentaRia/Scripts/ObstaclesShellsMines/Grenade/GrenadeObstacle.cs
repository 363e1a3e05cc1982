/*
 * When its trigger fires, shows a projector at startPos and eases it toward endPos each frame.
 * Once close enough, it hides the projector and plays the particles.
 */
using UnityEngine;

public class GrenadeObstacle : MonoBehaviour {

	public ObstacleTrigger notifyzone;
	public GameObject projectorRoot;
	public Vector3 startPos;
	public Vector3 endPos;
	public bool doAnim;
	public bool doTest;
	public ParticleSystem particles;
	public float rate = 3f;				

	// Use this for initialization
	void Awake () {

		// Removing the handler before adding it leaves a single subscription.
		notifyzone.onObstacleEnter-=OnPlayerTrigger;
		notifyzone.onObstacleEnter+=OnPlayerTrigger;


	}
	
	void OnPlayerTrigger (GameObject go) {

		doTest = false;

		projectorRoot.SetActive(true);

		projectorRoot.transform.localPosition = startPos;
		doAnim = true;
	}

	void Update () {

		if(doTest) {
			OnPlayerTrigger(notifyzone.gameObject);
		} 

		if(doAnim) {
			
			Vector3 startpos = projectorRoot.transform.localPosition;

			projectorRoot.transform.localPosition = Vector3.Lerp(startpos, endPos, rate * Time.deltaTime);
			
			// Distance is measured from the position before this frame's step. The animation ends
			// once that distance is 0.3 units or less.
			if(Vector3.Distance(startpos, endPos) <= 0.3f) {
				doAnim = false;
				projectorRoot.SetActive(false);
				particles.Play();
			}
		}
	}
}
