/// <summary>
/// Names the sources of RC and LM gains: runs, crates, achievements, level-ups, shares.
/// </summary>
public enum CurrencySourceEnum
{
	RCDistanceRun,
	RCCrate,
	LMCrate,
	LMAchievement,
	LMLevelUp,
	LMSocialShare
}
