/*
 * Writes the public fields into the Animator on each UpdateAnimation call and turns the one-shot
 * doJump and doSlide requests into animator bools. It then follows the current state and
 * transition to keep isJumping and isSliding up to date. At the end it reads collider height and
 * centre back from animator curves, which the two animation properties test. Update calls
 * UpdateAnimation only when bDebug is set.
 */
using UnityEngine;

public class GusAnimationController : MonoBehaviour {
	public Animator anim;
	AnimatorStateInfo animStateInfo;
	AnimatorTransitionInfo stateTrans;
	public bool bDebug;
	private string JUMP = "jump";
	private string SLIDE = "slide";
	
	public float animSpeed = 1.0f;
	
	public float runDirection;
	public float runSpeed;
	
	public bool isDead;
	public int death_direction;
	public float stunDuration;
	public float max_stun_duration;
	
	public bool isSliding;
	public bool doSlide;
	
	public bool isJumping;
	public bool doJump;
	
	public float colliderHeight;
	public Vector3 colliderCenter;
	
	public GusSounds sounds;
	
	/// <summary>
	/// Height must be below 1.6575. A centre below 0.9 means sliding, and above 0.9 means jumping.
	/// The standing values from ResetAnim, height 2 and y 1, give neither.
	/// </summary>
	public bool isSlidingAnimation { get { return colliderHeight < 1.95f * .85f && colliderCenter.y < 1.0f * .9f; } }
	public bool isJumpAnimation { get { return colliderHeight < 1.95f * .85f && colliderCenter.y > 1.0f * .9f; } }

	static int locoState = Animator.StringToHash("Base Layer.Running");
	static int jumpState = Animator.StringToHash("Base Layer.Jump");
	static int slideState = Animator.StringToHash("Base Layer.Slide");
	static int transSlideStart = Animator.StringToHash("SlideStart");
	static int transSlideEnd = Animator.StringToHash("SlideEnd");
	
	static int transJumpStart = Animator.StringToHash("JumpStart");
	static int transJumpEnd = Animator.StringToHash("JumpEnd");
	
	void Awake() {
		// Caps stun at 15% of the configured stun duration.
		max_stun_duration = ResourceLoader.Instance.CachedGameplayModifiers.stunDuration * .15f;
	}
	
	// Update is called once per frame
	void Update () {
		if (bDebug) {
			UpdateAnimation();	
		}
	}
	
	public void ResetAnim() {
		animSpeed = 1f;
		runDirection = 0;
		runSpeed = 0;
		isDead = false;
		doSlide = false;
		isSliding = false;
		doJump = false;

		anim.SetBool(SLIDE,false);
		anim.SetBool(JUMP,false);
		
		colliderHeight = 2f;
		colliderCenter = new Vector3(0,1f,0);
	}
	
	public void UpdateAnimation() {
		animStateInfo = anim.GetCurrentAnimatorStateInfo(0);
		
		anim.speed = animSpeed;
		anim.SetFloat("direction", runDirection); anim.SetFloat("run_speed",runSpeed);
		anim.SetBool("dead",isDead);
		anim.SetInteger("death_direction",death_direction);
		
		// Counts as stunned only once stunDuration is above 0.1.
		anim.SetBool("stunned",stunDuration > 0.1f);
		anim.SetFloat("stun_duration",stunDuration);
		
		// These values are placeholders, replaced at the end by the animator curve values.
		colliderHeight = 1.7f;
		colliderCenter = new Vector3(0f,0.9f,0f);
		CheckPlayerAction();
		
		//normal running locomotion
		if (animStateInfo.nameHash == locoState) {
			isJumping = false;
			isSliding = false;
		} else if (animStateInfo.nameHash == jumpState) {
			// stateTrans is read at the end of the previous call, so these checks use the last
			// frame's transition.
			if (transJumpEnd == stateTrans.userNameHash && isJumping) {
				isJumping = false;
				//End Jumping
			}
			
			if (transJumpStart == stateTrans.userNameHash && !isJumping) {
				isJumping = true;
				//Start Jumping
			}

			// Clears the request once the transition ends, so a single jump is not started again.
			if (!anim.IsInTransition(0)) {
				anim.SetBool(JUMP,false);
			}
		} else if (animStateInfo.nameHash == slideState) {
			if (transSlideEnd == stateTrans.userNameHash && isSliding) {
				//Start End Slide
				isSliding = false;
			}
			
			if (transSlideStart == stateTrans.userNameHash && !isSliding) {
				sounds.PlaySlide();
				//Start Sliding
				isSliding = true;
			}
			
			if (!anim.IsInTransition(0)) {
				anim.SetBool(SLIDE,false);
			}
		}

		stateTrans = anim.GetAnimatorTransitionInfo(0);
		
		// Example: ColliderHeight 1.2 gives 1.02 and ColliderY 0.5 gives 0.45, which reads as
		// sliding.
		colliderHeight = anim.GetFloat("ColliderHeight") * .85f;
		colliderCenter = new Vector3(0f,anim.GetFloat("ColliderY"),0f) * .9f;
	}
		
	void AllowJumpFromSlide() {
			isSliding = false;
	}

	/// <summary>
	/// Jump wins. If both are set in the same frame, the slide request waits for the next call.
	/// </summary>
	void CheckPlayerAction() {
		if (doJump) {
			doJump = false;
			isJumping = true;
			sounds.PlayJump();
			anim.SetBool(JUMP,true);
		} else if (doSlide) {
			doSlide = false;
			isSliding = true;

			anim.SetBool(SLIDE,true);
		}
	}

	void OnAnimatorMove() {
	}
}
