using UnityEngine;

[System.Serializable]
public class ClusterObject : MonoBehaviour
{
	public Transform connectorIn;
	public Transform connectorOut;
	public Transform playerSpawn;
	public Transform[] spawnNodes;

	public static event System.Action SpawnNewCluster = delegate { };

	//in case we need to enable the collisions when this object is created
	public ClusterTrigger[] clusterEvents;

	[HideInInspector]
	public float tileSize = 20f;

	[HideInInspector]
	public Vector3 startPosition = Vector3.zero;

	// Round to nearest int the connector in and out pieces - this is a sneaky fix
	// to the random connections not linking properly
	void Awake() {

		var rounder = connectorIn.localPosition;
		rounder.x = Mathf.Round(rounder.x);
		rounder.y = Mathf.Round(rounder.y);
		rounder.z = Mathf.Round(rounder.z);

		connectorIn.localPosition = rounder;

		rounder = connectorOut.localPosition;
		rounder.x = Mathf.Round(rounder.x);
		rounder.y = Mathf.Round(rounder.y);
		rounder.z = Mathf.Round(rounder.z);

		connectorOut.localPosition = rounder;

		//set and attach events
		clusterEvents = this.gameObject.GetComponentsInChildren<ClusterTrigger>();
		// Triggers are collected and subscribed once, in Awake; triggers added to the hierarchy
		// later are not subscribed.
		foreach(ClusterTrigger ct in clusterEvents){
			ct.ClusterTriggerEvent += HandleClusterTriggerEvent;
		}

	}

	/// <summary>
	/// Turning each trigger off and on runs its OnEnable, which re-enables the collider it disabled
	/// on its last hit.
	/// </summary>
	void ResetClusterTriggers() {
		foreach(ClusterTrigger ct in clusterEvents){
			ct.enabled = false;
			ct.enabled = true;
		}
	}

	void HandleClusterTriggerEvent(ClusterObjectEvents triggerEvent) 
	{
		// Every handled event spawns the next cluster. Any other event type is ignored.
		switch(triggerEvent) {
				
		case ClusterObjectEvents.SPAWN_CLUSTER:
			SpawnNewCluster();
			break;
			
		case ClusterObjectEvents.TUTORIAL_END:
			SpawnNewCluster();
			GameState.NotifyTutorialFinished();
			break;
			
		case ClusterObjectEvents.RECORD_DISTANCE:
			SpawnNewCluster();
			GameState.NotifyRecordDistance();
			break;
		}
		
	}


	public void ResetClusterObject()
	{
		//enable the out connector again and reset the triggers
		connectorOut.gameObject.SetActive(true);
		ResetClusterTriggers();
	}

}
