using UnityEngine;

namespace Briteto
{
	// Special map node with the default battle gate attached to it
	public class MapNode_Gate : MapNode
	{
		public tk2dTextMesh		m_cost;
		public GameObject		m_gateLockedSprite;
		public GameObject		m_gateLockedSelectedSprite;
		public GameObject[]		m_gateLockedFlags;
		public GameObject[]		m_gateUnlockedFlags;
		
		/// <summary>
		/// On a locked gate, the normal highlights are forced off and the locked-selected sprite is
		/// used instead.
		/// </summary>
		override public void SetSelected(bool selected) 
		{ 
			base.SetSelected(selected);

			// Relies on m_gateLockedSprite's active state, so SetGateLocked should run before
			// SetSelected.
			if(m_gateLockedSprite != null && m_gateLockedSprite.activeInHierarchy == true)
			{
				for (int i = 0; i < m_selectHighlight.Length; ++i)
				{
					m_selectHighlight[i].SetActive(false);
				}
				m_gateLockedSelectedSprite.SetActive(selected);
			}
		}
		
		
		/// <summary>
		/// Sets up gates to either show as a locked style or an unlocked style, as we have different sprites in
		/// this 'theme'
		/// </summary>
		override public void SetGateLocked(bool locked)
		{
			m_gateLockedSprite.SetActive(locked);

			// The two flag arrays may differ in length; one loop covers the longer and
			// bounds-checks each.
			int lockedChildCount = m_gateLockedFlags.Length;
			int unlockedChildCount = m_gateUnlockedFlags.Length;
			int maxChildCount = Mathf.Max(lockedChildCount, unlockedChildCount);
			for (int i = 0; i < maxChildCount; ++i)
			{
				if (i < lockedChildCount)
				{
					m_gateLockedFlags[i].SetActive(locked);
				}
				if (i < unlockedChildCount)
				{
					m_gateUnlockedFlags[i].SetActive(!locked);
				}
			}
		}
	}
}
