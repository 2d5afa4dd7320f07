namespace Briteto
{
	/// <summary>
	/// Opening or closing the fragment equip menu.
	/// </summary>
	public class EventFragmentEquipPopup : UIActionEvent
	{
		public EventFragmentEquipPopup(uiEventAction action) : base(eEvent.FragmentPopUpMenu, action) {}
	}
}
