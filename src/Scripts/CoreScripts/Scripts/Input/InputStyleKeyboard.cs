/*
 * Polls the horizontal axis and the Up, Down and Space keys into inputParams on each call, and
 * sets bUsed whenever any of them is active. Jump and slide are only ever set to true here;
 * ResetInputs clears them together with bUsed and movement.
 */
using System;
using UnityEngine;
using Object = System.Object;


public class InputStyleKeyboard : IStyledInput
{
	public PlayerInputParams	inputParams;
	
	public bool					bUsed	= false;
	
	#region IStyledInput implementation

	public PlayerInputParams CheckInput ()
	{
		inputParams.movement.x	= Input.GetAxis("Horizontal");
		inputParams.movement.y	= 0.0f;

		// Axis values of 0.1 or less in magnitude don't mark the keyboard as used.
		if(Mathf.Abs(inputParams.movement.x) > 0.1f)
		{
			bUsed = true;
		}

		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			inputParams.jump	= true;
			bUsed = true;
		}

		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			inputParams.slide	= true;
			bUsed = true;
		}
		
		if(Input.GetKeyDown( KeyCode.Space ) )
		{
			bUsed = true;
			inputParams.jump = true;
		}
		return inputParams;

	}

	public Vector3 GetOrientation()
	{
		return Vector3.zero;
	}
	
	public void NormalizeInput()
	{

	}

	public virtual bool AllowTilt()
	{
		return false;
	}
	
	public void ResetInputs()
	{
		bUsed = false;
		inputParams.jump				= false;
		inputParams.action_one			= false;
		inputParams.slide				= false;
		inputParams.movement			= Vector3.zero;
		inputParams.slideAmount			= Vector3.zero;

	}

	#endregion
}
