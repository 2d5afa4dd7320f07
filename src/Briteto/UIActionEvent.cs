namespace Briteto
{
	/// <summary>
	/// An event that says what a screen or popup did.
	/// </summary>
	public class UIActionEvent : BaseEvent
	{
		public uiEventAction m_action;

		public UIActionEvent(eEvent type, uiEventAction action) : base(type)
		{
			m_action = action;
		}
	}
}
