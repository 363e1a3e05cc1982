/*
 * Steers by tilt. Acceleration is smoothed and rotated by the offset that Calibrate stored
 * (NormalizeInput calls it). Its x, outside a 0.025 dead zone and multiplied by 2.5, becomes
 * movement.x, clamped to ±1. A filtered vertical drag on the last touch sets jump above 4 or slide
 * below −4.
 */
using System;
using UnityEngine;
using Object = System.Object;


public class InputStyleTilt : AbstractInputConfig, IStyledInput
{
	public  PlayerInputParams	inputParams;

	private Vector3 smoothedAccel = Vector3.zero;
	private Vector3 smoothedCalibration = Vector3.zero;
	
	private Quaternion accelCalibrationOffset;

	private Vector3 startInput;
	
	private float swipeFilter= 0.0f;
	private float accelFilter= 0.33333334f;

	private float directionRate = 2.5f;
	
	public InputStyleTilt()
	{
		useTilt = true;
	}

	#region IStyledInput implementation

	public Vector3 GetOrientation()
	{
		return (Quaternion.FromToRotation(smoothedAccel, Vector3.back) * Vector3.one) *10;  
	}

	public void Calibrate()
	{
		accelCalibrationOffset = Quaternion.FromToRotation(Input.acceleration, Vector3.back);
	}
	
	public void NormalizeInput()
	{
		Calibrate();
	}
	
	public void ResetInputs()
	{
		devControls.ResetInputs();
		inputParams.jump				= false;
		inputParams.action_one			= false;
		inputParams.slide				= false;
		inputParams.movement			= Vector3.zero;
		inputParams.slideAmount			= Vector3.zero;
	}
	
	public PlayerInputParams CheckInput ()
	{
		
		smoothedAccel = Vector3.Lerp(smoothedAccel, Input.acceleration, accelFilter);
		
		smoothedCalibration = accelCalibrationOffset * smoothedAccel;
		
		if(Input.touchCount > 0)
		{
			Touch t				= Input.GetTouch(Input.touchCount-1);
			// Example: starting from zero, a frame delta y of 15 gives 5, which passes the
			// threshold, so jump fires and the filter is zeroed.
			swipeFilter 		= Mathf.Lerp(swipeFilter, t.deltaPosition.y, accelFilter);
			
			if(swipeFilter > 4.0f)
			{
				swipeFilter = 0.0f;
				inputParams.jump	= true;
			}
			{
				if(swipeFilter < -4.0f)
				{	
					swipeFilter = 0.0f;
					inputParams.slide	= true;
				}
			}
		}

		if(Mathf.Abs(smoothedCalibration.x) < 0.025f)
		{
			smoothedCalibration.x = 0.0f;
		}

		// Example: a calibrated x of 0.2 gives 0.5, and 0.5 gives 1.25, which is clamped to 1.
		inputParams.movement.x = Mathf.Clamp(smoothedCalibration.x * directionRate, -1.0f, 1.0f);
		
		devControls.CheckInput();
		if(devControls.bUsed)
		{
			inputParams = devControls.inputParams;
		}
		return inputParams;
	}
	#endregion
}
