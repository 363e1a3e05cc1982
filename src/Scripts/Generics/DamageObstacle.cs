/*
 * Turns an ObstacleTrigger's enter event into a "Kill" or "Stun" message sent to the player.
 * Landmines decide by distance: the player's distance to the entering collider's centre is divided
 * by the trigger's sphere radius, and any value below killzone kills. Other damage types use
 * shouldKill. The method also plays a sound and records an achievement id if one is attached. In
 * the editor, a red sphere shows the kill radius.
 */
using UnityEngine;

public class DamageObstacle : MonoBehaviour {
	
	
	public DamageTypes damageType;
	public ObstacleTrigger trigger;
	public bool shouldKill;
	
	public float killzone;
	public AudioClip soundEffect;
	
	void Start()
	{
		if( trigger )
			trigger.onObstacleEnter += DamagePlayer;		
		
		// Tree obstacles are marked static.
		if( damageType == DamageTypes.TREE )
			gameObject.isStatic = true;
	}
	
	void OnDrawGizmosSelected()
	{
		if( trigger != null )
		{
			SphereCollider sp = trigger.GetComponent<SphereCollider>();
			if( sp != null )
			{
				Color gizmoColor = Color.red;
				gizmoColor.a = 0.75f;
				Gizmos.color = gizmoColor;

				// The gizmo's radius is the trigger radius scaled by the killzone fraction.
				Gizmos.DrawSphere(sp.bounds.center, sp.radius * killzone);	
			}			
		}
		
		killzone = Mathf.Clamp(killzone,0,1);
	}
	
	
	void DamagePlayer( GameObject go ) {
		GusPlayerController player = MonoSingleton<ResourceLoader>.Instance.TransientData.playerControllerScript;
		if( audio != null )
		{
			audio.Play();
		}
		else if( soundEffect != null )
		{
			AudioSource.PlayClipAtPoint( soundEffect, player.transform.position );	
		}
		
		killzone  = Mathf.Clamp(killzone,0,1);
		
		SphereCollider sp = trigger.GetComponent<SphereCollider>();
		AchievementsTrigger trig = gameObject.GetComponent<AchievementsTrigger>();
		if(trig != null ){
			MonoSingleton<AchievementsManager>.Instance.AddId(trig.achieveID);
		}
		
		if( sp != null )
		{
			Vector3 p = player.transform.position;
			Vector3 d = go.collider.bounds.center;
						
			float distance = Vector3.Distance( p, d );
			
			// Example with radius 4 and killzone 0.5: a distance of 1 gives 0.25 and kills, while
			// a distance of 3 gives 0.75 and stuns.
			float strength = distance / sp.radius;
						

			if( damageType == DamageTypes.LANDMINE )
			{	
				if(strength < killzone )
				{
					player.SendMessage("Kill", damageType );
				}
				else
				{
					player.SendMessage("Stun", damageType );
				}
			}
			else
			{
				if( shouldKill )
				{
					player.SendMessage("Kill", damageType );	
				}
				else
				{
					player.SendMessage("Stun", damageType );	
				}
			}
		}
		else if(player != null )
		{
			if( shouldKill )
			{
				player.SendMessage("Kill", damageType );	
			}
			else
			{
				player.SendMessage("Stun", damageType );	
			}
		}
	}
}
