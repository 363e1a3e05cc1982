/*
 * Runs the boot loading bar. On the first entry it waits for the gameplay modifiers event, or
 * about nine seconds, filling the bar to half. The handler then seeds starting living metal and
 * ration cards, saves, and starts BootStrapData, which fills the rest of the bar, sets the intro
 * flags and loads the Menu scene. Later entries skip straight to BootStrapData. Coroutines only
 * move targetProgress, and Update eases the shown value toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameEntry : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives scene loads; it is set once BootStrapData finishes.
	/// </summary>
	private static bool alreadyLoaded = false;

	private float targetProgress;
	private float currentProgress;

	private float startTime;
	private float startTimeMax = 10.0f;
	
	private void Awake()
	{
		targetProgress = 0.0f;
		currentProgress = 0.0f;
		
		
		MonoSingleton<LoadingOverlay>.Instance.SetLoadingProgress(currentProgress);

		Application.targetFrameRate = 60;
		QualitySettings.antiAliasing = 0;
		QualitySettings.blendWeights = BlendWeights.OneBone;
		QualitySettings.shadowDistance = 0.0f;
		QualitySettings.shadowCascades = 0;
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;

		if(alreadyLoaded)
		{
			ShowMainMenu();
		}
		else
		{
			ResourceLoader.GameplayModifiersUpdatedEvent += HandleGameplayModifiersUpdatedEvent;
			
			//We want to time out the downloading process i we cant make a web service call or dow
			StartCoroutine("DoTimeoutConnection");
		}
	}

	private IEnumerator DoTimeoutConnection()
	{
		startTime = startTimeMax;
		// Runs until startTime falls to 1, so the bar reaches 0.5 × (1 − 1/10) = 0.45 before the
		// timeout path calls the handler with null.
		while(startTime > 1.0f)
		{
			startTime -= Time.deltaTime;
			targetProgress = 0.5f *(1.0f-startTime/startTimeMax);
			
			yield return null;
		}
		 HandleGameplayModifiersUpdatedEvent(null);
	}
	
	private void HandleGameplayModifiersUpdatedEvent(GameplayModifiers obj)
	{
		targetProgress = 0.5f;
		StopCoroutine("DoTimeoutConnection");
		
		// Each amount is seeded only while its first-load flag is still set, and the flag is
		// cleared as it is stored.
		if(ResourceLoader.Instance.CachedGameplayVars.firstLoadLM)
		{
			ResourceLoader.Instance.CachedGameplayVars.firstLoadLM = false;
			ResourceLoader.Instance.CachedGameplayVars.LivingMetal = 
				ResourceLoader.Instance.CachedGameplayModifiers.startingLM;
		}
		
		if(ResourceLoader.Instance.CachedGameplayVars.firstLoadRC)
		{
			ResourceLoader.Instance.CachedGameplayVars.firstLoadRC = false;
			ResourceLoader.Instance.CachedGameplayVars.RationCards = 
				ResourceLoader.Instance.CachedGameplayModifiers.startingRC;
		}
		
		ResourceLoader.Instance.CachedGameplayVars.Save();

		ShowMainMenu();
	}

	private void ShowMainMenu()
	{
		// Removing a handler that was never added does nothing, so this also works on the
		// already-loaded path.
		ResourceLoader.GameplayModifiersUpdatedEvent -= HandleGameplayModifiersUpdatedEvent;
		StopCoroutine("DoTimeoutConnection");

		StartCoroutine("BootStrapData");
	}
	
	private void Update()
	{
		currentProgress = Mathf.Lerp(currentProgress, targetProgress, 8.0f * Time.deltaTime);
		
		MonoSingleton<LoadingOverlay>.Instance.SetLoadingProgress(currentProgress);
	}
	
	private IEnumerator BootStrapData()
	{
		float t = 0.0f;
		
			yield return new WaitForSeconds(0.5f);
			
			// Over about a second the target climbs from 0.5 to about 0.99, then it is set to 1.
			while(t < 0.98f)
			{
				t += Time.deltaTime;
				targetProgress = 0.5f + 0.5f * (t/1.0f);
				
				yield return null;
			}

		targetProgress = 1.0f;
		yield return new WaitForSeconds(0.5f);

		// we're done get outta here!!!!

		if(!alreadyLoaded)
		{
			ResourceLoader.Instance.CachedGameplayVars.playIntroLevel1 = true;
			ResourceLoader.Instance.CachedGameplayVars.playIntroLevel2 = true;
		}

		alreadyLoaded = true;

		MonoSingleton<LoadingOverlay>.Instance.pannel.alpha = 1.0f;
		MonoSingleton<LoadingOverlay>.Instance.FadeOut();

		Application.LoadLevel("Menu");
	}
}
