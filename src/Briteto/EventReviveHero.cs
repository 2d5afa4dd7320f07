/*
 * A ReviveHero event pairing a UI action with a hero class.
 */
namespace Briteto
{
	public class EventReviveHero : UIActionEvent
	{
		public UnitClass m_hero;

		public EventReviveHero(UnitClass hero, uiEventAction action) : base(eEvent.ReviveHero, action)
		{
			m_hero = hero;
		}
	}
}
