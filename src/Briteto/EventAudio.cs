using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Asks AudioManager to act on a named audio event; a plain Play unless the sender sets another
	/// action. Null params mean no overrides.
	/// </summary>
	public class EventAudio : BaseEvent
	{
		public enum AudioAction
		{
			Play,
			SetParams,
			Stop,
			Pause,
			Resume,
			StealLowerPrioritySource,
			PrepareAudioClips
		}

		public string m_eventName;
		public AudioAction m_action = AudioAction.Play;
		public AudioParams m_overrideParams;
		public Transform m_followTransform;

		public EventAudio(string eventName, AudioParams overrideParams = null) : base(eEvent.Audio)
		{
			m_eventName = eventName;
			m_overrideParams = overrideParams;
		}

		public EventAudio(string eventName, Transform followTransform, AudioParams overrideParams = null) : this(eventName, overrideParams)
		{
			m_followTransform = followTransform;
		}
	}
}
