/*
 * Loads the "GameEndless" level asynchronously, then plays level 1's or level 2's cinematic intro
 * if its cached flag is still set, otherwise goes straight on. The intro can end in two ways. One
 * is the skip button, shown four seconds in. The other is an animation event at the clip's end,
 * passed through a CinematicEvents component to OnIntroFinished, which waits a frame. Both paths
 * log analytics and reach ContinueToGameStart. That method stops the intro, clears the level's
 * flag, finds the GameUIController, calls PreGameStart and destroys the listed objects.
 */
using UnityEngine;
using System.Collections;

public class CinematicIntroController : MonoBehaviour {
	
	public GameUIController gameController;
	public GameObject btnSkip;
	public GameObject cinematicIntro;
	
	public GameObject[] objectsToDestoy;
	
	public bool updateUniform = false;
	public SkinnedMeshRenderer[] characterMesh;
	
	void Awake()
	{	
		btnSkip.SetActive( false );
		
		if( updateUniform )
		{
			// Applies the saved uniform material during Awake, before Start begins the level load.
			skinCharacter(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.uniformType);			
		}
	}
	
	public void skinCharacter( UniformType type )
	{
		Debug.Log("ChangeUniformType " + type);
		Material newMat = null;
        // Each UniformType maps to a fixed slot in UniformRefs' materials. Any unlisted type falls
        // back to slot 0, the same as CANADIAN.
        switch( type )
        {
        	case UniformType.CANADIAN:

				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[0]; 
				break; 
			case UniformType.BRITISH:
				
				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[1];
				break; 
			case UniformType.RUSSIAN:
				
				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[2];
				break; 
			case UniformType.OTTOMAN:
				
				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[3];
				break; 
			case UniformType.GERMAN:
				
				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[4];
				break; 
			case UniformType.FRENCH:
				
				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[5];
				break; 
			case UniformType.AMERICAN:
				
				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[6];
				break;
			default:     
				
				newMat = MonoSingleton<UniformRefs>.Instance.uniformMaterials[0];   
				break;      
        }
        
        for( int i = 0; i < characterMesh.Length; ++i )
		{
			characterMesh[i].material = newMat;
		}
	}
	
	IEnumerator Start () 
	{
		// Start runs as a coroutine, so PlayIntro waits until the level load finishes.
		AsyncOperation async = Application.LoadLevelAsync("GameEndless");
		yield return async;
		
		PlayIntro();
	}
	
	public void PlayIntro()
	{		
		btnSkip.SetActive(false);
		
		PersistentMusic.DisableMenuMusic();
		
		bool showIntro = false;
		
		if( MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel == "1" )
		{
			// The flag is read and then cleared, so each level's intro plays at most once while
			// the cached vars keep it. Levels other than "1" and "2" leave showIntro false and
			// skip straight to the game.
			showIntro = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel1;
			MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel1 = false;
		}
		
		if( MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel == "2" )
		{
			showIntro = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel2;
			MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel2 = false;
		}
		
		StartCoroutine("ShowSkipButton");
		
		if( showIntro )
		{
			MonoSingleton<LoadingOverlay>.Instance.FadeOut( );
			if( MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.sound)
			{
				AudioListener.volume = 1f;
			}
			
			cinematicIntro.SetActive( true );
			
			Animation anim = cinematicIntro.gameObject.GetComponentInChildren<Animation>();
			// Adds an event at the clip's full length. The CinematicEvents component added next is
			// given this object as owner and "OnIntroFinished" as the method name.
			AnimationEvent clipEndEvent = new AnimationEvent();
			clipEndEvent.time = anim.clip.length;
			clipEndEvent.functionName = "OnCustomAnimationEvent";
			anim.clip.AddEvent(clipEndEvent); 
			
			CinematicEvents cEvents = anim.gameObject.AddComponent<CinematicEvents>();
			cEvents.owner = this.gameObject;
			cEvents.customAnimationEvent = "OnIntroFinished";			
						
			anim.Play();
			cinematicIntro.audio.Play();
			if( MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel == "1" )
			{
				MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("IntroVideoScreen", null, null);
			}
		}
		else
		{
			ContinueToGameStart();
		}
	}
	
	IEnumerator ShowSkipButton( )
	{
		yield return new WaitForSeconds( 4 );
		btnSkip.SetActive( true );
	}
	
	public void OnIntroFinished()
	{		
		StartCoroutine("WaitAndContinue");
	}
	
	public void OnSkipIntroButton()
	{
		MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("IntroVideo", "didSkip", "yes", true);
		MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("IntroVideo", "step", "skipped");
		ContinueToGameStart();
	}
	
	IEnumerator WaitAndContinue()
	{
		// Waits for the end of the frame instead of continuing inside the animation event call.
		yield return new WaitForEndOfFrame();		
		
		MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("IntroVideo", "didSkip", "no", true);
		MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("IntroVideo", "step", "notSkipped");
		ContinueToGameStart();
	}	
	
	void ContinueToGameStart()
	{
		PersistentMusic.EnableMenuMusic();
		
		btnSkip.SetActive( false );
		// Activates the intro object so GetComponentInChildren, which by default searches only
		// active objects, can find its Animation to stop it.
		cinematicIntro.SetActive( true );
		cinematicIntro.gameObject.GetComponentInChildren<Animation>().Stop();
		
		cinematicIntro.audio.Stop();
		
		if( MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel == "1" )
		{
			MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel1 = false;
		}
		else if( MonoSingleton<ResourceLoader>.Instance.TransientData.GameLevel == "2" )
		{
			MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.playIntroLevel2 = false;
		}	
		
		// Replaces any inspector-assigned controller with the one found after the level load.
		gameController = FindObjectOfType( typeof( GameUIController ) ) as GameUIController;
		gameController.PreGameStart( );		

		// Destroys the configured intro objects once the game has been started.
		for( int i = 0; i < objectsToDestoy.Length; ++i ) 
		{
			Destroy( objectsToDestoy[i] );
		}
	}	
}
