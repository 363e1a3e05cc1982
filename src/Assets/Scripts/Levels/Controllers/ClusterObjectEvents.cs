/// <summary>
/// Plain enum of three event kinds, valued 0, 1 and 2 by default.
/// </summary>
public enum ClusterObjectEvents
{
	SPAWN_CLUSTER,
	TUTORIAL_END,
	RECORD_DISTANCE
}
