using UnityEngine;

namespace Briteto
{
	// Node on map that is part of the battle path - human camp, battle gates etc
	public class MapNode : MonoBehaviour
	{
		public GameObject[] m_selectHighlight;
		public tk2dSprite[] m_flagSprites;
		public Renderer[] m_renderers;			// Quickly prefetch the renderers, as finding them is expensive

		public Transform m_prisonHeroHolder;

		/// <summary>
		/// Grey out the map node
		/// </summary>
		/// <param name="mono">If set to <c>true</c> change map node to be greyed out.</param>
		public virtual void SetMonochrome(bool mono) 
		{
			// Shader.Find runs for each renderer on every call; m_renderers must be filled in the
			// inspector.
			for (int i = 0, iMax = m_renderers.Length; i < iMax; ++i)
			{
				if (mono)
				{
					m_renderers[i].material.shader = Shader.Find("Briteto/Monochrome");
					// Each access to .material gives the renderer its own material instance.
					m_renderers[i].material.SetFloat("_Falloff", 0.9f);
				}
				else
				{
					m_renderers[i].material.shader = Shader.Find("tk2d/BlendVertexColor");
				}
			}
		}
		
		/// <summary>
		/// Sets the gate as selected to allow lighting effects
		/// </summary>
		public virtual void SetSelected(bool selected) 
		{
			// An unassigned array is skipped, unlike m_renderers, which must be set.
			if (m_selectHighlight != null)
			{
				for (int i = 0; i < m_selectHighlight.Length; ++i)
				{
					m_selectHighlight[i].SetActive(selected);
				}
			}
		}

		// Call if you want to change the flag colour of this map node
		public void SetFlagColour(Color flagColour)
		{	
			if(m_flagSprites != null)
			{
				// Set colour for each sprite
				for(int i = 0, iMax = m_flagSprites.Length; i < iMax; ++i) 
				{
					m_flagSprites[i].color = flagColour;
				}
			}
			else
			{
				TDebug.LogWarning("FlagSprite not set on map node");
			}
		}

		/// <summary>
		/// Base nodes only recolour the flag; subclasses may also change sprites.
		/// </summary>
		public virtual void SetHeroCamp(UnitClass unitClass)
		{
			SetFlagColour(unitClass.AsCampFlagColour());
		}

		/// <summary>
		/// Does nothing here; only gate nodes have locked visuals.
		/// </summary>
		public virtual void SetGateLocked(bool locked)
		{}
	}
}
