using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Briteto;

/// <summary>
/// One named audio event: its clips, group, priority and default params. Each play takes a source
/// from PoolManager's audio pool, which goes back to the pool when its clip has ended.
/// </summary>
[System.Serializable]
public class AudioEventPackage
{
	public enum AudioGroup
	{
		Music,
		SFX
	}

	public const string AUDIO_POOL = "AudioSourcePackage";

	public string m_eventName;
	public int m_priority;
	public AudioGroup m_audioGroup = AudioGroup.SFX;
	// Resources paths of the clips; each play picks one
	public string[] m_clipPaths = new string[0];
	public AudioParams m_defaultParams = new AudioParams(1f, 0f, 1f, 0f, 0f, 0f);

	class PlayingSource
	{
		public AudioSource m_source;
		public Transform m_follow;
		public float m_volume;
		public float m_fadeInTime;
		public float m_fadeOutTime = -1f;
		public bool m_paused;
		public bool m_released;
	}

	AudioClip[] m_clips;
	// Oldest first
	List<PlayingSource> m_sources = new List<PlayingSource>();

	public bool HasActiveSources
	{
		get { return m_sources.Exists(s => s.m_source.isPlaying); }
	}

	public void PlayAudioEvent(EventAudio ev)
	{
		GameObject sourceObject = PoolManager.Instance.Get(AUDIO_POOL);
		if (sourceObject == null)
		{
			TDebug.LogWarning("No free audio source for " + m_eventName);
			return;
		}
		if (m_clips == null)
			LoadAudioClips();

		AudioParams overrides = ev.m_overrideParams ?? new AudioParams();
		// A sound plays at its group's stored volume and is muted while its group is off.
		bool music = (m_audioGroup == AudioGroup.Music);
		float groupVolume = music ? AudioManager.Instance.m_musicVolume : AudioManager.Instance.m_sfxVolume;

		PlayingSource playing = new PlayingSource();
		playing.m_source = sourceObject.GetComponent<AudioSource>();
		playing.m_follow = ev.m_followTransform;
		playing.m_volume = Mathf.Clamp01(Vary(Pick(overrides.m_volume, m_defaultParams.m_volume, 1f), Pick(overrides.m_volumeVariance, m_defaultParams.m_volumeVariance, 0f))) * groupVolume;
		playing.m_fadeInTime = Pick(overrides.m_fadeInTime, m_defaultParams.m_fadeInTime, 0f);

		AudioSource source = playing.m_source;
		source.clip = (m_clips.Length > 0) ? m_clips[Random.Range(0, m_clips.Length)] : null;
		source.pitch = Vary(Pick(overrides.m_pitch, m_defaultParams.m_pitch, 1f), Pick(overrides.m_pitchVariance, m_defaultParams.m_pitchVariance, 0f));
		source.volume = (playing.m_fadeInTime > 0f) ? 0f : playing.m_volume;
		source.mute = !(music ? AudioManager.MusicEnabled : AudioManager.SFXEnabled);
		if (playing.m_follow != null)
			sourceObject.transform.position = playing.m_follow.position;
		source.Play();

		m_sources.Add(playing);
		AudioManager.Instance.StartCoroutine(TrackSource(playing));
	}

	// A field at -1 is unset: the override wins, else the default, else the fallback.
	static float Pick(float overrideValue, float defaultValue, float fallback)
	{
		return (overrideValue >= 0f) ? overrideValue : (defaultValue >= 0f) ? defaultValue : fallback;
	}

	static float Vary(float value, float variance)
	{
		return (variance > 0f) ? value + Random.Range(-variance, variance) : value;
	}

