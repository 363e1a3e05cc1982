/*
 * Plays the character's sound effects at its position and runs a looping breathing track that can
 * fade out. Awake reads the controller from shared transient data, so the controller's Awake must
 * run first; the fade reads its isDead flag.
 */
using UnityEngine;
using System.Collections;

public class GusSounds : MonoBehaviour {
	public AudioClip[] footsteps;
	public AudioClip slide;
	public AudioClip dead;
	public AudioClip[] jumps;
	public AudioClip[] hits;
	public AudioClip[] stuns;
	
	public AudioSource breathing;
	
	int footstepIndex = 0;
	
	GusPlayerController playerController;
	
	void Awake() {
		playerController = ResourceLoader.Instance.TransientData.playerControllerScript;
	}
	
	public void PlayFootStepLeft() {
		// Both feet share one counter, so steps cycle through the clips in order starting at index
		// 1; an empty array throws on the modulo.
		AudioSource.PlayClipAtPoint(footsteps[(++footstepIndex % footsteps.Length)],this.transform.position);
	}
	
	public void PlayFootStepRight() {
		AudioSource.PlayClipAtPoint(footsteps[(++footstepIndex % footsteps.Length)],this.transform.position);
	}
	
	public void PlayJump() {
		AudioSource.PlayClipAtPoint(jumps[Random.Range(0,jumps.Length)],this.transform.position);
	}
	
	public void PlaySlide() {
		AudioSource.PlayClipAtPoint(slide,this.transform.position,.5f);
	}
	
	public void PlayDeath() {
		AudioSource.PlayClipAtPoint(dead,this.transform.position);
		MonoSingleton<PersistentMusic>.Instance.PlayDeathMusic();
		
		PlayBreath(false);
	}
	
	public void PlayHit() {
		AudioSource.PlayClipAtPoint(hits[Random.Range(0,hits.Length)],this.transform.position);
	}
	
	public void PlayBreath(bool fadeIn) {
		// A running fade is stopped first so it cannot undo a fresh fade-in.
		StopCoroutine("fadeOutBreath");
		
		if(fadeIn) { 
			breathing.volume = 1.0f;
			breathing.loop = true;
			breathing.Play();
		}
		else {
			if(breathing.isPlaying)
			StartCoroutine("fadeOutBreath");
		}
	}
	
	IEnumerator fadeOutBreath() {
		// Volume drops 8 per second, from 1 to 0.05 in about 0.12 s; a death mid-fade ends the
		// loop and stops the sound at once.
		while(breathing.volume > .05 && !playerController.isDead) {
			breathing.volume -= 8f * Time.deltaTime;
			yield return null;
		}
		
		breathing.Stop();
	}
}
