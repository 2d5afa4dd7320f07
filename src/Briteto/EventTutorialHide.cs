namespace Briteto
{
	public class EventTutorialHide : BaseEvent
	{
		public EventTutorialHide() : base(eEvent.TutorialHide) {}
	}
}
