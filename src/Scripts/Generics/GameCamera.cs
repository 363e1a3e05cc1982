/*
 * Third-person chase camera singleton. Init finds the "game_cam" child and adds an audio listener
 * to it. Start saves the distance, height and damping values so ResetValues can restore them. Each
 * LateUpdate runs either the normal follow or, after DoDeathCam, a death variant that slowly rises
 * and widens the field of view. Both paths damp yaw and height toward the target, place the camera
 * dist units behind it along the damped yaw, and look at a smoothed point plus a shake offset.
 */
using UnityEngine;

public class GameCamera : MonoSingleton<GameCamera>
{

	public Camera cam;

	public Transform followTarget;
	public Transform lookTarget;
	public float lookOffset = 0.5f;
	public float dist;
	public float height;
	public float hDamp;
	public float rDamp;
	
	Vector3 lookTargPos;

	public float shakeScale = 0.065f;

	public float shakeX = 35;
	public float shakeY = 20;

	// look target shake axis
	Vector3 lookTargShake = Vector3.zero;
	Vector3 lookCurShake = Vector3.zero;
	public float shakeTimerDuration = 1;
	public float shakeTimer;
	
	private float _dist;
	private float _height;
	private float _hDamp;
	private float _rDamp;

	Vector3 curLook;
	Vector3 lookVel;
	float fovVel;


	public float defaultFOV;
	public float targetFOV;
	public float fovRate = 0.85f;

	CameraMode cameraStyle;

	public bool bDeathCam = false;

	public PlayerDirtSplats dirtEffect;
	public AudioListener audioListener;

	public GameObject cameraEffectsContainer;


	protected override void Init ()
	{
		cam = transform.FindChild("game_cam").camera;

		audioListener = cam.gameObject.AddComponent<AudioListener>();
		// Enabled only when no menu listener is registered, so just one listener is active.
		audioListener.enabled = PersistentMusic.menuListener == null;

		PersistentMusic.gameListener = audioListener;
	}
		
	// Use this for initialization
	void Start ()
	{
		defaultFOV = cam.fieldOfView;
		targetFOV = defaultFOV;
		
		// These copies are the values ResetValues restores.
		_dist = dist;
		_height = height;
		_hDamp = hDamp;
		_rDamp = rDamp;
	}

	public void ResetValues( )
	{
		Debug.Log( "RESET VALUES" );
		dist = _dist;
		height = _height;
		hDamp = _hDamp;
		rDamp = _rDamp;

		bDeathCam = false;
	}
	
	void UpdateCameraShake( )
	{
		shakeTimer -= Time.deltaTime;
		// The shake runs while shakeTimer, which callers set, stays positive. It oscillates on x
		// and y at shakeX and shakeY radians per second.
		if( shakeTimer >= 0)
		{
			lookTargShake.x = Mathf.Cos(shakeX * Time.time );
			lookTargShake.y = Mathf.Cos(shakeY * Time.time );
		}
		else
		{
			lookTargShake = Vector3.zero;
			shakeTimer = 0;
		}
		// The blend weight is the remaining fraction of the shake. With a duration of 1 and 0.25 s
		// left, each frame moves the shake 25% toward its target.
		float t = Mathf.Clamp(shakeTimer / shakeTimerDuration, 0, 1 );
		lookCurShake = Vector3.Lerp( lookCurShake, lookTargShake, t );
	}

	float heightOffset = 0;
	float fovOffset = 0;
	
	public void DoDeathCam( )
	{

		// UpdateDeathCam eases fovOffset from 1 toward 1.5 and heightOffset toward 1. The field of
		// view grows to 1.5 × targetFOV and the camera rises one unit.
		fovOffset = 1;
		heightOffset = 0;
		bDeathCam = true;
	}

