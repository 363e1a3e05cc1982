/*
 * Each frame copies followTarget's world position onto trigger, so the trigger tracks its position
 * but not its rotation.
 */
using UnityEngine;

public class TriggerFollower : MonoBehaviour
{
	public GameObject	trigger;
	public GameObject	followTarget;
	
	private void Update ()
	{
		trigger.transform.position =  followTarget.transform.position;
	}
}
