/*
 * Makes this object's collider a trigger and raises two events when a Player-tagged collider
 * touches it: one passes this obstacle, the other the parent of the touching object. Entry fires
 * at once or after a delay, while continuous mode fires once per enable during a stay unless
 * invincibility or god mode is on.
 */
using UnityEngine;
using System.Collections;

public class ObstacleTrigger : MonoBehaviour {
	
	public event System.Action<GameObject> onObstacleEnter;
	public event System.Action<GameObject> onGameObjectHit;
	
	public float triggerTime = 0;
	public bool isContinuous = false;
	
	/// <summary>
	/// Stops continuous mode from firing again on every stay callback; only OnEnable resets it.
	/// </summary>
	bool notified = false;
	
	void OnEnable()
	{
		collider.isTrigger = true;
		notified = false;
	}
	
	void OnTriggerEnter( Collider other )
	{
		if(other.tag == "Player" )
		{
			// Clamped to 0–2 seconds, so 5 becomes 2, and -1 becomes 0 and fires immediately.
			triggerTime = Mathf.Clamp( triggerTime, 0, 2 );
			if(triggerTime > 0 )
			{
				StartCoroutine( "DelayTriggerEvent", other );				
			}
			else
			{
				if(onObstacleEnter != null )
					onObstacleEnter( gameObject );
				
				if( onGameObjectHit != null )
					onGameObjectHit(( other.gameObject.transform.parent ).gameObject );
				
			}
			
		}
	}
	
	void OnTriggerStay(Collider other )
	{
		if(other.tag == "Player" && isContinuous == true && !MonoSingleton<ResourceLoader>.Instance.TransientData.INVINCIBLE && notified == false && !MonoSingleton<ResourceLoader>.Instance.TransientData.godMode)
		{
			notified = true;
			
			if(onObstacleEnter != null )
				onObstacleEnter( gameObject );
			
			if( onGameObjectHit != null )
				onGameObjectHit(( other.gameObject.transform.parent ).gameObject );
			
		}
	}
	
	IEnumerator DelayTriggerEvent(Collider other)
	{
		yield return new WaitForSeconds( triggerTime );
		if(onObstacleEnter != null )
			onObstacleEnter( gameObject );
		
		if( onGameObjectHit != null )
			onGameObjectHit(( other.gameObject.transform.parent ).gameObject );
	}
}
