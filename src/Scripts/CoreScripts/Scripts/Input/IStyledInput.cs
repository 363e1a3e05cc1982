/*
 * Input scheme: polls input into PlayerInputParams, resets and normalizes it, and reports
 * orientation and whether tilt is allowed.
 */
using UnityEngine;

public interface IStyledInput
{
	PlayerInputParams CheckInput();
	void ResetInputs();
	void NormalizeInput();
	Vector3 GetOrientation();
	bool AllowTilt();
}
