/// <summary>
/// Two-value enum, SandboxNEW and Production, valued 0 and 1 by default.
/// </summary>
public enum EnvironmentEnum
{
	SandboxNEW,
	Production
}
