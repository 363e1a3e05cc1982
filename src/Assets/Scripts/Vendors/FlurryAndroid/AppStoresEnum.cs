/// <summary>
/// Two-value enum, google and amazon, valued 0 and 1 by default.
/// </summary>
public enum AppStoresEnum
{
	google,
	amazon
}
