/*
 * Shares a run result to Facebook on Android. OnFacebookShare builds the post fields, including a
 * message made from the distance traveled, and either opens the share dialog at once or logs in
 * first. sessionOpenedEvent then reuses the stored parameters to open the dialog. A successful
 * share notifies the stage-complete screen and raises OnFacebookShareEvent. Handlers are attached
 * in Start and OnFacebookShare and detached when they fire or in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MartiansFacebookShare : MonoBehaviour {
	

	public StageCompleteController stageComplete;
	
	Dictionary<string, object> parameters;
	
	public static event Action<int,CurrencySourceEnum> OnLMCurrencyAwardedEvent = delegate {};
	public static event Action OnFacebookShareEvent;
	
	// Use this for initialization
	void Start () {
		
		FacebookManager.shareDialogSucceededEvent += HandleshareDialogSucceededEvent;
		
	}

	void OnDestroy () {
		FacebookManager.shareDialogSucceededEvent -= HandleshareDialogSucceededEvent;
		// Also detached here in case a login started by OnFacebookShare never completed.
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
	}

	void OnFacebookShare () {
		Debug.Log ("FACEBOOK SHARE START");
		
		 parameters = new Dictionary<string, object>() 
		{
		 	{ "link", ResourceLoader.Instance.CachedSocialText.FacebookMessageLink },
			{ "name", "The Great Martian War" },
		 	{ "picture", ResourceLoader.Instance.CachedSocialText.FacebookMessageIcon },
			{ "caption", ResourceLoader.Instance.CachedSocialText.FacebookMessageCaption },
			{ "description", ResourceLoader.Instance.CachedSocialText.GetFacebookMessage(ResourceLoader.Instance.TransientData.DistanceTraveled) }
		};
		
		FacebookAndroid.init(false);
		if(FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.showFacebookShareDialog(parameters);
		}else{
			// Removing before adding keeps a single subscription when the share button is pressed
			// again during login.
			FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
			FacebookManager.sessionOpenedEvent += sessionOpenedEvent;	
			FacebookAndroid.login();
		}
	}
	
	void sessionOpenedEvent ()
	{
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		
		Debug.Log ("FACEBOOK SESSION STARTED");
		MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("Social.FacebookShare", "shareType", "facebook", true);
		FacebookAndroid.showFacebookShareDialog(parameters);
	}

	void HandleshareDialogSucceededEvent (Dictionary<string, object> obj)
	{
		Debug.Log ("FACEBOOK SHARE SUCCESS");
		FacebookManager.shareDialogSucceededEvent -= HandleshareDialogSucceededEvent;
		
		stageComplete.socialShareComplete();
		
		OnFacebookShareEvent.Invoke();
	}

	
	
	
	
}
