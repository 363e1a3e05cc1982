/*
 * Turns touches into steering and jump or slide flags. The first finger's horizontal drag sets a
 * target that smoothedX eases toward, and that becomes movement.x. The drag is measured from an
 * anchor that is pushed along once the finger is more than 15% of the screen width away. A quick
 * single-finger flick on release, or a fast second-finger stroke, sets jump or slide when it is
 * near vertical. Flags stay set until ResetInputs, and devControls output replaces everything when
 * its bUsed is true.
 */
using UnityEngine;

public class InputStyleSlide : AbstractInputConfig, IStyledInput
{
	public  PlayerInputParams	inputParams;

	private Vector2 startPos		= Vector2.zero;
	private Vector2 startPosOffset	= Vector2.zero;
	private float targetXVal		= 0;
	
	private bool isDown = false;
	
	private float smoothedX = 0;

	private Vector2 touch2Start	= Vector2.zero;
	private bool touch2isDown	= false;
	
	private bool touch1Down		= false;
	private float touch1Start	= 0.0f;
	private Vector2 touch1Pos	= Vector2.zero;
	private Vector2 touch1End	= Vector2.zero;
	
	private int totalTouches	= 0;

	#region IStyledInput implementation
	
	public Vector3 GetOrientation()
	{
		return Vector3.zero;
	}

	public PlayerInputParams CheckInput ()
	{
		Vector2 n2Pos	= Vector2.zero;
		inputParams.movement.x	= 0.0f;
		inputParams.movement.y	= 0.0f;

		if(Input.touchCount == 0)
		{
			targetXVal		= 0;
		}

		if(Input.touchCount > 0)
		{
			// TOUCH COUNT 1
			totalTouches = 1;

			if(Input.touchCount == 1)
			{
				// Start time and position are recorded once per press, while touch1End keeps the
				// latest position for the flick test on release.
				if(!touch1Down)
				{
					touch1Start	= Time.time;
					touch1Pos	= Input.GetTouch(0).position;
					touch1Down = true;
				}
				touch1End = Input.GetTouch(0).position;
			}
			
			Touch t = Input.GetTouch(0);
			
			if(Input.touchCount > 1)
			{
				// TOUCH COUNT 2
				totalTouches = 2;
				
				Vector2 finger2 = Input.GetTouch(1).position;
				n2Pos = finger2;
				if(!touch2isDown)
				{
					touch2Start = n2Pos;
					touch2isDown = true;

				}
				if(Input.GetTouch(1).deltaPosition.magnitude > 0.35f)
				{

					Vector2 diff = finger2 - touch2Start;
							
					float a	= Mathf.Atan2(diff.y, diff.x);
					float aa = Mathf.Abs(a);
					float k	= Mathf.PI/2.0f;
					float p	= 0.5f;
					
					// diffAngle is how far the stroke is from vertical, since |atan2| is π/2
					// straight up or down, and anything within p = 0.5 rad counts. Example: diff
					// (10, 100) gives a ≈ 1.47 and diffAngle ≈ 0.10, and a > 0, so jump is set.
					float diffAngle = Mathf.Abs(aa - k);

					if(Input.GetTouch(1).deltaPosition.sqrMagnitude > 3.0f)
					{
						if(a>0)
						{
							if(diffAngle <p)
							{
								inputParams.jump	= true;
							}
						}
						else
						{
							if(diffAngle <p)
							{
								inputParams.slide	= true;
							}
						}
					}
				}
			}
			else
			{
				touch2isDown = false;
			}
			
			if(!isDown)
			{
				startPos = t.position;
				startPosOffset = startPos;
				isDown = true;
			}
			

			float maxWidth = Screen.width*0.15f;

			float offsetX = t.position.x - startPosOffset.x;
			float dist = Mathf.Abs(offsetX);
			
			// Pushes the anchor by the overshoot so the offset stays near maxWidth: on a 1000 px
			// wide screen maxWidth is 150, and a finger 200 px to the right moves startPos.x by
			// 50.
			if(dist > maxWidth)
			{
				float r = (offsetX < 0) ? -1.0f:1.0f;
				float off = (dist - maxWidth)*r;
				startPos.x += off;
			}
			
			targetXVal = offsetX / maxWidth;
			
			// startPosOffset covers a sixth of its gap to startPos each frame, so the effective
			// anchor follows a push over several frames rather than at once.
			startPosOffset = Vector2.Lerp(startPosOffset, startPos, 0.16666667f );
			
			smoothedX = Mathf.Lerp(smoothedX, targetXVal, 5.0f * Time.deltaTime);
		}
		else
		{
			touch1Down = false;
			isDown = false;
			smoothedX = Mathf.Lerp(smoothedX, targetXVal, 5.0f * Time.deltaTime);
		}

		if(Input.touchCount == 0 && totalTouches == 1)
		{
			totalTouches = 0;
			
			if(Time.time - touch1Start < 0.35f)
			{
				// diff runs from end to start, opposite the finger's motion, so an upward flick
				// gives a < 0 and lands in the jump branch in the default orientation;
				// LandscapeLeft flips the sign.
				Vector2 diff = touch1Pos - touch1End;
				float a		= Mathf.Atan2(diff.y, diff.x);
				
				if(diff.magnitude > 0.5f)
				{
					float aa = Mathf.Abs(a);
					float k	= Mathf.PI/2.0f;
					float p	= 0.5f;
					
					float diffAngle = Mathf.Abs(aa - k);

					if(a * ((InputConfig.screenOrientation == ScreenOrientation.LandscapeLeft) ? -1 : 1) > 0)
					{
						if(diffAngle <p)
						{
							inputParams.slide	= true;
						}
					}
					else
					{
						if(diffAngle <p)
						{
							inputParams.jump	= true;
						}
					}
				}
			}
		}
		
		// Example: smoothedX 0.5 gives 0.75, and 0.8 gives 1.2, which is clamped to 1; the sign is
		// inverted for LandscapeLeft.
		inputParams.movement.x = Mathf.Clamp(smoothedX*1.5f, -1.0f, 1.0f) * ((InputConfig.screenOrientation == ScreenOrientation.LandscapeLeft) ? -1 : 1);

		devControls.CheckInput();
		if(devControls.bUsed)
		{
			inputParams = devControls.inputParams;
		}



		return inputParams;
	}
	
	/// <summary>
	/// Returns the direction from pos1 to pos2 in degrees from +x, from 0 to 360. The cross
	/// product's z is the negated y of from_line, so downward directions map to 180 to 360.
	/// </summary>
	private float PAngle(Vector2 pos1, Vector2 pos2)  
	{
        Vector2 from_line = pos2 - pos1;
        Vector2 to_line = new Vector2(1,0);
   
        //find the angle between those vectors
        float atan = Vector2.Angle(from_line,to_line);
        // translate the angle to be between 0 and 360
        if (Vector3.Cross(from_line, to_line).z > 0) 
		{
            atan = 360-atan;
        }
        return atan;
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
