/*
 * Clicking this button runs the base click handling, then queues a tooltip event with the
 * configured spawn position and localisation code.
 */
using UnityEngine;

namespace Briteto
{
	public class uiButtonTooltip : uiButton
	{
		public string m_tooltipLocalisationCode = string.Empty;
		public Vector3 m_tooltipSpawnPosition = Vector3.zero;
		
		protected override void ButtonClicked()
		{
			base.ButtonClicked();
			
			EventShowTooltip ev = new EventShowTooltip(m_tooltipSpawnPosition, m_tooltipLocalisationCode);
			m_eventManager.AddEvent(ev.AsEvent);
		}
	}
}
