/*
 * Runs the player character: it reads input, moves a CharacterController forward at a smoothed
 * speed with sideways steering, and starts jumps and slides from the ground. Awake picks move
 * rates for the camera mode and registers the controller in shared transient data, where the gas
 * emitter and sound script find it. Update moves the body, FixedUpdate resizes the collision
 * capsule from animation values, and LateUpdate updates the animation and then clears input. On
 * death, movement stops and OnPlayerDead fires about five seconds later.
 */
using UnityEngine;
using System.Collections;

public class GusPlayerController : MonoBehaviour {
	public bool bDebug = false;
	public bool lockGroundPosition = true;
	
	public float targetMoveSpeed = 0f;
	public float FORWARD_MOVERATE = 12f;
	public float REVERSE_MOVERATE = 8f;
	
	public float FORWARD_SIDERATE = 5f;
	public float REVERSE_SIDERATE = 5.5f;
	
	public LayerMask groundMask;
	
	public float sideMoveRate = 5f;
	
	private float ForwardMoveRate = -1f;
	public float forwardMoveRate {
		get { return ForwardMoveRate; }
		set { ForwardMoveRate = value; }
	}
	
	public float gravityMultiplier = 1f;
	float actionCooldown = .325f;
	
	public GusAnimationController animController;
	
	public CharacterController controller;
	public float jumpHeight = 0.6f;
	
	public PlayerCollisionProxy collisionProxy;
	
	public bool allowInput = false;
	public InputConfig inputConfig;
	
	Vector3 gravity = Vector3.zero;
	
	float actionTimer = 0;
	float moveSpeedVel = 0;
	float curSpeedVel = 0;
	
	public Transform lookTarget;
	Vector3 defaultLookTargetPosition;
	
	public Vector3 reverseLookTargetPosition;
	public float reverseHeight;
	public float reverseDistance;
	
	public Vector3 forwardLookTargetPosition;
	public float forwardHeight;
	public float forwardDistance;
	
	public PlayerDamage playerDamage;
	
	public bool isJumping;
	public bool isSliding;
	public bool isDead = false;
	
	public bool fastforwarding;
	public float fastForwardSpeed = 30f;
	
	#region delegates
	public static event System.Action<DamageTypes> OnPlayerDead = delegate {};
	#endregion
	
	void Awake() {
		if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.REVERSED) {
			this.forwardMoveRate = REVERSE_MOVERATE;
			this.sideMoveRate = REVERSE_SIDERATE;
		} else {
			this.sideMoveRate = FORWARD_SIDERATE;
			this.forwardMoveRate = FORWARD_MOVERATE;
		}
		
