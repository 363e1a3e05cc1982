/*
 * Raises ClusterTriggerEvent with its triggerType once when a Player-tagged collider enters, then
 * disables its collider until it is re-enabled.
 */
using UnityEngine;

public class ClusterTrigger : MonoBehaviour {

	public event System.Action<ClusterObjectEvents> ClusterTriggerEvent = delegate{};
	
	public ClusterObjectEvents triggerType;
	// Use this for initialization
	void Awake () {
		collider.enabled = true;
	}

	void OnEnable()
	{
		collider.enabled = true;
	}

	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.tag == "Player")
		{
			collider.enabled = false;
			ClusterTriggerEvent(triggerType);
		}

	}

}
