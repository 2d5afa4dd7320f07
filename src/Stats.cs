/// <summary>
/// Per-unit data: level, controlling side and class, with class starting as None.
/// </summary>
public class Stats
{
	public int m_level;
	public UnitControl m_control;
	public UnitClass m_class = UnitClass.None;
}
