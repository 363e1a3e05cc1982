/*
 * Makes the player invincible for a duration taken from the armour item's effect. The coroutine
 * fades the attachment in, waits that many seconds, then pulses it for three seconds. It then
 * calls Detach, which clears invincibility and the ground lock and removes the attachment and this
 * component.
 */
using UnityEngine;
using System.Collections;

public class MutatorMartianArmor : AbstactMutator {
	
	public float invincibleTime;
	public float pulseTime;
	public float timeRemaning;
	private MartianAmorAttachment attachment = null;
	
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// Applies the mutator to this scene
	/// </summary>
	public override void Apply(bool useUpgrades)
	{
		invincibleTime = SpawnRateData.FindItemEffect(GameItemType.ARMOUR);
		attachment = tvars.playerControllerScript.gameObject.AddComponent<MartianAmorAttachment>();
		// Started by name with the duration, so Detach can stop it by name.
		StartCoroutine("MakeInvincibleFor", invincibleTime);	
		attachment.PulseMaterial(0);
	}
	
	private IEnumerator MakeInvincibleFor(float t)
	{
		
		
		tvars.INVINCIBLE = true;
		tvars.playerControllerScript.lockGroundPosition = true;
		attachment.PulseMaterial(0);
		
		float fadeA = 0;
		// At 15 per second, fadeA reaches 0.95 in about 0.06 seconds.
		while (fadeA < 0.95f)
		{
			fadeA += Time.deltaTime * 15f;
			
			attachment.PulseMaterial(fadeA);
			
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(t);
		
		
		//fade out
		fadeA = 0;
		float rate = -1;

		attachment.PulseMaterial(fadeA);
		
		pulseTime = 0;
		// fadeA bounces between about 0.1 and 0.95 at 8 per second until three seconds pass.
		while (pulseTime < 3f)
		{
			pulseTime += Time.deltaTime;
			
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
		// Clears invincibility even when called before the timer ends.
		StopCoroutine("MakeInvincibleFor");
		tvars.INVINCIBLE = false;
		
		if (attachment != null)
		{
			attachment.Detach();
			
		}
		
		if (tvars.playerControllerScript != null) tvars.playerControllerScript.lockGroundPosition = false;	
		Destroy(this);
	}
}
