using UnityEngine;

public static class UnitClassExtensions
{
	/// <summary>
	/// The flag colour of a class's camp, matching the tent MapNode_HumanCamp picks.
	/// </summary>
	public static Color AsCampFlagColour(this UnitClass unitClass)
	{
		switch (unitClass)
		{
			case UnitClass.Swordman: return Color.red;
			case UnitClass.Archer: return Color.green;
			case UnitClass.Infantry: return Color.blue;
			case UnitClass.Heavy: return new Color(0.5f, 0f, 0.5f);
			case UnitClass.Lancer: return Color.cyan;
			case UnitClass.Thrower: return Color.yellow;
			default: return Color.white;
		}
	}
}
