/*
 * Drives one falling shell. StartAnimation shows the shell, reticle and trail and plays the clip,
 * and Update slides the reticle along the clip's progress. OnShellAnimationComplete stops the
 * trail, plays an impact sound with random pitch and volume, shows the explosion and may leave a
 * crater. Only when a crater appears is a nearby player killed or stunned. ResetAnimation hides
 * everything again and runs on Start.
 */
using UnityEngine;
using Parse;


public class ShellFall : MonoBehaviour {

	public DamageTypes damageType;
	public enum craterSetting { randomChance, alwaysCrater, neverCrater };

	public GameObject myParent;
	public GameObject explosion;
	public GameObject crater;
	public GameObject reticle;
	public GameObject trail;
	public craterSetting setCrater;

	private float proxim;
	public AudioSource thisAudio;
	public SphereCollider killzone;
	public Vector3 reticleStartPos;
	public Vector3 reticleEndPos;
	public string animation_clip_name;		


	void Start () {
		ResetAnimation();
	}

	public void StartAnimation() {

		renderer.enabled = true;
		reticle.SetActive(true);
		reticle.transform.Translate(Vector3.forward * Time.deltaTime * 5);
		trail.SetActive(true);
		
		trail.particleSystem.enableEmission = true;
		animation.cullingType = AnimationCullingType.AlwaysAnimate;

		animation.Play(animation.clip.name);

	}


	void Update () {
	
		if(this.reticle.activeSelf) {
			// Progress through the clip as a fraction: at 0.5 s of a 2 s clip this gives 0.25, a
			// quarter of the way from reticleStartPos to reticleEndPos.
			float animationTime = animation[animation.clip.name].time / animation[animation.clip.name].length;
			reticle.transform.localPosition = Vector3.Lerp(reticleStartPos, reticleEndPos, animationTime);
		}

	}

	public void ResetAnimation() {
		// Needs a parent transform; a root object would throw here.
		myParent = transform.parent.gameObject;
		
		crater.SetActive(false);
		reticle.SetActive(false);
		explosion.SetActive(false);
		
		renderer.enabled = false;
		
		trail.SetActive(false);
		
	}
	
	
	
	
	public void OnShellAnimationComplete() {
		
		trail.particleSystem.enableEmission = false;
		thisAudio.pitch = Random.Range(0.2f, 0.8f);
		thisAudio.volume = Random.Range(0.9f, 1.0f);
		thisAudio.Play();
		
		reticle.SetActive(false);
		explosion.SetActive(true);
		renderer.enabled = false;
		
		if(crater != null) {
			
			if(setCrater == craterSetting.alwaysCrater) {
				crater.SetActive(true);
				CheckForPlayer();
			}
			
			if(setCrater == craterSetting.neverCrater) {
				crater.SetActive(false);
			}
			
			if(setCrater == craterSetting.randomChance) {
				
				// The integer Range returns 0 to 9, so num >= 5 makes a crater in half the cases.
				int num = UnityEngine.Random.Range(0, 10);
				
				if(num >= 5) {
					crater.SetActive(true);
					// Rotate is relative, so these random 0 to 179 degree turns about Y add up
					// across impacts.
					crater.transform.Rotate(new Vector3(0, Random.Range(0, 180), 0));
					
					CheckForPlayer();
					
				}
				else
				{
					crater.SetActive(false);
				}
			}
			
			
		}
	}
	
	
	private void CheckForOtherObstacles() {
		
	}
	
	
	private void CheckForPlayer () {
		//CHECK PLAYER
		
		if(killzone != null && MonoSingleton<ResourceLoader>.Instance.TransientData.playerControllerScript != null) {
			
			float proxim = Vector3.Distance(MonoSingleton<ResourceLoader>.Instance.TransientData.playerControllerScript.transform.position, killzone.transform.position);
			IDammagable controller = MonoSingleton<ResourceLoader>.Instance.TransientData.playerControllerScript.gameObject.GetInterface<IDammagable>();
			
			// Within the radius the player is killed; from the radius up to 1.5 times it, stunned.
			// With radius 4, a kill happens under 4 and a stun under 6.
			if(proxim < killzone.radius) {
				
				controller.Kill(damageType);
				
				
			} 
			else if(proxim < killzone.radius * 1.5f) {
				
				controller.Stun(damageType);
				
			}
			
			
		}
	}
	
}
