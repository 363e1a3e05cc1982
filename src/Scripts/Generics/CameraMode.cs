/// <summary>
/// Camera facing: forward or reversed.
/// </summary>
public enum CameraMode
{
	FORWARD,
	REVERSED
}
