/*
 * Steers toward the screen half where a nearly still finger has rested for over 0.05 s. A fast
 * near-vertical stroke from whichever touch moved most this frame becomes jump when it goes up and
 * slide when it goes down. Movement is eased twice: targetXVal moves toward ±1, then currentXVal
 * moves toward targetXVal.
 */
using UnityEngine;

public class InputStyleTap : AbstractInputConfig, IStyledInput
{
	public  PlayerInputParams	inputParams;
	private float targetXVal= 0;
	private float currentXVal= 0;

	private float swipeFilter= 0.0f;
	private float accelFilter= 0.66666667f;

	private float angleFilter= 0.0f;

	private float touchTime	= 0.0f;

	private int touchA		= 0;
	private int touchB		= 0;

	#region IStyledInput implementation
	
	public Vector3 GetOrientation()
	{
		return Vector3.zero;
	}

	public PlayerInputParams CheckInput ()
	{
		inputParams.movement.x	= 0.0f;
		inputParams.movement.y	= 0.0f;

		if(Input.touchCount == 0)
		{
			swipeFilter	=	0.0f;
			touchTime	=	0.0f;
			angleFilter =	0.0f;
			targetXVal		= 0;
		}

		// Half the screen width, taken with a right shift.
		int width		= Screen.width>>1;

		Vector2 maxDeltaPos = Vector2.zero;
		if(Input.touchCount > 0)
		{
			

			Touch endingTouch = Input.GetTouch(Input.touchCount-1);
			// touchTime grows only while the last touch moves under 40 px per frame, so a moving
			// finger doesn't count toward the 0.05 s hold.
			if(endingTouch.deltaPosition.magnitude < 40)
			{
				touchTime += Time.deltaTime;
			}

			if(touchTime > 0.05f)
			{
				if(endingTouch.deltaPosition.magnitude < 40)
				{
					targetXVal = Mathf.Lerp(targetXVal, (endingTouch.position.x >width)? 1.0f:-1.0f, 10.0f * Time.deltaTime);
					maxDeltaPos = endingTouch.deltaPosition;
				}
			}
			

			float lastMaxDeltaMag = 0.0f;
			for(int i = 0; i < Input.touchCount; i++)
			{
				if(Input.touches[i].deltaPosition.magnitude > lastMaxDeltaMag)
				{
					maxDeltaPos = Input.touches[i].deltaPosition;
					lastMaxDeltaMag = maxDeltaPos.magnitude;
				}
			}

		}

		
		swipeFilter 	= Mathf.Lerp(swipeFilter, maxDeltaPos.y, accelFilter);

		currentXVal = Mathf.Lerp(currentXVal, targetXVal, 15.0f * Time.deltaTime);

		float a					= Mathf.Atan2(maxDeltaPos.y, maxDeltaPos.x);
		angleFilter		= Mathf.Lerp(angleFilter, a, accelFilter);
		
		float aa = Mathf.Abs(angleFilter);
		float k	= Mathf.PI/2.0f;
		
		float diffAngle = Mathf.Abs(aa - k);

		// Example: a first-frame delta of (0, 9) gives swipeFilter 6 and angleFilter ≈ 1.05, so
		// diffAngle ≈ 0.52 < 1 and jump is set; zeroing swipeFilter stops it firing again on the
		// next frame.
		if(swipeFilter != 0.0f)
		if(swipeFilter > 4.0f && diffAngle <1.0f)
		{
			swipeFilter = 0.0f;
			inputParams.jump	= true;
		}
		if(swipeFilter < -4.0f && diffAngle <1.0f)
		{
			swipeFilter = 0.0f;
			inputParams.slide	= true;
		}

		inputParams.movement.x = currentXVal;
		
		devControls.CheckInput();
		if(devControls.bUsed)
		{
			inputParams = devControls.inputParams;
		}

		return inputParams;
	}

	public void NormalizeInput()
	{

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
	#endregion
}
