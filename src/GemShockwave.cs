/*
 * Turns a shockwave's horizontal and vertical parts on or off to match a chosen Mode.
 */
using UnityEngine;

public class GemShockwave : MonoBehaviour 
{
	public enum Mode
	{
		Horizontal,
			Verical,
			Cross
	}
	
	public GameObject[] m_horizontal;
	public GameObject[] m_vertical;
	/// <summary>
	/// Starts at Cross, so a first SetMode(Cross) returns early and the parts keep their scene
	/// state.
	/// </summary>
	Mode m_lastMode = Mode.Cross;
	
	void Start () 
	{
	}

	public void SetMode(Mode in_mode)
	{
		if(m_lastMode == in_mode) return;
		m_lastMode = in_mode;
		bool hori = false;
		bool vert = false;
		
		switch(in_mode)
		{
		    case Mode.Horizontal:
			    hori = true;
			    vert = false;
			    break;

		    case Mode.Verical:
			    hori = false;
			    vert = true;
			    break;

		    case Mode.Cross:
			    hori = true;
			    vert = true;
			    break;
		}
		
		// Indexes both arrays by the vertical count, so m_horizontal needs at least as many
		// entries as m_vertical.
		for(int i=0; i< m_vertical.Length; i++)
		{
			m_vertical[i].SetActive(vert);
			m_horizontal[i].SetActive(hori);
		}

	}
}
