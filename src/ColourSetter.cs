using UnityEngine;

/// <summary>
/// Tints and switches the renderers of one effect.
/// </summary>
public class ColourSetter : MonoBehaviour
{
	public Renderer[] m_renderers;

	public void SetColour(Color colour)
	{
		for (int i = 0; i < m_renderers.Length; ++i)
			m_renderers[i].material.color = colour;
	}

	public void SetEnabled(bool enabled)
	{
		for (int i = 0; i < m_renderers.Length; ++i)
			m_renderers[i].enabled = enabled;
	}
}
