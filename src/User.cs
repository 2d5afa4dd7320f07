/*
 * Holds the player's profile as a scene singleton and each frame drains the medallion and gold
 * events from the EventManager into its totals. HeroToLevel and HeroDownTime index the per-hero
 * arrays by class value and return zero for None or anything outside Swordman to Thrower.
 */
using UnityEngine;
using System.Collections.Generic;
using Briteto;

/// <summary>
/// The player's profile. Credits the medallions and gold that arrive as events.
/// </summary>
public class User : MonoBehaviour
{
	public static User Instance { get; private set; }

	public Battle m_currentBattle;
	public int m_stars;
	public UnitClass m_selectedHero = UnitClass.None;
	public int m_furthestRegion;
	public int m_medallions;
	public int m_gold;
	// By hero class 0..5
	public int[] m_heroLevels = new int[6];
	public float[] m_heroDownTimes = new float[6];
	public List<UnitClass> m_alliedHeroes = new List<UnitClass>();

	EventManager m_eventManager;

	public int Medallions
	{
		get { return m_medallions; }
	}

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// Fetched on the first Update, so EventManager.Instance must exist by then.
		if (m_eventManager == null)
			m_eventManager = EventManager.Instance;

		// Drains every queued event, so two MedallionAdd events of 5 and 3 add 8 in one frame.
		while (m_eventManager.HasEvent(eEvent.MedallionAdd, GetInstanceID()))
			m_medallions += ((EventMedallionAdd)m_eventManager.NextEvent(eEvent.MedallionAdd, GetInstanceID())).m_amount;

		while (m_eventManager.HasEvent(eEvent.GoldAdd, GetInstanceID()))
			m_gold += ((EventGoldAdd)m_eventManager.NextEvent(eEvent.GoldAdd, GetInstanceID())).m_amount;
	}

	public void ResetAlliedHeroes()
	{
		m_alliedHeroes.Clear();
	}

	public void AddAlliedHero(UnitClass unitClass)
	{
		m_alliedHeroes.Add(unitClass);
	}

	public int HeroToLevel(UnitClass unitClass)
	{
		return IsHero(unitClass) ? m_heroLevels[(int)unitClass] : 0;
	}

	public float HeroDownTime(UnitClass unitClass)
	{
		return IsHero(unitClass) ? m_heroDownTimes[(int)unitClass] : 0f;
	}

	static bool IsHero(UnitClass unitClass)
	{
		return unitClass >= UnitClass.Swordman && unitClass <= UnitClass.Thrower;
	}
}
