namespace Briteto
{
	public class EventMapEnable : BaseEvent
	{
		public EventMapEnable() : base(eEvent.MapEnable) {}
	}
}
