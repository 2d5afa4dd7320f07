/*
 * Carries the Battle that the object it sits on represents.
 */
using UnityEngine;

public class BattleComponent : MonoBehaviour
{
	public Battle m_battle;
}
