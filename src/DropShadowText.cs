using UnityEngine;

/// <summary>
/// Text drawn on its text mesh with a shadow copy behind it.
/// </summary>
public class DropShadowText : MonoBehaviour
{
	public tk2dTextMesh m_textMesh;
	public tk2dTextMesh m_shadowMesh;

	string m_text = string.Empty;

	public string text
	{
		get { return m_text; }
		set
		{
			m_text = value;
			if (m_textMesh != null)
				m_textMesh.text = value;
			if (m_shadowMesh != null)
				m_shadowMesh.text = value;
		}
	}
}
