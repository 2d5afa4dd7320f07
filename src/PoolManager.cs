using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools of objects by prefab name, from the prefabs set on it as a scene would. Get reuses a pooled
/// copy that was given back, or instantiates the prefab, but the audio pool keeps the count it was
/// prepared with; Return switches the object off and keeps it.
/// </summary>
public class PoolManager : MonoBehaviour
{
	public static PoolManager Instance { get; private set; }

	public GameObject[] m_prefabs = new GameObject[0];

	Dictionary<string, List<GameObject>> m_free = new Dictionary<string, List<GameObject>>();
	Dictionary<GameObject, string> m_poolOf = new Dictionary<GameObject, string>();
	List<GameObject> m_audioSources = new List<GameObject>();

	public bool AudioPoolReady { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public GameObject Get(string poolName)
	{
		List<GameObject> free;
		GameObject obj = null;
		if (m_free.TryGetValue(poolName, out free) && free.Count > 0)
		{
			obj = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		else if (m_audioSources.Exists(s => m_poolOf[s] == poolName))
		{
			return null;
		}
		else
		{
			GameObject prefab = FindPrefab(poolName);
			if (prefab == null)
			{
				TDebug.LogError("PoolManager: no free object or prefab for pool " + poolName);
				return null;
			}
			obj = Instantiate(prefab);
			obj.name = poolName;
			m_poolOf[obj] = poolName;
		}

		obj.transform.parent = transform;
		obj.SetActive(true);
		SetPoolObjectActive(obj, true);
		return obj;
	}

	public void Return(GameObject obj)
	{
		string poolName;
		if (!m_poolOf.TryGetValue(obj, out poolName))
		{
			TDebug.LogWarning("PoolManager: " + obj.name + " was not taken from a pool");
			obj.SetActive(false);
			return;
		}

		obj.SetActive(false);
		obj.transform.parent = transform;
		SetPoolObjectActive(obj, false);
		if (!m_free.ContainsKey(poolName))
			m_free[poolName] = new List<GameObject>();
		if (!m_free[poolName].Contains(obj))
			m_free[poolName].Add(obj);
	}

	/// <summary>
	/// The unit model of a hero class, from the pool named Unit_ and the class.
	/// </summary>
	public GameObject GetModel(UnitClass unitClass, bool flag)
	{
		return Get("Unit_" + unitClass);
	}

	/// <summary>
	/// Makes count audio-source objects, from the prefab of that name when there is one.
	/// </summary>
	public void PrepareAudioPool(string poolName, int count)
	{
		GameObject prefab = FindPrefab(poolName);
		for (int i = 0; i < count; ++i)
		{
			GameObject source = prefab != null ? Instantiate(prefab) : new GameObject(poolName, typeof(AudioSource));
			source.SetActive(false);
			source.name = poolName;
			m_poolOf[source] = poolName;
			m_audioSources.Add(source);
			Return(source);
		}
		AudioPoolReady = true;
	}

	public void CleanUpAudioPool()
	{
		foreach (GameObject source in m_audioSources)
		{
			m_free[m_poolOf[source]].Remove(source);
			m_poolOf.Remove(source);
			Destroy(source);
		}
		m_audioSources.Clear();
		AudioPoolReady = false;
	}

	GameObject FindPrefab(string poolName)
	{
		return System.Array.Find(m_prefabs, p => p != null && p.name == poolName);
	}

	static void SetPoolObjectActive(GameObject obj, bool active)
	{
		PoolObject poolObject = obj.GetComponent<PoolObject>();
		if (poolObject != null)
			poolObject.m_isActive = active;
	}
}
