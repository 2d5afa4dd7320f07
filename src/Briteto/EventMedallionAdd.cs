namespace Briteto
{
	/// <summary>
	/// Credits medallions; User adds the amount.
	/// </summary>
	public class EventMedallionAdd : BaseEvent
	{
		public int m_amount;
		public bool m_flag;

		public EventMedallionAdd(int amount, bool flag) : base(eEvent.MedallionAdd)
		{
			m_amount = amount;
			m_flag = flag;
		}
	}
}
