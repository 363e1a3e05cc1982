/// <summary>
/// Selects the ad environment: noneDebug or production.
/// </summary>
public enum AdEnvironment
{
	noneDebug,
	production
}
