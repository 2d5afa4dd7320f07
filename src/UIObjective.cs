/// <summary>
/// The icon, star and text that show one objective.
/// </summary>
[System.Serializable]
public class UIObjective
{
	public tk2dSprite m_icon;
	public tk2dSprite m_star;
	public tk2dTextMesh m_text;
}
