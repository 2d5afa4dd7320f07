namespace Briteto
{
	public class EventMapDisable : BaseEvent
	{
		public EventMapDisable() : base(eEvent.MapDisable) {}
	}
}
