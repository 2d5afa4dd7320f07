using UnityEngine;

/// <summary>
/// Marks a pooled object; m_isActive is true while it is out of the pool.
/// </summary>
public class PoolObject : MonoBehaviour
{
	public bool m_isActive;
}
