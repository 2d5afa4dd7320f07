/// <summary>
/// Who controls a unit; Player is the only value declared.
/// </summary>
public enum UnitControl
{
	Player
}
