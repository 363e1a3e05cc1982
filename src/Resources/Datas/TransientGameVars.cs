using System;
using UnityEngine;

// these are objects that do not need persistence over multiple sessions
[System.Serializable]
public class TransientGameVars
{
	public GusPlayerController			playerControllerScript;

	// GOD MODES & CHEATS
	public bool INVINCIBLE			= false;
	public bool godMode				= false;
	public bool recordDistanceTraveled	= false;
	public bool checkForPurchases		= false;
	public bool usedXPBonus				= false;
	public bool SkipStory				= false;

	public CameraMode	cameraMode = CameraMode.FORWARD;

	// raging running
	public bool			isRunning;

	public int				soldiersAided;
	public int				coupCounted;
	public string			GameLevel 		= "1";
	public int				CurrentStage	= 0;
	private int				distanceTraveled= 0;
	public int				DistanceTraveled
	{
		get{return distanceTraveled; }
		set{distanceTraveled = value;}
	}

	// store the resources gotten during gameplay for later display or processing
	public int collectedRC = 0;
	public int collectedLM = 0;
	
	public void ClearAll()
	{
		GameLevel  = string.Empty;
		CurrentStage = 0;
	}

	public void ClearCollected()
	{
		collectedRC = collectedLM = 0;
	}

}
