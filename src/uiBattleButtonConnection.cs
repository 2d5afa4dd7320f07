/*
 * Draws the dotted path linking battle buttons, plus a half-transparent black copy offset as a
 * drop shadow. ShowPath and HidePath switch both to the unlocked or locked dot sprite and tint the
 * path.
 */
using UnityEngine;
using Briteto;

public class uiBattleButtonConnection : MonoBehaviour
{
	public tk2dBaseSprite m_path;
	public tk2dBaseSprite m_shadows;

	/// <summary>
	/// These are static and cached by the first instance's Awake, so every connection uses the ids
	/// looked up in that instance's sprite collection.
	/// </summary>
	static int lockedID = -1;
	static int unlockedID = -1;
	void Awake()
	{
		if (lockedID == -1)
		{
			tk2dSpriteCollectionData collection = m_path.Collection;
			lockedID = collection.GetSpriteIdByName("DotLineMap/1");
			unlockedID = collection.GetSpriteIdByName("DotLineMap/0");
		}
		m_shadows = Instantiate(m_path);
		m_shadows.transform.parent = m_path.transform.parent;
		m_shadows.color = new Color(0f,0f,0f,0.5f);
		m_shadows.transform.rotation = m_path.transform.rotation;
		// The shadow is offset right, down and slightly further along z from the path.
		m_shadows.transform.position = m_path.transform.position + new Vector3(0.05f,-0.05f,0.01f);
	}

	public void ShowPath()
	{
		m_path.SetSprite(unlockedID);
		m_shadows.SetSprite(unlockedID);
		m_path.color = new Color(0.8f,1f,0.8f);
	}

	public void HidePath()
	{
		m_path.SetSprite(lockedID);
		m_shadows.SetSprite(lockedID);
		m_path.color = new Color(0.7f,0.7f,0.7f);
	}
}
