namespace Briteto
{
	/// <summary>
	/// Opening or closing the revive-friend popup.
	/// </summary>
	public class EventReviveFriend : UIActionEvent
	{
		public EventReviveFriend(uiEventAction action) : base(eEvent.ReviveFriend, action) {}
	}
}
