/*
 * On Start, forces godMode on every frame for the configured spawn-protection duration, then turns
 * it off and removes the component.
 */
using UnityEngine;
using System.Collections;

public class MutatorInitalProtection : AbstactMutator {
	
	float invincibleTime;

	private bool timerStarted = false;
	
	void Start()
	{
		invincibleTime = ResourceLoader.Instance.CachedGameplayModifiers.spawnProtectionDuration;
		
		StartCoroutine("MakeInvincibleFor", invincibleTime);	
	}
	
	private IEnumerator MakeInvincibleFor(float t)
	{

		while (t > 0)
		{
			t -= Time.deltaTime;
			// Set each frame, so anything that clears godMode during the window is overridden.
			ResourceLoader.Instance.TransientData.godMode = true;
			yield return new WaitForEndOfFrame();
		}
		
		ResourceLoader.Instance.TransientData.godMode = false;
		Detach();
	}
	
	public override void Detach()
	{
		
		ResourceLoader.Instance.TransientData.godMode = false;
		StopCoroutine("MakeInvincibleFor");
		
		Destroy(this);
	}
}
