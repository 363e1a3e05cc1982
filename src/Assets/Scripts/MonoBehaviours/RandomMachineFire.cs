/*
 * Loops random firing sounds. Each shot picks a clip and schedules the next one after the clip
 * plus a random gap, and the particles show only while the clip plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomMachineFire : MonoBehaviour {
	
	public AudioClip[] sounds;
	public AudioSource audioSource;

	private float nextFireTime = 0f;
	private float clipLength;

	public GameObject particles;
	

	// Use this for initialization
	void Start () {
	
		PlayFireSound();
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > nextFireTime)
		{
			PlayFireSound();
		}
	}
	
	void PlayFireSound()
	{
		GetComponent<AudioSource>().clip = sounds[Random.Range(0,sounds.Length)];
		// A 2 s clip with a 0.5 s gap schedules the next shot 2.5 s later.
		clipLength =  audioSource.clip.length + Random.Range(0.2f,1f);
		nextFireTime = Time.time+clipLength;
		
		audioSource.Play();
		
		if(particles!=null)
		{
			particles.SetActive(true);
			StopCoroutine("StopEmitting");
			StartCoroutine("StopEmitting",audioSource.clip.length);
		}
	}
	
	
	IEnumerator StopEmitting(float t)
	{
		yield return new WaitForSeconds(t);
		particles.SetActive(false);
	}
}
