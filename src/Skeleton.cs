using UnityEngine;

/// <summary>
/// The sprites of a unit model.
/// </summary>
public class Skeleton : MonoBehaviour
{
	public Transform m_chatPivot;
	public SpriteRenderer[] m_sprites;

	Stats m_stats;

	/// <summary>
	/// Sets the model up for the unit's stats, drawing on the sorting layer.
	/// </summary>
	public void SetupVisuals(Stats stats, Transform root, int sortingLayerId, bool flagA, bool flagB)
	{
		m_stats = stats;
		for (int i = 0; i < m_sprites.Length; ++i)
			m_sprites[i].sortingLayerID = sortingLayerId;
	}

	public void SetColour(Color colour)
	{
		for (int i = 0; i < m_sprites.Length; ++i)
			m_sprites[i].color = colour;
	}
}
