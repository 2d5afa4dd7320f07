using UnityEngine;

namespace Briteto
{
	// Special case of a map node that contains a human camp sprite 
	public class MapNode_HumanCamp : MapNode
	{
		public tk2dSprite m_tentSprite;

		// The human camp is a tent that needs to be repainted depending on the specialist
		override public void SetHeroCamp(UnitClass unitClass)
		{
			// base sprite
			string spriteName = "MapHumanCamp_Red";

			// Any class not listed here keeps the red tent.
			switch(unitClass)
			{
				case UnitClass.Archer:
					spriteName = "MapHumanCamp_Green";
					break;
				case UnitClass.Heavy:
					spriteName = "MapHumanCamp_Purple";
					break;
				case UnitClass.Infantry:
					spriteName = "MapHumanCamp_Blue";
					break;
				case UnitClass.Lancer:
					spriteName = "MapHumanCamp_Cyan";
					break;
				case UnitClass.Thrower:
					spriteName = "MapHumanCamp_Yellow";
					break;
				default:
					break;
			}

			// A missing tent sprite is logged, and the flag colour is still applied.
			if(m_tentSprite != null)
			{
				m_tentSprite.SetSprite(spriteName);
			}
			else
			{
				TDebug.LogError("TentSprite not set on map node");
			}

			SetFlagColour(unitClass.AsCampFlagColour());
		}
	}
}
