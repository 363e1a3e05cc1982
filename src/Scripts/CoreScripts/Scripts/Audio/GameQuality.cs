/// <summary>
/// Three quality levels, from LOW through MED to HIGH.
/// </summary>
public enum GameQuality
{
	LOW,
	MED,
	HIGH
}
