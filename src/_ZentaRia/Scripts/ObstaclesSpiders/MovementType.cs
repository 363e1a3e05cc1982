/// <summary>
/// Movement modes: Roaming, or following a Path.
/// </summary>
public enum MovementType
{
	Roaming,
	Path
}
