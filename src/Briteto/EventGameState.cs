/*
 * A GameState event that says whether a war starts or ends.
 */
namespace Briteto
{
	public class EventGameState : BaseEvent
	{
		public enum eGameState
		{
			WarStart,
			WarEnd
		}

		public eGameState m_state;

		public EventGameState(eGameState state) : base(eEvent.GameState)
		{
			m_state = state;
		}
	}
}
