using UnityEngine;

[System.Serializable]
public class PlayerInfo
{
	// The currency display
	public GameObject m_medallionParent;
}
