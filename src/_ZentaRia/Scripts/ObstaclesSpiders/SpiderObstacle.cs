/*
 * Starts the spider's attack animation and sound the first time its trigger fires. ResetGameState
 * clears the flag so it can attack again.
 */
using UnityEngine;

public class SpiderObstacle : ResetableGameObject, IResetableGameObject {

	public ObstacleTrigger trigger;
	public Animator anim;
	public AudioSource alien_attack;
	private bool attacking;



	void Awake()  {
		trigger.onObstacleEnter += OnCloseTrigger;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnCloseTrigger(GameObject other) {
		if(!attacking) {
			anim.SetBool("bAttacking", true);
			attacking = true;

			if(alien_attack != null) {
				alien_attack.Play();
			}
		}
	}

	public override void ResetGameState() {
		attacking = false;
		anim.SetBool("bAttacking", false);
	}

	void OnDestroy() {
		// Unsubscribes so the trigger stops calling into a destroyed object.
		trigger.onObstacleEnter -= OnCloseTrigger;
	}

	void OnEnable()
	{
		
	}

}
