/*
 * Singleton that shows tutorial panels. ShowTutorial maps a tutorial type to its panel, logs
 * onboarding events for the jump, slide and both crate tutorials, and passes the panel to
 * ResetAndPlay. The two coroutines ramp game time toward zero or toward one through
 * GameState.TimeDialation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialHUD : MonoSingleton<TutorialHUD>
{
	
	/// <summary>
	/// Order used below: 0 tilt, 1 swipe, 2 tap.
	/// </summary>
	public UIPanel[] msg_movement; // move and special.
	public UIPanel msg_jump;
	public UIPanel msg_slide;
	public UIPanel msg_rationcards;
	public UIPanel msg_livingMetal;
	public UIPanel msg_multiplier;
	

	public static event Action ShowDistanceCounter = delegate {};
	bool completed_livingmetal = false;
	bool completed_rationcards = false;
	
	public AudioClip sndFX;
	
	protected override void Init()
	{
		
	}
	
	public void ShowTutorial(TutorialType tType)
	{
		switch (tType) {
			case TutorialType.ACTION_JUMP : 
				MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("TutorialLowFence", null, null);
				ResetAndPlay(msg_jump);
				break;
			case TutorialType.ACTION_SLIDE: 
				MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("TutorialHighFence", null, null);
				ResetAndPlay(msg_slide);
				break;
			case TutorialType.PICKUPS_RATIONS: 
                MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("TutorialRationCrate", null, null);				
				ResetAndPlay(msg_rationcards);
				break;
			case TutorialType.PICKUPS_LIVINGMETAL:
                MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("TutorialLMCrate", null, null);					
				ResetAndPlay(msg_livingMetal);		
				break;
			case TutorialType.MOVE_TAP:
				ResetAndPlay(msg_movement[2]);
				break;
			case TutorialType.MOVE_TILT:
				ResetAndPlay(msg_movement[0]);
				break;
			
			case TutorialType.MOVE_SWIPE:
				ResetAndPlay(msg_movement[1]);
				break;
			case TutorialType.MULTIPLIER_INFO:
				ShowDistanceCounter();
				ResetAndPlay(msg_multiplier);
				break;
			
			//use the current input style to show the movement tutorial
			case TutorialType.MOVE:
			
			if((msg_movement!=null) && msg_movement.Length > 0) {
				
				// Each style check is separate, so an index other than 0, 1 or 2 shows no panel.
				if(ResourceLoader.Instance.TransientData.playerControllerScript.inputConfig.currentStyleIndex == 0) { //Tilt
					
					ResetAndPlay(msg_movement[0]);
					
				} 
				
				if(ResourceLoader.Instance.TransientData.playerControllerScript.inputConfig.currentStyleIndex == 1) { //Tap
					ResetAndPlay(msg_movement[2]);
				}
				
				if(ResourceLoader.Instance.TransientData.playerControllerScript.inputConfig.currentStyleIndex == 2) { //Swipe
					ResetAndPlay(msg_movement[1]);
				}
				
			}
			break;
			
			default:
			break;
		}
	}
	
	void ShowSpecialMessage (UIPanel p)
	{
		// Stops any running slowDown before starting a new one, so only one ramp runs at a time.
		StopCoroutine("slowDown");
		StartCoroutine("slowDown");
	}
	
	IEnumerator slowDown()
	{
		float t = Time.timeScale;
		while(t>0.05f)
		{
			// Starting from 1.0 and falling at 3 per second of deltaTime, it takes about 0.32 s of
			// summed deltaTime to pass 0.05, after which time is set to exactly 0.
			t -= 3*Time.deltaTime;
			GameState.TimeDialation(t);
			yield return new WaitForEndOfFrame();
		}
		GameState.TimeDialation(0);
	}
	
	IEnumerator StartTimeDialation()
	{
		float t = Time.timeScale;
		GameState.TimeDialation(t);
		// Starting from 0, the ramp begins at 0.1 and needs about 0.57 s of deltaTime at 1.5 per
		// second to reach 0.95, then snaps to 1.
		t+=0.1f;
		while(t<0.95f)
		{
			t+= 1.5f*Time.deltaTime;
			GameState.TimeDialation(t);
			yield return new WaitForEndOfFrame();
		}
		GameState.TimeDialation(1);
	}
		
	void ResetAndPlay(UIPanel p)
	{
		if(p!=null)
		{
			TweenAlpha anim = p.gameObject.GetComponent<TweenAlpha>();
			p.gameObject.SetActive(true);
			// Reset rewinds the fade so a panel shown twice replays from the start; the panel must
			// carry a TweenAlpha.
			anim.Reset();
			anim.Play(true);
			AudioSource.PlayClipAtPoint(sndFX,Vector3.zero);
		}
	}
	
}
