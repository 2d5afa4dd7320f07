using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Pans the map camera to a world position over a duration; ScreenMap takes it.
	/// </summary>
	public class EventMapMove : BaseEvent
	{
		public Vector3 m_target;
		public float m_duration;

		public EventMapMove(Vector3 target, float duration) : base(eEvent.MapMove)
		{
			m_target = target;
			m_duration = duration;
		}
	}
}
