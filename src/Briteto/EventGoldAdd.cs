namespace Briteto
{
	/// <summary>
	/// Credits gold; User adds the amount.
	/// </summary>
	public class EventGoldAdd : BaseEvent
	{
		public int m_amount;

		public EventGoldAdd(int amount) : base(eEvent.GoldAdd)
		{
			m_amount = amount;
		}
	}
}
