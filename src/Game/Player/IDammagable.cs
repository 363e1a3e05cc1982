/// <summary>
/// Something that can be killed or stunned, each with a damage type.
/// </summary>
public interface IDammagable
{
	void Kill(DamageTypes damageType);
	void Stun(DamageTypes damageType);
}
