/*
 * Holds the menu and game music sources and fades each one with coroutines that move a target
 * volume. Update copies that volume to the source only while the sound setting is on. Static
 * helpers switch between the menu listener and the game listener. The menu listener is set in
 * Init, and the game listener is not assigned in this class.
 */
using UnityEngine;
using System.Collections;

public class PersistentMusic : MonoSingleton<PersistentMusic> {
	public AudioListener audioListener;
	public AudioClip playerDeathSound;
	public bool isPlaying;
	float targetVolume = 0f;
	float targetGameVolume = 0f;
	bool soundEnabled { get { return ResourceLoader.Instance.CachedGameplayVars.sound; }}

	public AudioSource gameMusic;
	public AudioSource menuMusic; 
	
	public static AudioListener menuListener;
	public static AudioListener gameListener;
	
	#region IModelGameObject implementation
	protected override void Init() {
		menuListener = audioListener;
	}
	#endregion
	
	public static void EnableMenuAudio() {
		EnableMenuMusic();
		
		if (menuListener != null) {
			menuListener.enabled = true;
		}
		
		if (gameListener != null) {
			gameListener.enabled = false;
		}
	}
	
	public static void DisableMenuMusic() {
		MonoSingleton<PersistentMusic>.Instance.menuMusic.enabled = false;
	}
	
	public static void EnableMenuMusic() {
		MonoSingleton<PersistentMusic>.Instance.menuMusic.enabled = true;
	}
	
	public static void EnableGameAudio() {
		if (menuListener != null) {
			menuListener.enabled = false;
		}
		
		if (gameListener != null) {
			gameListener.enabled = true;
		}
	}
	
	/// <summary>
	/// Fades from the current volume up to 0.5 over 5 seconds.
	/// </summary>
	public void FadeIn() {
		menuMusic.enabled = true;
		menuMusic.Play();
		StartCoroutine(fadeMusic(0.5f,5.0f,false));
	}
	
	public void FadeOut() {
		StartCoroutine(fadeMusic(0,2f,true));
	}
	
	public void FadeInGameMusic() {
		gameMusic.Play();
		StartCoroutine(fadeGameMusic(0.5f,5.0f,false));
	}
	
	public void FadeOutGameMusic() {
		StartCoroutine(fadeGameMusic(0,2f,true));
	}
	
	/// <summary>
	/// Example: from 0.5 to 0 over 2 seconds, the target is 0.25 at 1 second. The final line sets v
	/// exactly, because elapsed seldom lands on t.
	/// </summary>
	IEnumerator fadeMusic(float v, float t, bool bStop) {
		float elapsed = 0f;
		float startVolume = menuMusic.volume;
		while (elapsed < t) {
			targetVolume = Mathf.Lerp(startVolume,v,elapsed/t);
			elapsed += Time.deltaTime;
			yield return null;
		}
		targetVolume = v;
		
		if (bStop) {
			menuMusic.Stop();
		}
	}
		
	IEnumerator fadeGameMusic(float v, float t, bool bStop) {
		float elapsed = 0f;
		float startVolume = gameMusic.volume;
		while (elapsed < t) {
			targetGameVolume = Mathf.Lerp(startVolume,v,elapsed/t);
			elapsed += Time.deltaTime;
			yield return null;
		}
		targetGameVolume = v;
		
		if (bStop) {
			gameMusic.Stop();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (menuMusic != null) {
			isPlaying = menuMusic.isPlaying;
			
			// With sound off, the source keeps its last volume while the target goes on changing.
			if (soundEnabled) {
				menuMusic.volume = targetVolume;
			}
		}
		
		if (gameMusic != null) {
			// Written second, so isPlaying shows the game music whenever that source exists.
			isPlaying = gameMusic.isPlaying;
			
			if (soundEnabled) {
				gameMusic.volume = targetGameVolume;
			}
		}
	}
	
	public void PlayDeathMusic() {
		if (soundEnabled) {
			// Plays at the world origin, separate from both music sources.
			AudioSource.PlayClipAtPoint(playerDeathSound,Vector3.zero);
		}
	}
	
	public static void FadeGameAudio() {
	}
}