	public void ForceCameraFollowOffset()
	{
		bDeathCam = false;

		float rot_y = followTarget.eulerAngles.y;
		float h = followTarget.position.y + height;

		float camRot_y = transform.eulerAngles.y;
		float camHeight = transform.position.y;


				// Uses the target's yaw and height directly with no damping, so the camera snaps
				// into place.
				camRot_y = rot_y;
				camHeight = h;
		
				Vector3 targetPos = followTarget.position;
				targetPos -= Quaternion.Euler(new Vector3(0, camRot_y, 0)) * Vector3.forward * dist;
				targetPos.y = camHeight;
		
				curLook = lookTarget.position;
		
				transform.position = targetPos;
				transform.LookAt( curLook );


	}
	
	void UpdateDeathCam() 
	{
		if( followTarget != null )
		{
			heightOffset = Mathf.Lerp(heightOffset, 1.0f, Time.deltaTime);
			fovOffset = Mathf.Lerp(fovOffset, 1.5f, Time.deltaTime);
			float rot_y = followTarget.eulerAngles.y;
			float h = followTarget.position.y + (height + heightOffset);
			
			float camRot_y = transform.eulerAngles.y;
			float camHeight = transform.position.y;
			
			
			// LerpAngle takes the short way across the 0/360 wrap.
			camRot_y = Mathf.LerpAngle(camRot_y, rot_y, rDamp * Time.deltaTime);
			camHeight = Mathf.Lerp(camHeight, h, hDamp * Time.deltaTime);
			
			transform.position = followTarget.position;
			 
			Vector3 targetPos = transform.position;
			targetPos -= Quaternion.Euler(new Vector3(0, camRot_y, 0)) * (Vector3.forward * dist );
			targetPos.y = camHeight;


			// The death-cam look point is 80% of the way from lookTarget to followTarget.
			Vector3 dLook = Vector3.Lerp(lookTarget.position, followTarget.position, 0.8f);
			curLook = Vector3.SmoothDamp( curLook, dLook, ref lookVel, rDamp);
			
			
			transform.position = targetPos;		
			transform.LookAt( curLook + lookCurShake * shakeScale );

			UpdateCameraShake();
			
			if( cam != null )
			{
				cam.fieldOfView = Mathf.SmoothDamp(cam.fieldOfView, targetFOV * fovOffset, ref fovVel, fovRate);
			}	
		}
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if(bDeathCam)
		{
			UpdateDeathCam();
		}
		else
		{
			UpdateCameraMovement();
		}
	}
	
	void UpdateCameraMovement() 
	{
		if( followTarget != null )
		{
			float rot_y = followTarget.eulerAngles.y;
			float h = followTarget.position.y + height;
			
			float camRot_y = transform.eulerAngles.y;
			float camHeight = transform.position.y;
			
			camRot_y = Mathf.LerpAngle(camRot_y, rot_y, rDamp * Time.deltaTime);
			camHeight = Mathf.Lerp(camHeight, h, hDamp * Time.deltaTime);
			
			transform.position = followTarget.position;
			
			Vector3 targetPos = transform.position;
			targetPos -= Quaternion.Euler(new Vector3(0, camRot_y, 0)) * (Vector3.forward * dist );
			targetPos.y = camHeight;


			curLook = Vector3.SmoothDamp( curLook, lookTarget.position, ref lookVel, rDamp);
			// Leads the look target by lookOffset times the smoothing lag. With lookTarget at
			// x=10, curLook at x=8 and an offset of 0.5, the camera looks at x=11.
			Vector3 lookPoint = lookTarget.position + (lookTarget.position - curLook) * lookOffset;
			
			transform.position = targetPos;
			transform.LookAt( lookPoint + lookCurShake * shakeScale );
					
			UpdateCameraShake();
		}
		
		// The field-of-view easing runs even when there is no follow target.
		if( cam != null )
		{
			cam.fieldOfView = Mathf.SmoothDamp(cam.fieldOfView, targetFOV, ref fovVel, fovRate);
		}	
	}

}
