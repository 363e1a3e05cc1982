/*
 * Lets the player share a message about the distance travelled to Twitter on Android through
 * Prime31. Awake builds the message, Start subscribes the handlers to the static TwitterManager
 * events, and the button either posts straight away or shows a login dialog whose success handler
 * then posts. A finished request tells the stage-complete controller and raises the share event,
 * and OnDestroy removes every handler.
 */
using UnityEngine;
using Prime31;


public class TwitterButton : MonoBehaviour 
{
	public static event System.Action OnTwitterShareEvent = delegate {};
	public static event System.Action OnTwitterShareStart = delegate {};
    public static event System.Action<int,CurrencySourceEnum> OnLMCurrencyAwardedEvent = delegate {};

	private bool canUseTweetSheet;
	private string	message;
    public StageCompleteController stageComplete;

	void Awake()
	{
		// The text is built once, from the distance recorded at Awake, so the message keeps the
		// distance from that moment even if it changes later.
		message = MonoSingleton<ResourceLoader>.Instance.CachedSocialText.GetTwitterMessage(MonoSingleton<ResourceLoader>.Instance.TransientData.DistanceTraveled); 
	}

	private void Start()
	{
		StartTwitter();
	}
	private void OnButtonTwitter()
	{
		// When already logged in, OnTwitterShareStart fires before the post; after a login it
		// fires after the post instead.
		var isLoggedIn = TwitterAndroid.isLoggedIn();
		Debug.Log("Twitter is logged in: "+isLoggedIn);
		
		if(isLoggedIn)
		{
			// Send the tweet
			OnTwitterShareStart();
			TwitterAndroid.postStatusUpdate(message);
		}
		else
		{
			Debug.Log( "[TW] OnButtonTwitter showLoginDialog" );
			TwitterAndroid.showLoginDialog();
		}
	}
	
	
	private void loginFailHandler( string msg )
	{
		Debug.Log( "[TW] loginFailHandler " + msg );
	}
	
	
	private void loginSuccessHandler( string msg )
	{
		Debug.Log( "[TW] loginSuccessHandler " + msg );

		Debug.Log("[TW] loginSuccessHandler canUseTweetSheet:" + canUseTweetSheet);
		TwitterAndroid.postStatusUpdate(message);
		
		OnTwitterShareStart();

	}
	
	
	private void requestSuccessHandler( object result )
	{

		Debug.Log( "[TW] requestSuccessHandler " + result );
		Prime31.Utils.logObject( result );

        // Runs for every finished Twitter request while subscribed, and needs stageComplete to be
        // assigned.
        stageComplete.socialShareComplete();

		OnTwitterShareEvent();
	}
	
	
	private void requestFailHandler( string msg )
	{
		Debug.Log( "[TW] requestFailHandler " + msg );
	}

	private void tweetSheetSuccessHandler( bool success )
	{
		Debug.Log( "[TW] tweetSheetSuccessHandler " + success );
	}
	
	public void StartTwitter()
	{
		// initialize twitter with your consumer key and secret
		TwitterAndroid.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET" );
		
		// listen for events.
		TwitterManager.loginFailedEvent += loginFailHandler;
		TwitterManager.loginSucceededEvent += loginSuccessHandler;
		TwitterManager.requestDidFinishEvent += requestSuccessHandler;
		TwitterManager.requestDidFailEvent += requestFailHandler;
		TwitterManager.tweetSheetCompletedEvent +=  tweetSheetSuccessHandler; 
	}

	/// <summary>
	/// Removes exactly the handlers StartTwitter added, so that the static manager events stop
	/// calling into this destroyed object; calling StartTwitter twice would add them twice.
	/// </summary>
	public void KillTwitter()
	{
		TwitterManager.loginFailedEvent -= loginFailHandler;
		TwitterManager.loginSucceededEvent -= loginSuccessHandler;
		TwitterManager.requestDidFinishEvent -= requestSuccessHandler;
		TwitterManager.requestDidFailEvent -= requestFailHandler;
		TwitterManager.tweetSheetCompletedEvent -= tweetSheetSuccessHandler; 	
	}

	void OnDestroy()
	{
		KillTwitter();
	}

}
