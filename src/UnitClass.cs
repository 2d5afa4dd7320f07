/// <summary>
/// The six hero classes are 0 to 5; None lies outside that range.
/// </summary>
public enum UnitClass
{
	None = -1,
	Swordman,
	Archer,
	Infantry,
	Heavy,
	Lancer,
	Thrower
}
