/*
 * Static event hub. Each Notify method raises one event. Every event starts with an empty
 * delegate, so raising it without subscribers does not hit a null reference.
 * NotifyTutorialFinished also turns tutorials off in the cached vars before raising its event.
 * TimeDialation sets the global time scale and, when sound is on, matches the pitch of each
 * registered GameSound to it, logging an error for missing entries.
 */
using UnityEngine;

public static class GameState
{
	public static event System.Action<bool> OnLevelEnded = delegate { };
	public static event System.Action<DamageTypes> OnPlayerDeath = delegate { };
	public static event System.Action OnTutorialFinished = delegate { };
	public static event System.Action OnRecordDistance = delegate { };
	public static event System.Action DoStartGame = delegate { };
	public static event System.Action<object> DoPlayerRevive = delegate { };
	
	public static void NotifyLevelEnded( bool playerDead )
	{
		OnLevelEnded( playerDead );
	}
	
	public static void NotifyPlayerDeath( DamageTypes killtype )
	{
		OnPlayerDeath( killtype );
	}
	
	public static void NotifyRevivePlayer( object tmp  )
	{
		DoPlayerRevive( tmp );
	}
	
	public static void NotifyStartGame( )
	{
		DoStartGame();
	}
	
	public static void NotifyRecordDistance()
	{
		OnRecordDistance();
	}
	
	public static void NotifyTutorialFinished()
	{
		// turn off tutorials
		MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.tutorials = false;
		OnTutorialFinished();
	}
	
	public static void TimeDialation( float t )
	{
		Time.timeScale = t;
		
		if( MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.sound )
		{
			for( int i = 0; i < GameSound.allsounds.Count; ++i )
			{
				
				if( GameSound.allsounds[i] != null )
				{
					// Pitch follows the time scale, so a scale of 0.5 plays every sound at half
					// pitch.
					GameSound.allsounds[i].pitch = Time.timeScale;
				}
				else
				{
						Debug.LogError("GameSound.allsounds " + i + " does note exist");
				}

			}
		}
	}
}
