using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Asks for a tooltip with a localised text at a world position.
	/// </summary>
	public class EventShowTooltip : BaseEvent
	{
		public Vector3 m_spawnPosition;
		public string m_localisationCode;

		public EventShowTooltip(Vector3 spawnPosition, string localisationCode) : base(eEvent.ShowTooltip)
		{
			m_spawnPosition = spawnPosition;
			m_localisationCode = localisationCode;
		}
	}
}
