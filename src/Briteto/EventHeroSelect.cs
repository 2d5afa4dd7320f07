/*
 * A HeroSelect event naming the chosen hero class and whether it is the ally hero.
 */
namespace Briteto
{
	public class EventHeroSelect : BaseEvent
	{
		public UnitClass m_class;
		public bool m_allyHero;

		public EventHeroSelect(UnitClass unitClass, bool allyHero) : base(eEvent.HeroSelect)
		{
			m_class = unitClass;
			m_allyHero = allyHero;
		}
	}
}
