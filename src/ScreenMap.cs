using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Briteto;

/// <summary>
/// The map screen: draws its battle nodes, finds them by battle id, spreads out the friends at a
/// node and pans the map camera when asked.
/// </summary>
public class ScreenMap : MonoBehaviour
{
	public static ScreenMap Instance { get; private set; }

	public uiBattleButton[] m_nodes = new uiBattleButton[0];
	public float m_friendSpacing = 1.2f;
	public float m_friendExpandTime = 0.3f;

	EventManager m_eventManager;
	GameObject m_mapCamera;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		m_eventManager = EventManager.Instance;
		m_mapCamera = GameObject.Find("tk2dMapCamera");

		// Asks for map moves first, so a node unlocked while it is drawn can pan to itself.
		UpdateEvents();
		for (int i = 0; i < m_nodes.Length; ++i)
			m_nodes[i].UpdateDisplay();
	}

	void Update()
	{
		UpdateEvents();
	}

	void UpdateEvents()
	{
		while (m_eventManager.HasEvent(eEvent.MapMove, GetInstanceID()))
		{
			EventMapMove ev = (EventMapMove)m_eventManager.NextEvent(eEvent.MapMove, GetInstanceID());
			StopAllCoroutines();
			StartCoroutine(MoveCamera(ev.m_target, ev.m_duration));
		}
	}

	IEnumerator MoveCamera(Vector3 target, float duration)
	{
		Transform camera = m_mapCamera.transform;
		Vector3 start = camera.position;
		Vector3 end = new Vector3(target.x, target.y, start.z);
		for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
		{
			camera.position = Vector3.Lerp(start, end, TransitionManager.TransitionSmooth(elapsed / duration));
			yield return null;
		}
		camera.position = end;
	}

	public uiBattleButton GetNode(int battleId)
	{
		for (int i = 0; i < m_nodes.Length; ++i)
		{
			if (m_nodes[i].m_battle.m_id == battleId)
				return m_nodes[i];
		}
		return null;
	}

	/// <summary>
	/// Spreads the friends with that progress out along x, shows their names, then lets each
	/// collapse back.
	/// </summary>
	public void ExpandFBFriendsAtNode(int progress)
	{
		List<FBFriend> friends = new List<FBFriend>();
		for (int i = 0; i < m_nodes.Length; ++i)
			friends.AddRange(m_nodes[i].m_friends.FindAll(f => f.progress == progress));

		for (int i = 0; i < friends.Count; ++i)
		{
			FBFriend friend = friends[i];
			Vector3 local = friend.transform.localPosition;
			friend.expanded = true;
			friend.m_animator.SetBool("showName", true);
			EffectManager.MoveTo(friend, friend.gameObject, new Vector3(m_friendSpacing * (i - (friends.Count - 1) * 0.5f), local.y, local.z), m_friendExpandTime, EffectManager.TransformData.TransitionType.Smooth, null, false, true);
			friend.Collapse();
		}
	}
}
