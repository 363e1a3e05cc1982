/*
 * Keeps the active input style object (tilt, tap or slide) chosen by index and tracks the device's
 * landscape orientation. GetInput refreshes the orientation and reads the wanted style index from
 * the cached gameplay vars. It builds a new style object only when that index differs or none
 * exists, and returns the cached one otherwise.
 */
using UnityEngine;

public class InputConfig
{
	
	public InputStyle inputStyle;
	public IStyledInput currentStyle;
	public int currentStyleIndex;
	
	/// <summary>
	/// Indexes styleNames directly, so an index outside 0–2 throws.
	/// </summary>
	public string currentStyleName { get { return styleNames[ currentStyleIndex ]; } }
	
	// capture defined screen orientation
	public static ScreenOrientation screenOrientation = ScreenOrientation.LandscapeRight;
	
	public InputConfig()
	{
		styleNames = new string[3];
		styleNames[0] = "Tilt";
		styleNames[1] = "Tap";
		styleNames[2] = "Slide";
	}

	public void CheckOrientation()
	{
		// Only landscape readings update the orientation. Portrait, face-up or unknown readings
		// keep the last landscape value.
		if( Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight )
		{
			screenOrientation = ( Input.deviceOrientation == DeviceOrientation.LandscapeLeft ) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.LandscapeRight;
		}
	}
	
	public void ChangeInputStyle( int i )
	{
		switch(i)
		{
		case 0:
			currentStyle = new InputStyleTilt();
			break;
		case 1:
			currentStyle = new InputStyleTap();
			break;
		case 2:
			currentStyle = new InputStyleSlide();
			break;
		// Unknown indexes fall back to tilt, but currentStyleIndex still stores the unknown value.
		default:
			currentStyle = new InputStyleTilt();
			break;
		
		}
		currentStyleIndex = i;
	}
	
	public void NextStyle()
	{
		// Wraps forward, so from index 2 it returns to 0.
		currentStyleIndex = ( currentStyleIndex += 1) % styleNames.Length;
		ChangeInputStyle( currentStyleIndex );
	}
	
	public void PreviousStyle()
	{
		currentStyleIndex --;
		if(currentStyleIndex < 0 )
		{
			currentStyleIndex = styleNames.Length - 1;
		}
		ChangeInputStyle( currentStyleIndex );
	}
	
	public static int changedStyleIndex;
	
	public string[] styleNames;
	
	public IStyledInput GetInput()
	{
		CheckOrientation();
		changedStyleIndex = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.inputConfig;
		
		if( changedStyleIndex != currentStyleIndex || currentStyle == null ) 
		{
			ChangeInputStyle( changedStyleIndex );
		}
		
		// While time is nearly stopped (scale below 0.15), the style's inputs are cleared on every
		// call.
		if( Time.timeScale < 0.15f )
		{
			currentStyle.ResetInputs();
		}
		
		return currentStyle;
	}
	
	public void NormalizeInput()
	{
		currentStyle.NormalizeInput();
	}
	
	public void ResetInputs()
	{
		currentStyle.ResetInputs();
	}
	
	public enum InputStyle
	{
		Slide = 0,
		Tap = 1, 
		Tilt = 2,
		Keyboard = 3
	}
}
