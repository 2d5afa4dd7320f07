using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the instance objects given back to it, switched off.
/// </summary>
public class InstanceManager : MonoBehaviour
{
	public static InstanceManager Instance { get; private set; }

	List<InstanceObject> m_returned = new List<InstanceObject>();

	void Awake()
	{
		Instance = this;
	}

	public void Return(InstanceObject obj)
	{
		obj.Active(false);
		if (!m_returned.Contains(obj))
			m_returned.Add(obj);
	}
}
