using UnityEngine;
using System.Collections.Generic;

namespace Briteto
{
	/// <summary>
	/// The event bus. Each listener (an instance id) has its own queue for each event kind from the
	/// first time it asks for that kind, and AddEvent hands the event to every queue of its kind, so
	/// several components can drain the same kind independently.
	/// </summary>
	public class EventManager : MonoBehaviour
	{
		public static EventManager Instance { get; private set; }

		Dictionary<eEvent, Dictionary<int, Queue<BaseEvent>>> m_queues = new Dictionary<eEvent, Dictionary<int, Queue<BaseEvent>>>();

		void Awake()
		{
			Instance = this;
		}

		public void AddEvent(BaseEvent ev)
		{
			Dictionary<int, Queue<BaseEvent>> listeners;
			if (m_queues.TryGetValue(ev.m_type, out listeners))
			{
				foreach (Queue<BaseEvent> queue in listeners.Values)
					queue.Enqueue(ev);
			}
		}

		public bool HasEvent(eEvent type, int instanceId)
		{
			return GetQueue(type, instanceId).Count > 0;
		}

		/// <summary>
		/// The oldest waiting event of that kind for that listener, or null when none waits.
		/// </summary>
		public BaseEvent NextEvent(eEvent type, int instanceId)
		{
			Queue<BaseEvent> queue = GetQueue(type, instanceId);
			return queue.Count > 0 ? queue.Dequeue() : null;
		}

		Queue<BaseEvent> GetQueue(eEvent type, int instanceId)
		{
			Dictionary<int, Queue<BaseEvent>> listeners;
			if (!m_queues.TryGetValue(type, out listeners))
				m_queues[type] = listeners = new Dictionary<int, Queue<BaseEvent>>();

			Queue<BaseEvent> queue;
			if (!listeners.TryGetValue(instanceId, out queue))
				listeners[instanceId] = queue = new Queue<BaseEvent>();
			return queue;
		}
	}
}
