/*
 * Sets this object's drop-shadow text, or else its text mesh, to the localised string for its
 * code, polling once a second until the localisation manager is initialised.
 */
using UnityEngine;

public class LocaliseText : MonoBehaviour
{
	public string m_localisationCode = string.Empty;
	public tk2dTextMesh m_text;
	public DropShadowText m_dropShadowText;
	
	// Use this for initialization
	void Start ()
	{
		SetupText();
	}
	
	private void SetupText()
	{
		if (!LocalisationManager.Instance.initialized)
		{
			Invoke("SetupText",1.0f);
			return;
		}


		// An empty code leaves the text as it was set in the scene.
		if(m_localisationCode != string.Empty)
		{

			if(!m_dropShadowText)
			{
				m_dropShadowText = GetComponent<DropShadowText>();
			}

			if(m_dropShadowText)
			{
				m_dropShadowText.text = LocalisationManager.Instance.GetString(m_localisationCode);
			}
			else
			{
				m_text = GetComponent<tk2dTextMesh>();
				if(m_text)
				{
					m_text.text = LocalisationManager.Instance.GetString(m_localisationCode);
				}
			}
		}
	}
}
