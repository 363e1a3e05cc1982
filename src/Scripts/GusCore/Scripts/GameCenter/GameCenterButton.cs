/*
 * Shows Google Play Games achievements from a button: when signed in it opens them directly,
 * otherwise it starts sign-in and waits for the success or failure event, opening achievements
 * only on success.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour
{
	public UISprite sprite;
	
	private void Start ()
	{
		sprite.spriteName = "Google_Play_Games_icon";
		sprite.MakePixelPerfect();
	}
	
	private void ShowGC()
	{
		Debug.Log ("SHOW ACHIEVEMENTS: " + PlayGameServices.isSignedIn());

		if(PlayGameServices.isSignedIn())
		{
			PlayGameServices.showAchievements();
		}
		else
		{
			PlayGameServices.authenticate();

			// Removing before adding keeps a repeated press from registering the handlers twice.
			GPGManager.authenticationSucceededEvent -= playerAuthenticated;
			GPGManager.authenticationFailedEvent -= playerFailedToAuthenticate;
			GPGManager.authenticationSucceededEvent += playerAuthenticated;
			GPGManager.authenticationFailedEvent += playerFailedToAuthenticate;
		}
	}
	
	private void playerAuthenticated( string msg )
	{
		Debug.Log(  "playerAuthenticated: " + msg );
		// Both handlers unhook themselves so one sign-in result is handled once.
		GPGManager.authenticationSucceededEvent -= playerAuthenticated;
		GPGManager.authenticationFailedEvent -= playerFailedToAuthenticate;

		PlayGameServices.showAchievements();
	}
	
	private void playerFailedToAuthenticate( string error )
	{
		Debug.Log( "playerFailedToAuthenticate: " + error );
		GPGManager.authenticationSucceededEvent -= playerAuthenticated;
		GPGManager.authenticationFailedEvent -= playerFailedToAuthenticate;
	}
}
