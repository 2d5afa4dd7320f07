/*
 * An InspectBattle event carrying the inspected battle, the popup action taken, and optionally a
 * map node object, which defaults to null.
 */
using UnityEngine;

namespace Briteto
{
	public class EventInspectBattle : UIActionEvent
	{
		public Battle m_inspected;
		public GameObject m_mapNode;

		public EventInspectBattle(Battle inspected, uiEventAction action, GameObject mapNode = null) : base(eEvent.InspectBattle, action)
		{
			m_inspected = inspected;
			m_mapNode = mapNode;
		}
	}
}
