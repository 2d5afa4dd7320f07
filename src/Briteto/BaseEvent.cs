namespace Briteto
{
	/// <summary>
	/// Base of every queued event; each event knows its kind, so EventManager can hand it to the
	/// listeners of that kind.
	/// </summary>
	public class BaseEvent
	{
		public readonly eEvent m_type;

		public BaseEvent(eEvent type)
		{
			m_type = type;
		}

		public BaseEvent AsEvent
		{
			get { return this; }
		}
	}
}
