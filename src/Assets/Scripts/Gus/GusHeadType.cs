/// <summary>
/// Head variants: gear such as a gas mask, helmet or armour, or NONE.
/// </summary>
public enum GusHeadType
{
	NORMAL,
	GAS_MASK,
	HELMET,
	ARMOR,
	NONE
}
