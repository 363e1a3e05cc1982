/*
 * Targets for animation events: one plays the first audio source, the other sends a configurable
 * message name to an owner object.
 */
using UnityEngine;

public class CinematicEvents : MonoBehaviour {

	
	public AudioSource clip1;
	public AudioSource clip2;
	public GameObject owner;
	public string customAnimationEvent;
	

	
	public void PlayAudioClip1() {
		Debug.Log("Playing clip one");
		clip1.Play();
	}
	
	
	public void OnCustomAnimationEvent() {
		if(owner != null) {
			owner.SendMessage(customAnimationEvent);
		}
	}
}
