/*
 * Gives the player a timed helmet. Apply sets stun prevention, switches the head to the helmet,
 * parents an attachment chosen by camera mode to the player with a sound on it, and starts
 * RemoveCount. That coroutine holds the helmet head for the lifetime, pulses for three seconds,
 * then calls Detach. Detach removes the attachment, clears stun prevention and destroys the
 * component. Detach relies on fields set in Apply, so Apply must run first.
 */
using UnityEngine;
using System.Collections;

public class MutatorHelmet : AbstactMutator {

	private GameObject attachment;
	public PowerupRingAnimator1 ringAnimator;
	
	private GusHeadStyle headStyle;
	
	private PlayerDamage playerDamage;
	
	private float lifetime = 20f;
	private Color endColor = Color.black;
	

	void Start()
	{
	}
	
	/// <summary>
	/// Applies the mutator to this scene
	/// </summary>
	public override void Apply(bool useUpgrades)
	{
		lifetime = SpawnRateData.FindItemEffect(GameItemType.HELMET);
		
		playerDamage = ResourceLoader.Instance.TransientData.playerControllerScript.GetComponent<PlayerDamage>();
		playerDamage.stunPreventionCount = ResourceLoader.Instance.CachedGameplayModifiers.helmetProtectionCount;
		
		
		headStyle = ResourceLoader.Instance.TransientData.playerControllerScript.GetComponent<GusHeadStyle>();
		headStyle.ChangeHeadType(GusHeadType.HELMET);
		
		if (ResourceLoader.Instance.TransientData.cameraMode == CameraMode.FORWARD)
		{
			attachment = Instantiate(MonoSingleton<DynamicPickupPrefabs>.Instance.attachment_helmet_forward) as GameObject;
		}else
		{
			attachment = Instantiate(MonoSingleton<DynamicPickupPrefabs>.Instance.attachment_helmet_reverse) as GameObject;
		}
		
		attachment.transform.parent =  ResourceLoader.Instance.TransientData.playerControllerScript.transform;
		
		// The offset is in the player's local space, so the attachment sits 0.75 units above the
		// player's origin.
		attachment.transform.localPosition = Vector3.up * 0.75f;
		
		ringAnimator = attachment.GetComponent<PowerupRingAnimator1> ();

		AudioSource helmetEffect = attachment.AddComponent<AudioSource>();
		helmetEffect.clip = MonoSingleton<DynamicSounds>.Instance.helmetEffect;
		helmetEffect.Play();
			
		// Started by name so that Detach's StopCoroutine("RemoveCount") can stop it.
		StartCoroutine("RemoveCount");
	}
	
	private IEnumerator RemoveCount()
	{

		float t = lifetime;
		while (t > 0.01f)
		{
			t-= Time.deltaTime;
			// Reapplied every frame so the helmet head stays on while the timer runs.
			headStyle.ChangeHeadType(GusHeadType.HELMET);
			
			yield return new WaitForEndOfFrame();
		}
		
		//fade out
		float fadeA = 0;
		float rate = -1;
		float pulseTime = 0;
		
		PulseMaterial(fadeA);
		while (pulseTime < 3f)
		{
			pulseTime += Time.deltaTime;
			
			// Ping-pong: starting from 0, the value climbs 8 per second and reverses above 0.95
			// and below 0.1, so each swing takes about 0.1 s.
			if (fadeA > 0.95f)
			{
				rate = -1;
			}
			if (fadeA < 0.1f)
			{
				rate = 1;
			}
			
			fadeA += Time.deltaTime * 8f * rate;
			
			PulseMaterial(fadeA);

			headStyle.ChangeHeadType(GusHeadType.HELMET);
			
			yield return new WaitForEndOfFrame();
		}
		
		Detach();
		
	}
	public void PulseMaterial(float lerpValue)
	{
		Color glow = Color.Lerp(endColor, ringAnimator.glowDefault, lerpValue);
		Color ring = Color.Lerp(endColor, ringAnimator.ringDefault, lerpValue);	
	}

	public override void Detach()
	{
		StopCoroutine("RemoveCount");
		if (attachment != null)
		{
			Destroy(attachment);
		}
	
		// Resets to zero however many protections remain.
		playerDamage.stunPreventionCount = 0;
		
		headStyle.ChangeHeadType(GusHeadType.NONE);
		headStyle.ChangeHeadType(GusHeadType.GAS_MASK);
		
		
		Destroy(this);
	}
}
