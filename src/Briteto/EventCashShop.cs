namespace Briteto
{
	/// <summary>
	/// Opening or closing the cash shop.
	/// </summary>
	public class EventCashShop : UIActionEvent
	{
		public EventCashShop(uiEventAction action) : base(eEvent.CashShop, action) {}
	}
}
