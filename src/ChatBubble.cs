using UnityEngine;

/// <summary>
/// A pooled speech bubble that goes back to the pool at its clean-up time.
/// </summary>
public class ChatBubble : MonoBehaviour
{
	float m_cleanupTime = -1f;
	UnitControl m_control;

	public void SetCleanup(float time)
	{
		m_cleanupTime = time;
	}

	public void SetControl(UnitControl control)
	{
		m_control = control;
	}

	void Update()
	{
		if (m_cleanupTime >= 0f && Time.time >= m_cleanupTime)
		{
			m_cleanupTime = -1f;
			PoolManager.Instance.Return(gameObject);
		}
	}
}
