/*
 * On the first entry by an object tagged Player, flags the end trigger, starts the spider's chase
 * and destroys its own object so it fires once.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class StartChaseTrigger : MonoBehaviour {

	public EndChaseTrigger endTrigger;
	public SpiderMovingObstacle spider;


	void OnTriggerEnter(Collider other) {

		Debug.LogWarning("StartChaseTrigger " + other.gameObject.tag + " : " + (other.gameObject.tag == "Player"));

		
		if(other.gameObject.tag == "Player") {
			Debug.LogWarning("CHASE STARTED " + other.gameObject.tag);
			if(endTrigger) {
				endTrigger.chaseStarted = true;
			}

			spider.StartChase();
			spider = null;
			Destroy(this.gameObject);

		}
	}
		 
}
