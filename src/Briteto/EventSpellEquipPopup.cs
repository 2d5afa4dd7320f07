namespace Briteto
{
	/// <summary>
	/// Opening or closing the spell equip menu.
	/// </summary>
	public class EventSpellEquipPopup : UIActionEvent
	{
		public EventSpellEquipPopup(uiEventAction action) : base(eEvent.SpellPopupMenu, action) {}
	}
}
