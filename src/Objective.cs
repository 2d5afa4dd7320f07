[System.Serializable]
public class Objective
{
	public bool m_complete;
	public string m_icon = string.Empty;

	public string GetIcon()
	{
		return m_icon;
	}

	/// <summary>
	/// The localised text of objective index of the battle.
	/// </summary>
	public string GetString(int battleId, int index)
	{
		return LocalisationManager.Instance.GetString("objective_" + battleId + "_" + index);
	}
}
