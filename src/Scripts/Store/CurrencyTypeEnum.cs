/// <summary>
/// Two currency kinds: ration_cards and living_metal.
/// </summary>
public enum CurrencyTypeEnum
{
	ration_cards,
	living_metal
}
