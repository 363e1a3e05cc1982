/*
 * One poll's input: movement and slide vectors, plus jump, slide and action flags.
 */
using UnityEngine;

public struct PlayerInputParams
{
	public Vector3 movement;
	public bool jump;
	public bool slide;
	public bool action_one;
	public Vector3 slideAmount;
}
