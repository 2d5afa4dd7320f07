namespace Briteto
{
	public class EventTutorialShow : BaseEvent
	{
		public EventTutorialShow() : base(eEvent.TutorialShow) {}
	}
}