	IEnumerator TrackSource(PlayingSource playing)
	{
		float fadeIn = 0f;
		float fadeOut = 0f;
		while (!playing.m_released && (playing.m_source.isPlaying || playing.m_paused))
		{
			if (!playing.m_paused)
			{
				if (playing.m_follow != null)
					playing.m_source.transform.position = playing.m_follow.position;

				if (playing.m_fadeOutTime > 0f)
				{
					fadeOut += Time.deltaTime;
					playing.m_source.volume = playing.m_volume * Mathf.Clamp01(1f - fadeOut / playing.m_fadeOutTime);
					if (fadeOut >= playing.m_fadeOutTime)
						break;
				}
				else if (fadeIn < playing.m_fadeInTime)
				{
					fadeIn += Time.deltaTime;
					playing.m_source.volume = playing.m_volume * Mathf.Clamp01(fadeIn / playing.m_fadeInTime);
				}
			}
			yield return null;
		}
		Release(playing);
	}

	void Release(PlayingSource playing)
	{
		if (playing.m_released)
			return;
		playing.m_released = true;
		playing.m_source.Stop();
		m_sources.Remove(playing);
		PoolManager.Instance.Return(playing.m_source.gameObject);
	}

	/// <summary>
	/// Stops the sources, fading them out over the fade-out time when one is set; a paused source,
	/// which would not fade, is released at once.
	/// </summary>
	public void StopAudioEvent()
	{
		float fadeOutTime = m_defaultParams.m_fadeOutTime;
		foreach (PlayingSource playing in m_sources.ToArray())
		{
			if (fadeOutTime > 0f && !playing.m_paused)
				playing.m_fadeOutTime = fadeOutTime;
			else
				Release(playing);
		}
	}

	public void PauseAudio()
	{
		foreach (PlayingSource playing in m_sources)
		{
			if (playing.m_source.isPlaying)
			{
				playing.m_source.Pause();
				playing.m_paused = true;
			}
		}
	}

	public void ResumeAudio()
	{
		foreach (PlayingSource playing in m_sources)
		{
			if (playing.m_paused)
			{
				playing.m_source.UnPause();
				playing.m_paused = false;
			}
		}
	}

	/// <summary>
	/// Null, and each field left at -1, keep the current default.
	/// </summary>
	public void SetDefaultAudioParams(AudioParams p)
	{
		if (p != null)
			m_defaultParams = new AudioParams(Pick(p.m_volume, m_defaultParams.m_volume, -1f), Pick(p.m_volumeVariance, m_defaultParams.m_volumeVariance, -1f),
				Pick(p.m_pitch, m_defaultParams.m_pitch, -1f), Pick(p.m_pitchVariance, m_defaultParams.m_pitchVariance, -1f),
				Pick(p.m_fadeInTime, m_defaultParams.m_fadeInTime, -1f), Pick(p.m_fadeOutTime, m_defaultParams.m_fadeOutTime, -1f));
	}

	public void FreeOldestSource()
	{
		if (m_sources.Count > 0)
			Release(m_sources[0]);
	}

	public void SetCurrentAudioSourcesActive(bool active)
	{
		foreach (PlayingSource playing in m_sources)
			playing.m_source.mute = !active;
	}

	void LoadAudioClips()
	{
		m_clips = new AudioClip[m_clipPaths.Length];
		for (int i = 0; i < m_clipPaths.Length; ++i)
			m_clips[i] = Resources.Load<AudioClip>(m_clipPaths[i]);
	}

	public IEnumerator LoadAudioClipsAsync()
	{
		AudioClip[] clips = new AudioClip[m_clipPaths.Length];
		for (int i = 0; i < m_clipPaths.Length; ++i)
		{
			ResourceRequest request = Resources.LoadAsync<AudioClip>(m_clipPaths[i]);
			yield return request;
			clips[i] = request.asset as AudioClip;
		}
		m_clips = clips;
	}

	/// <summary>
	/// Drops the loaded clips while none plays, so the engine can unload them.
	/// </summary>
	public void CleanUpUnusedAudioClips()
	{
		if (!HasActiveSources)
			m_clips = null;
	}
}
