using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Singleton loading overlay with a logo, a progress bar and a background. FadeOut and FadeIn each
/// show those, stop and rewind the opposite TweenAlpha, then restart their own. FadeInComplete and
/// FadeOutComplete raise the matching events, and FadeOutComplete hides the overlay again. Init
/// caches the bar's scale for SetLoadingProgress.
/// </summary>
public class LoadingOverlay : MonoSingleton<LoadingOverlay> {

	public TweenAlpha tweenInFade;
	public TweenAlpha tweenOutFade;
	
	public UITexture logo;
	public UISprite loadingBar;
	public UIPanel pannel;
	public GameObject loadingBarGroup;
	
	private GameObject ink;
	public UITexture backgroundTexture;
	private Vector3 defaultLoaderScale;
	
	public event Action OnFadeInComplete = delegate { };
	public event Action OnFadeOutComplete = delegate { };
	
	protected override void Init()
	{
		defaultLoaderScale = this.loadingBar.transform.localScale;
	}
	
	public void FadeOut() {

		this.logo.enabled = true;
		this.loadingBarGroup.SetActive(true);
		
		this.backgroundTexture.enabled = true;
		TweenAlpha screenFade = this.tweenInFade;
		screenFade.enabled = false;
		screenFade.Reset();
		
		
		TweenAlpha loadingOverlayFade = this.tweenOutFade;
		loadingOverlayFade.enabled = true;
		loadingOverlayFade.Reset();
		loadingOverlayFade.Play(true);
	}
	
	//fade overlay IN to show next scene
	public void FadeIn() {
		
		this.logo.enabled = true;
		this.loadingBarGroup.SetActive(true);
		
		this.backgroundTexture.enabled = true;
		TweenAlpha screenFade = this.tweenOutFade;
		screenFade.enabled = false;
		screenFade.Reset();
		
		// now fade us back in
		TweenAlpha loadingOverlayFade = this.tweenInFade;
		loadingOverlayFade.enabled = true;
		loadingOverlayFade.Reset();
		loadingOverlayFade.Play(true);
	}
	
	void FadeInComplete()
	{
		this.OnFadeInComplete();
	}
	
	void FadeOutComplete()
	{
		this.OnFadeOutComplete();
		this.loadingBarGroup.SetActive(false);
		this.logo.enabled = false;
		this.backgroundTexture.enabled = false;

	}
	
	IEnumerator WaitAndSendEvent(bool _fadeOut)
	{
		// After a quarter second, raises OnFadeOutComplete only when asked for a fade-out;
		// otherwise it does nothing.
		yield return new WaitForSeconds(0.25f);
		
		if(_fadeOut)
			OnFadeOutComplete();
	}
	
	public void SetLoadingProgress (float f)
	{
		
		// Width is 143 × f clamped to 0.1–143: f 0.5 gives 71.5, f 0 gives 0.1, and f above 1
		// stays at 143. Height keeps the cached value.
		this.loadingBar.transform.localScale = new Vector3( Mathf.Clamp( 143.0f * f, 0.1f, 143.0f ) , defaultLoaderScale.y, 1f );

	}
	
}
