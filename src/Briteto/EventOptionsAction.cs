namespace Briteto
{
	/// <summary>
	/// Opening or closing the options screen.
	/// </summary>
	public class EventOptionsAction : UIActionEvent
	{
		public EventOptionsAction(uiEventAction action) : base(eEvent.OptionsScreen, action) {}
	}
}
