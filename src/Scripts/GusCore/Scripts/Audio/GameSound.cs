/*
 * Keeps a static registry of audio sources and fades them together. Each instance gathers its own
 * or its children's sources, records their starting volumes in defaultVolumes, and lists them in
 * allsounds while enabled. Static FadeIn and FadeOut set a target and run a coroutine on the first
 * instance to Awake. SetVolumes sets each listed source to its recorded volume times the master
 * level. Disabling an instance restores its sources' volume and pitch and unregisters them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

#region GameSound
public class GameSound : MonoBehaviour
{
	public static GameSound _instance;
	public static List<AudioSource> allsounds = new List<AudioSource>();
	public static Dictionary<AudioSource, float> defaultVolumes;
	public AudioSource[] sources;
	public bool rootOnly;
	
	private static float targetVolume = 1.0f;
	private static float currentVolume = 1.0f;
	
	public static bool ignoreSlider;
	
	//--------------------------------------------------------
	// GET COMPONENTS AND INIT SHIT
	void Awake ()
	{
		if(_instance == null)
		{
			_instance = this;
			defaultVolumes = new Dictionary<AudioSource, float>();
		}
		// With rootOnly, Awake records only the first AudioSource on this object, so at least one
		// must exist; OnEnable adds the others.
		if(rootOnly)
		{
			sources = GetComponents<AudioSource>();
			defaultVolumes.Add(sources[0], sources[0].volume);
		}
		else
		{	
			sources = GetComponentsInChildren<AudioSource>();
			for(int i=0; i < sources.Length; i++)
			{
				defaultVolumes.Add(sources[i], sources[i].volume);
			}
		}
	}
	
	public static void ClearAll()
	{
		defaultVolumes.Clear();
		allsounds.Clear();
	}
	
	//--------------------------------------------------------
	// SOUNDS OFF
	public static void FadeIn()
	{
		targetVolume = 1.0f;
		
		_instance.FadeInAllGameSounds();
	}
	
	public static void FadeOut()
	{
		targetVolume = 0.0f;

		_instance.FadeOutAllGameSounds();
	}
	
	public void FadeInAllGameSounds()
	{
		// Stopping the opposite fade first keeps the two fades from fighting over currentVolume.
		StopCoroutine("fadeVolumesOut");
		StartCoroutine("fadeVolumesIn");
	}
	
	public void FadeOutAllGameSounds()
	{
		StopCoroutine("fadeVolumesIn");
		StartCoroutine("fadeVolumesOut");
	}
	
	private IEnumerator fadeVolumesIn()
	{
		// At 60 fps each step closes a tenth of the gap, so rising from 0 past 0.95 takes about 29
		// frames before the value snaps to 1.
		while(currentVolume < 0.95f)
		{
			currentVolume = Mathf.Lerp(currentVolume, targetVolume, 6.0f * Time.deltaTime);
			SetVolumes(currentVolume);
			yield return null;
		}
		
		currentVolume = 1.0f;
		SetVolumes(currentVolume);
		
		ignoreSlider = false;
	}
	
	private IEnumerator fadeVolumesOut()
	{
		// At 60 fps this takes about 59 frames, roughly a second, to fall from 1 below 0.05, then
		// it snaps to 0.
		while(currentVolume > 0.05f)
		{
			currentVolume = Mathf.Lerp(currentVolume, targetVolume, 3.0f * Time.deltaTime);
			SetVolumes(currentVolume);
			yield return new WaitForEndOfFrame();
		}
		
		currentVolume = 0.0f;
		SetVolumes(currentVolume);
		
		ignoreSlider = false;
	}
	
	public static void SetVolumes(float v)
	{
		for(int i=0; i < allsounds.Count; i++)
		{
			if(allsounds[i] != null)
			{
				// Example: a recorded volume of 0.8 at master 0.5 plays at 0.4. Null entries from
				// destroyed sources are skipped.
				allsounds[i].volume = defaultVolumes[allsounds[i]] * v;
			}
		}
	}


	
	//--------------------------------------------------------
	// ENABLED DISABLED STUFF
	// Callback function managing the enabling and disabling of things
	void OnEnable ()
	{	
		for(int i=0; i < sources.Length; i++)
		{
			if(!allsounds.Contains(sources[i]))
			{
				allsounds.Add(sources[i]);
			}
			
			// This check keeps Dictionary.Add from throwing when Awake has already recorded the
			// source.
			if(!defaultVolumes.ContainsKey(sources[i]))
			{
				defaultVolumes.Add(sources[i], sources[i].volume);
			}
		}
	}
	
	//--------------------------------------------------------
	// Callback function managingthe enabling and disabling of things
	void OnDisable ()
	{
		for(int i=0; i < sources.Length; i++)
		{
			sources[i].pitch = 1.0f;
			allsounds.Remove(sources[i]);
			
			if(defaultVolumes.ContainsKey(sources[i]))
			{
				sources[i].volume = defaultVolumes[sources[i]];
				defaultVolumes.Remove(sources[i]);
			}
		}	
	}
}
#endregion
