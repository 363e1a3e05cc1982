/// <summary>
/// Achievement kinds: COLLECTION or SYSTEM.
/// </summary>
public enum AchievementType
{
	COLLECTION,
	SYSTEM
}
