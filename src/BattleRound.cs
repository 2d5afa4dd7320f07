/// <summary>
/// Spawn chances of the board pieces in one round of a battle.
/// </summary>
[System.Serializable]
public class BattleRound
{
	public float m_pGoo;
	public float m_pBomb;
	public float m_pFreeze;
	public float m_pRock;
}