		inputConfig = new InputConfig();
		ResourceLoader.Instance.TransientData.playerControllerScript = this;
	}
	
	// Use this for initialization
	void Start () {
		setInitialCameraPosition();
		playerDamage.UpdateStunDuration();
		inputConfig.ChangeInputStyle(ResourceLoader.Instance.CachedGameplayVars.inputConfig);
	}
	
	#region update
	// Update is called once per frame
	void Update () {
		float ct = Time.time;
		PlayerInputParams PIP = (allowInput ? inputConfig.GetInput().CheckInput() : new PlayerInputParams());
		
		// Below 0.35 time scale, jump and slide input is ignored while steering still passes
		// through.
		if(Time.timeScale < 0.35f) {
			PIP.jump = PIP.slide = false;
		}
		
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		Vector3 right = transform.TransformDirection(Vector3.right);

		Vector3 FB_IN = (allowInput ? PIP.movement : Vector3.zero);
		
		if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.REVERSED) {
			// Negating the whole vector swaps left and right steering in reversed camera mode.
			FB_IN *= -1;
		}
		
		// Speed eases toward targetMoveSpeed plus fastForwardSpeed over about 0.25 s; with
		// defaults 0 and 30 it settles near 30 units per second. PlayerHasDied zeroes both targets
		// and the current speed, so the stop is immediate.
		curSpeedVel = Mathf.SmoothDamp(curSpeedVel, targetMoveSpeed + fastForwardSpeed, ref moveSpeedVel, 0.25f);
		
		float targetSpeed = curSpeedVel;
		float moveX = sideMoveRate * FB_IN.x;
		
		float heightMove = (PIP.jump ? jumpHeight : 0);
		// A slide wins when both are pressed; the -1 only marks a slide and never reaches gravity.
		heightMove = (PIP.slide ? -1f : heightMove);
		
		bool noAction = !animController.isSliding && !animController.isJumping;
		
		animController.runSpeed = Mathf.Clamp(targetMoveSpeed,0f,1.0f);
		animController.runDirection = FB_IN.x;
		
		// Jumps and slides are only started after the cooldown has passed and while grounded;
		// landing here also clears the accumulated fall speed.
		if (ct > actionTimer) {
		
			if (isGrounded()) {
				actionTimer = 0f;
				gravity = Vector3.zero;
	
				if (Time.time > actionTimer) {
					//This is a jump
					if (heightMove > 0 && noAction) {
						animController.doJump = true;
						actionTimer = ct + actionCooldown;
						// Upward velocity starts at jumpHeight, 0.6 by default, and the gravity
						// step below pulls it down each frame.
						gravity.y = heightMove;
						
					}
					else if (heightMove < 0f && noAction) {
						animController.doSlide = true;
						actionTimer = ct + actionCooldown;
					}
				}
			}
		}
		
		if (bDebug) {
			targetSpeed = 0;
			}
		
		// Gravity accumulates as a velocity across frames and is cleared only by the grounded
		// branch above.
		gravity += Physics.gravity * gravityMultiplier * Time.deltaTime;
		
		Vector3 curMove = (forward * targetSpeed) + (right * moveX);
		curMove += gravity;
			
		
		controller.Move (curMove * Time.deltaTime);
		
		// While distance is being recorded with ground lock or god mode on, a body below y 0.1 is
		// snapped to exactly 0.1.
		if (lockGroundPosition || ResourceLoader.Instance.TransientData.godMode) {
			if (ResourceLoader.Instance.TransientData.recordDistanceTraveled) {
				float cp = 0.1f + 0f;
			
				if (transform.position.y < 0.1f) {
					Vector3 p = transform.position;
					p.y = cp;
					transform.position = p;
				}
			}
		}
	}
	
	bool isGrounded() {
		// Sphere sits at the capsule's bottom centre: with center (0,1,0) and height 2 it lands on
		// the transform position, with radius 1.015 times the capsule radius, tested against
		// groundMask only.
		Vector3 p = this.transform.position + this.controller.center + Vector3.up * (-this.controller.height * .5f);
		
		bool grounded = Physics.CheckSphere(p,this.controller.radius * 1.015f, (int)groundMask);
		if (grounded) {
			return true;
		}
		
		return false;
	}
	#endregion
	
	void FixedUpdate() {
		// The proxy capsule follows the animation's collider values, clamped to center y 0.35 to 1
		// and height 0.67 to 2.
		collisionProxy.capsule.center = new Vector3(0,Mathf.Clamp(animController.colliderCenter.y,.35f, 1f),0);
		collisionProxy.capsule.height = Mathf.Clamp(animController.colliderHeight,.67f, 2f);
	}
	
	void LateUpdate() {
		animController.UpdateAnimation();
		
		inputConfig.ResetInputs();
	}
	
	#region player death/actions
	public void PlayerHasDied(DamageTypes killType) {
		
		//STOP THE RUNWAY SFX
		StreakPulse sp = GameCamera.Instance.gameObject.GetComponentInChildren<StreakPulse>();
		if (sp != null) {
			sp.ShowPulse(false);
		}
		
		targetMoveSpeed = 0;
		moveSpeedVel = 0;
		curSpeedVel = 0;
		
		fastforwarding = false;
		fastForwardSpeed = 0f;
		
		// Listeners learn of the death only after this frame ends and five more seconds pass.
		StartCoroutine(WaitAndNotifyDeath(killType));
	}
	
	IEnumerator WaitAndNotifyDeath(DamageTypes killtype) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(5f);
		OnPlayerDead(killtype);
	}
	
	public void CollectedPowerup() {
		playerDamage.stunAnimationTime = 0f;
	}
	
	public void MoveTo(Vector3 p) {
		// State is reset before moving so the camera is then forced onto the new position with the
		// right offsets.
		ResetPlayer();
		transform.position = p;
		GameCamera.Instance.ForceCameraFollowOffset();
	}
	
	public void ResetPlayer() {
		setInitialCameraPosition();
		
		isDead = false;
		playerDamage.UpdateStunDuration();
		playerDamage.ClearStun();
		
		animController.ResetAnim();
		
		GusHeadStyle gph = this.gameObject.GetComponent<GusHeadStyle>();
		if (gph != null) {
			gph.ChangeHeadType(GusHeadType.GAS_MASK);
			gph.ChangeUniformType(ResourceLoader.Instance.CachedGameplayVars.uniformType);
		}
	}
	
	void setInitialCameraPosition() {
		// Only REVERSED and FORWARD set camera values; any other mode reapplies the previous
		// default look target position.
		if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.REVERSED) {
			this.defaultLookTargetPosition = this.reverseLookTargetPosition;
			GameCamera.Instance.height = this.reverseHeight;
			GameCamera.Instance.dist = reverseDistance;
		}
		
		if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.FORWARD) {
			this.defaultLookTargetPosition = this.forwardLookTargetPosition;
			GameCamera.Instance.height = this.forwardHeight;
			GameCamera.Instance.dist = this.forwardDistance;
		}
		
		this.lookTarget.localPosition = this.defaultLookTargetPosition;
	}
	
	public void RemoveAttachments() {
	}
	#endregion
	
	void OnDestroy() {
	}
}
