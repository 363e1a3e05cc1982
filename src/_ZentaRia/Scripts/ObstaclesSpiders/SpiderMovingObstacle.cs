/*
 * Moves a spider through the child nodes of a path container and drives its attack animation.
 * Awake collects and sorts the nodes and subscribes to the attack trigger. ResetGameState places
 * the spider and picks a goal. Update moves toward the goal and calls UpdateGoal on arrival, which
 * reads that node's ConnectorIcon. Roaming spiders loop through the nodes, and other types stop at
 * the last one.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;





public class SpiderMovingObstacle : ResetableGameObject, IResetableGameObject {

	public ObstacleTrigger attackTrigger;
	public Animator anim;
	private AnimatorStateInfo animInfoState;	
	private static int idleState = Animator.StringToHash("Base Layer.idle");



	public Transform pathnodeContainer;
	List<Transform> pathnodes;

	public MovementType movementType = MovementType.Roaming;
	public float speed = 9f;
	private float startSpeed;
	public float rotationSpeed = 5f;
	private Vector3 currentGoal;
	private int currentGoalIndex;
	Vector3 smoothGoal = Vector3.zero;
	Vector3 smoothGoalAmount = Vector3.zero;

	private bool isAttacking;
	private bool isRoaming;
	private Transform followTarget;

	// Use this for initialization
	void Awake() {
		attackTrigger.onGameObjectHit += PlayAttackAnimation;
		startSpeed = speed;

		if(pathnodeContainer!= null) {


			Debug.Log(pathnodeContainer.childCount);
			pathnodes = new List<Transform>();
			for(int i = 0; i<pathnodeContainer.childCount; i++) {
				pathnodes.Add(pathnodeContainer.GetChild(i));
			}

			// Replaces child order with numeric name order, so node_2 comes before node_10.
			pathnodes.Sort(SortTransformsByName);



		} 

		if(movementType == MovementType.Roaming) {
			isRoaming = true;
		}
		else {
			isRoaming = false;
		}

	}

	// Update is called once per frame
	void Update () {

		animInfoState = anim.GetCurrentAnimatorStateInfo (0);

		// Returning to idle means an attack finished, so the target and the attack flag are
		// cleared.
		if(animInfoState.nameHash == idleState) {
			followTarget = null;
			isAttacking = false;
			anim.SetBool("bAttacking", false);
		}


		anim.SetBool("roaming", isRoaming);
		
		
		if(pathnodeContainer != null) {
			speed = Mathf.Clamp(speed, 0.1f, 2000f);
			// Movement aims at smoothGoal, which SmoothDamp eases toward currentGoal, not at the
			// node itself.
			smoothGoal = Vector3.SmoothDamp(smoothGoal, currentGoal, ref smoothGoalAmount, Time.deltaTime);
			
			if((!isAttacking) || (movementType == MovementType.Roaming)) {
				if(isRoaming) {
					transform.localPosition = Vector3.MoveTowards(transform.localPosition, smoothGoal , speed * Time.deltaTime);
					Vector3 dir = (smoothGoal - transform.localPosition).normalized;
					transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.LookRotation(dir), rotationSpeed * Time.deltaTime);
				}
			}
			
			
			if( (isAttacking) && (followTarget != null) ) {
				Vector3 dir = (followTarget.position - transform.position).normalized;
				transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.LookRotation(dir), rotationSpeed * 2f * Time.deltaTime);
			}
			
			
			
			// Arrival is tested against the raw goal within 2.5 units, so the goal switches before
			// the node is reached exactly.
			if(Vector3.Distance(transform.localPosition, currentGoal) < 2.5f ) {
				
				UpdateGoal();
			}
		}
	}


	public void StartChase() {
		Debug.Log ("START CHASE !!");
		isRoaming = true;
	}

	private void PlayAttackAnimation(GameObject other) { 
		if(movementType == MovementType.Roaming) {
			
			followTarget = other.transform;
			isAttacking = true;
			
			anim.SetBool("bAttacking", true);
		}
		else {
			//looped path type attack is on predefined paths
		}
	}


	private void UpdateGoal() {
		if(pathnodes != null) {
			if(movementType == MovementType.Roaming) {
				// Wraps around: with 5 nodes, index 4 goes to 0.
				currentGoalIndex = (currentGoalIndex + 1) % pathnodes.Count;
			}
			else {
				currentGoalIndex ++;
				if(currentGoalIndex >= pathnodes.Count) {
					// Past the last node, a non-roaming spider stays stopped until a reset
					// restores startSpeed.
					isRoaming = false;
					speed = 0;
					return;
				}
			}
			// Adds the container's local position to the node's, ignoring the container's rotation
			// and scale.
			currentGoal = pathnodes[currentGoalIndex].parent.localPosition + pathnodes[currentGoalIndex].localPosition;
						
			ConnectorIcon cIc = pathnodes[currentGoalIndex].GetComponent<ConnectorIcon>();
			
			
			
			// The node's ConnectorIcon can set a new clamped speed and start or end the attack
			// animation once the node becomes the goal.
			if(cIc.changeSpeed) {
				speed = Mathf.Clamp(cIc.speed, 0.1f, 2000f);
			}
			if(cIc.startAttack) {
				isAttacking = true;
				anim.SetBool("bAttacking", isAttacking);
			}
			else if(cIc.endAttack) {
				isAttacking = false;
				anim.SetBool("bAttacking", isAttacking);
			}
			
			
			
		}

	}


	public override void ResetGameState() {
		currentGoalIndex = 1;
		speed = startSpeed;

		if(pathnodes!=null) {
			// Roaming starts at a random index; other types start at 0, so UpdateGoal makes node 1
			// the goal while the spider sits on node 0.
			currentGoalIndex = movementType == MovementType.Roaming ? UnityEngine.Random.Range(0, pathnodes.Count) : 0;
			transform.localPosition = pathnodes[0].parent.localPosition + pathnodes[0].localPosition;
		}
		
		UpdateGoal();
		
		isAttacking = false;
		anim.SetBool("bAttacking", false);
		
	}



	void OnDestroy() {
		attackTrigger.onGameObjectHit -= PlayAttackAnimation;
	}

	/// <summary>
	/// Orders nodes by the integer after the first underscore in their names; a name without one
	/// makes the index or Parse throw.
	/// </summary>
	public static int SortTransformsByName(Transform t1, Transform t2) {
		int z1 = System.Int32.Parse(t1.name.Split('_')[1]);
		int z2 = System.Int32.Parse(t2.name.Split('_')[1]);

		if( z1 > z2){
			return 1;
		}
		if( z1 < z2 ) {
			return -1;
		}
		return 0;

	}

}
