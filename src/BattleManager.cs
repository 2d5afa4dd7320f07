using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battles of the map, set on it as a scene would; each gate's unlock is read back from
/// PlayerPrefs.
/// </summary>
public class BattleManager : MonoBehaviour
{
	public static BattleManager Instance { get; private set; }

	public bool loaded;
	public List<Battle> battles = new List<Battle>();
	public Dictionary<int, int> battleLookup = new Dictionary<int, int>();

	void Awake()
	{
		Instance = this;

		battleLookup.Clear();
		for (int i = 0; i < battles.Count; ++i)
		{
			battleLookup[battles[i].m_id] = i;
			// Stored by uiBattleInspect when the player unlocks the gate.
			if (battles[i].m_isGate && PlayerPrefs.GetInt("gateUnlocked_" + battles[i].m_id, 0) == 1)
				battles[i].m_gateUnlocked = true;
		}
		loaded = true;
	}

	public Battle GetBattle(int id)
	{
		int index;
		return battleLookup.TryGetValue(id, out index) ? battles[index] : null;
	}
}
