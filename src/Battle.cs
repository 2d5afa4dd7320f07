/// <summary>
/// One battle of the map: its kind, progression, rules and objectives.
/// </summary>
[System.Serializable]
public class Battle
{
	public enum Flag
	{
		Locked,
		Unlocked,
		Complete
	}

	/// <summary>
	/// Key of BattleManager's lookup; if two battles share an id, the later one in the list wins.
	/// </summary>
	public int m_id;
	public bool m_isGate;
	public bool m_isPrison;
	/// <summary>
	/// BattleManager.Awake sets this for a gate whose PlayerPrefs key gateUnlocked_ plus id holds
	/// 1.
	/// </summary>
	public bool m_gateUnlocked;
	public int m_requiredStars;
	public bool m_useTime;
	public bool m_directionChanger;
	public bool m_useHoles;
	public BattleRound[] m_rounds = { new BattleRound() };
	public Objective[] m_objectives = new Objective[0];
	public Flag m_progression = Flag.Locked;
	public int m_regionArea;
	public UnitClass m_heroUnlock = UnitClass.None;
	public bool m_newlyUnlocked;

	/// <summary>
	/// True for both Unlocked and Complete.
	/// </summary>
	public bool IsUnlocked()
	{
		return m_progression != Flag.Locked;
	}
}
