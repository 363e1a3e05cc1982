/*
 * Gives the player a timed forward dash. Apply adds a HeadStartAttachment to the player, records
 * the starting distance and starts FastForwardTimer. That coroutine makes the player invincible,
 * widens the camera FOV, ramps fastForwardSpeed up, holds it for maxRunDistance, then ramps it
 * down while pulsing the attachment. Detach undoes these player and camera changes and removes
 * this component; it runs when the coroutine ends or when called from outside.
 */
using UnityEngine;
using System.Collections;

public class MutatorCompass : AbstactMutator {
	
	private StreakPulse streak_effect = null;
	
	private HeadStartAttachment attachment = null;
	
	/// <summary>
	/// Top dash speed. Starting from zero at 8 units per second, the ramp takes 1.5 seconds to
	/// reach 12.
	/// </summary>
	private float max_runspeed = 12.0f;
	
	
	private float maxRunDistance;
	
	private int startPosition;

	
	void Start()
	{

		
	}

	/// <summary>
	/// Applies the mutator to this scene
	/// </summary>
	public override void Apply(bool useUpgrades)
	{
		//insert a headstart game object
		attachment = tvars.playerControllerScript.gameObject.AddComponent<HeadStartAttachment>();
		attachment.owner = this;

		
		// Snapshot of the distance at the start, so the dash length is measured from here rather
		// than from the run's start.
		startPosition = tvars.DistanceTraveled;
		
		//increase the fast forward range
		maxRunDistance = SpawnRateData.FindItemEffect(GameItemType.COMPASS);
		
		streak_effect = MonoSingleton<GameCamera>.Instance.gameObject.GetComponentInChildren<StreakPulse>();
		
		if (streak_effect != null) streak_effect.ShowPulse(true);
		
		Debug.Log("StartPos: " + startPosition);
		Debug.Log("maxRunDistance: " + maxRunDistance);
		
		// Started by name so Detach can stop it by the same string.
		StartCoroutine("FastForwardTimer");
	}
	
	public float tempfloat;
	
	private IEnumerator FastForwardTimer()
	{
			//play start sound
			AudioSource.PlayClipAtPoint(MonoSingleton<DynamicSounds>.Instance.compassEffect, Vector3.zero);

			//if on the ground, lift player
			tvars.playerControllerScript.lockGroundPosition = true;
			tvars.playerControllerScript.fastforwarding = true;
			
			tvars.INVINCIBLE = true;
			
			MonoSingleton<GameCamera>.Instance.targetFOV = MonoSingleton<GameCamera>.Instance.defaultFOV + 30f;
			
			//ramp up speed
			while (tvars.playerControllerScript.fastForwardSpeed < max_runspeed)
			{
				tvars.playerControllerScript.fastForwardSpeed+= 8f * Time.deltaTime;
				
				
				yield return new WaitForEndOfFrame();
			}
			
			
			
			tvars.playerControllerScript.fastForwardSpeed = max_runspeed;
			float dist = 0;
			// Ends once the distance since startPosition reaches maxRunDistance. Speed is pinned
			// to max_runspeed each frame for the whole stretch.
			while (dist < maxRunDistance)
			{
				//update the distance we have travelled
				dist = Mathf.Abs(tvars.DistanceTraveled - startPosition);
				tempfloat = dist;
				tvars.playerControllerScript.fastForwardSpeed = max_runspeed;
				yield return new WaitForEndOfFrame();
			}
			
			MonoSingleton<GameCamera>.Instance.targetFOV = MonoSingleton<GameCamera>.Instance.defaultFOV;
			
			
			
			//ramp down time
			float fadeA = 0;
			float rate = -1;
			float pulseTime = 0;
			// Falls at 6 units per second, so from 12 the slowdown lasts about 2 seconds.
			while (tvars.playerControllerScript.fastForwardSpeed > 0.1f)
			{
				tvars.playerControllerScript.fastForwardSpeed -= 6f * Time.deltaTime;
				
				
				//update our pulse time
				pulseTime+= Time.deltaTime;
				
				// fadeA bounces between about 0.1 and 0.95. On the first frame it is 0, so the
				// rate flips to rising before the first step.
				if (fadeA > 0.95f)
				{
					rate = -1;
				}
				if (fadeA < 0.1f)
				{
					rate = 1;
				}
				
				fadeA += Time.deltaTime * 8f * rate;
				

				
				attachment.PulseMaterial(fadeA);
				
				
				yield return new WaitForEndOfFrame();
			}
			
			Detach();
			Destroy(this);
		}
		
		public override void Detach()
		{
			// Needed when another powerup replaces this one early, so the coroutine stops changing
			// speed after the reset below.
			StopCoroutine("FastForwardTimer");
			MonoSingleton<GameCamera>.Instance.targetFOV = MonoSingleton<GameCamera>.Instance.defaultFOV;
			
			if (attachment != null)
			{
				attachment.Detach();
				
			}
			
			if (streak_effect != null) streak_effect.ShowPulse(false);
			
			
			tvars.INVINCIBLE = false;
			
			// Player fields are reset only while the player script still exists.
			if (tvars.playerControllerScript != null)
			{
				tvars.playerControllerScript.lockGroundPosition = false;
				tvars.playerControllerScript.fastforwarding = false;
				tvars.playerControllerScript.fastForwardSpeed = 0;
			}	
			Destroy(this);
		}
	}
