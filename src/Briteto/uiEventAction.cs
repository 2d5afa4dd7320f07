/*
 * The kinds of UI action that a UIActionEvent carries in m_action.
 */
namespace Briteto
{
	public enum uiEventAction
	{
		Opened,
		Closed,
		Accepted,
		Requested,
		Revived
	}
}
