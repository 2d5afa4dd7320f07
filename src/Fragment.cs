/// <summary>
/// Holds the Attribute enum, which FragmentAttributeExtensions maps to sprite and sound names.
/// </summary>
public class Fragment
{
	public enum Attribute
	{
		Speed,
		Strength,
		Range,
		Health,
		AttackSpeed,
		Transform,
		Rage,
		Fear,
		Damage,
		Explosion,
		Burn,
		Zap,
		Freeze,
		Regenerate
	}
}
