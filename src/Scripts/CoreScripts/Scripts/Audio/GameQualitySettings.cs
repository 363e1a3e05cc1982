/*
 * Switches among three quality presets by setting the Unity quality level and a fullscreen
 * resolution scaled from the first-seen screen size, then raises OnQualityChanged.
 */
using UnityEngine;
using System;

public class GameQualitySettings {

	private static GameQuality GameQualitySetting;
	public static event Action OnQualityChanged = () => {};
	static Action fu;

	public static GameQuality current 
	{
		get { return GameQualitySetting; }
	}
	public static int nativeWidth = 0;
	public static int nativeHeight = 0;
	//call when quality needs changing
	public static void ChangeGameQuality( GameQuality gq ) 
	{
		// Captured only once, so later calls scale from the original size, not an already reduced
		// one.
		if(nativeWidth == 0)
		{
			nativeWidth = Screen.width;
			nativeHeight = Screen.height;
		}

		GameQualitySetting = gq;
		switch( GameQualitySetting ) 
		{
		case GameQuality.LOW:
			QualitySettings.SetQualityLevel(0);
			// Right shift halves each side: 1920x1080 becomes 960x540.
			Screen.SetResolution( nativeWidth>>1, nativeHeight>>1, true, 60 );
			break;
		case GameQuality.MED:
			QualitySettings.SetQualityLevel(0);	
			Screen.SetResolution( (int)(nativeWidth*0.75f), (int)(nativeHeight*0.75f), true, 60 );
			break;
		case GameQuality.HIGH:
			QualitySettings.SetQualityLevel(1);
			Screen.SetResolution( nativeWidth, nativeHeight, true, 60 );
			break;
		}

		Screen.fullScreen = true;
		OnQualityChanged();
	}



}
