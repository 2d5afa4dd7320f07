/*
 * A PurchasePopup event pairing a UI action with its buy popup.
 */
namespace Briteto
{
	public class EventPurchasePopup : UIActionEvent
	{
		public uiBuyPopup m_popup;

		public EventPurchasePopup(uiEventAction action, uiBuyPopup popup) : base(eEvent.PurchasePopup, action)
		{
			m_popup = popup;
		}
	}
}
