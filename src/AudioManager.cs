/*
 * Plays named audio events taken from a shared event queue. Each name is looked up in a dictionary
 * of event packages built from the manager's child objects. At Start it asks for a pool of audio
 * source packages and starts a coroutine that fills the dictionary over several frames. While that
 * coroutine runs, the dictionary is locked, Prepared is false and no incoming event is dispatched.
 * Each frame UpdateEvents routes the queued events to packages by action, and static properties
 * give callers the current Instance's volumes and enable flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Briteto;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Gives the stored volume, 0 when the group is disabled, and 0.8 when no manager exists; the
    /// SFX and narrator getters below follow the same rule.
    /// </summary>
    public static float MusicVolume
    {
        get
        {
           return (Instance != null) ? (Instance.m_musicEnabled ? Instance.m_musicVolume : 0.0f) : 0.8f;
        }
    }

    public static float SFXVolume
    {
        get
        {
           return (Instance != null) ? (Instance.m_sfxEnabled ? Instance.m_sfxVolume : 0.0f) : 0.8f;
        }
    }

    public static float NarratorVolume
    {
        get
        {
           return (Instance != null) ? (Instance.m_narratorEnabled ? Instance.m_narratorVolume : 0.0f) : 0.8f;
        }
    }

	public static bool MusicEnabled
	{
		get
		{
			return (Instance != null) ? Instance.m_musicEnabled : false;
		}
		set
		{
			// With no manager the value is dropped; otherwise sources already playing in the group
			// are switched as well.
			if(Instance != null)
			{
				Instance.m_musicEnabled = value;                
				Instance.SetAudioTypeActive(AudioEventPackage.AudioGroup.Music, value);
			}
		}
	}

	public static bool SFXEnabled
	{
		get
		{
			return (Instance != null) ? Instance.m_sfxEnabled : false;
		}
		set
		{
			if(Instance != null)
			{
				Instance.m_sfxEnabled = value;
				Instance.SetAudioTypeActive(AudioEventPackage.AudioGroup.SFX, value);
			}
		}
	}

	public bool Prepared
	{
		// Reads false only while FillAudioClipDictionary holds the lock.
		get
		{
			return (m_dictionaryLock) ? false : true;
		}
	}

    private void Awake()
    {
        // A later AudioManager overwrites this, so the static properties read whichever instance
        // woke most recently.
        Instance = this;
    }

    void Start()
    {
        m_eventManager = EventManager.Instance;

        m_poolManager = PoolManager.Instance;        
        if(m_poolManager)
            m_poolManager.PrepareAudioPool("AudioSourcePackage", m_numPooledAudioSourcePackages);

        // StartCoroutine runs the fill up to its first yield before returning, so the lock is
        // already set when Start finishes.
        StartCoroutine(FillAudioClipDictionary(transform));
		
		m_sfxEnabled = true;
		m_musicEnabled = true;		
    }

    void Update()
    {
        UpdateEvents();
    }

    void OnDestroy()
    {
        StopAllCoroutines();            
        // Only a pool manager found at Start has a pool to clean up.
        if(m_poolManager)
            m_poolManager.CleanUpAudioPool();
    }

    void OnApplicationFocus(bool focus)
    {
        // Focus changes are ignored until the dictionary is filled, because pausing walks every
        // package.
        if(!Prepared || m_audioEventDictionary == null)
            return;

        if(focus)
            ResumeAllAudio();
        else
            PauseAllAudio();
    }

    void UpdateEvents()
    {
        // If no EventManager existed at Start, the lookup is retried each frame and nothing is
        // dispatched until it succeeds.
        if(m_eventManager == null)
        {
            m_eventManager = EventManager.Instance;
            return;
        }

        // Drains every audio event addressed to this instance's ID within one frame.
        while(m_eventManager.HasEvent(Briteto.eEvent.Audio,GetInstanceID()))
        {
            EventAudio ev = (EventAudio)m_eventManager.NextEvent(Briteto.eEvent.Audio, GetInstanceID());

            //Get and check audio packages are valid and event name non empty
            if(ev.m_eventName == string.Empty || ev.m_eventName == null)
            {
                TDebug.LogWarning("Passed in audio event with no name");
                return;
            }

            // While locked, the event is not dispatched. Only its name is kept, each new one
            // overwriting the last, and the fill coroutine re-posts it with no override params
            // once it finishes.
            if(m_dictionaryLock == true)
            {
                m_musicEventToPlay = ev.m_eventName;
                return;
            }

            AudioEventPackage evPackage;
            // An unknown name leaves evPackage null, which goes to the warning below.
            m_audioEventDictionary.TryGetValue(ev.m_eventName, out evPackage);

            if(evPackage != null)
            {
                switch(ev.m_action)
                {
                    case EventAudio.AudioAction.Play:
                        evPackage.PlayAudioEvent(ev);
                        break;
                    case EventAudio.AudioAction.SetParams:
                        evPackage.SetDefaultAudioParams(ev.m_overrideParams);
                        break;                    
                    case EventAudio.AudioAction.Stop:
                        evPackage.StopAudioEvent();
                        break;
                    case EventAudio.AudioAction.Pause:
                        evPackage.PauseAudio();
                        break;
                    case EventAudio.AudioAction.Resume:
                        evPackage.ResumeAudio();
                        break;
                    case EventAudio.AudioAction.StealLowerPrioritySource:                        
                        StealAudioSourceFromLowerPriorityEvent(evPackage, ev);
                        break;
                    case EventAudio.AudioAction.PrepareAudioClips:
                        // Clip loading runs as a coroutine owned by this manager, so it is stopped
                        // by StopAllCoroutines in OnDestroy.
                        StartCoroutine(evPackage.LoadAudioClipsAsync());
                        break;
                }
            }
            else
            {
                TDebug.LogWarning("No Audio Event Package for event " + ev.m_eventName + " found");
            }
        }
    }
	
	/// <summary>
	/// Posts two one-shot cheers; only the troll cheer carries an override, and its other params
	/// keep their -1 defaults.
	/// </summary>
	public static void PlayArmyCheers(float trollCheerVolume = 0.4f)
	{
		EventManager eventMan = EventManager.Instance;

		if(eventMan == null)
		{
			TDebug.LogWarning("Unable to play ArmyCheers, could not get EventMan");
			return;			
		}

		eventMan.AddEvent(new EventAudio("Dialog/Battle/Human/FewShoutOneShot", null));
		
		AudioParams overrideVolume = new AudioParams();
		overrideVolume.m_volume = trollCheerVolume;
		eventMan.AddEvent(new EventAudio("Dialog/Battle/Troll/FewShoutOneShot", overrideVolume));
	}

	/// <summary>
	/// Plays the event only by freeing a source from an active, lower-priority package. For
	/// example, with priority 5 and active packages at 3 and 1, the one at 1 loses its oldest
	/// source. A priority of 0 or below does nothing.
	/// </summary>
	private void StealAudioSourceFromLowerPriorityEvent(AudioEventPackage aep, EventAudio evnt)
	{
		int priority = aep.m_priority;

		if(priority > 0)
		{
			//Find current lowest priority
			int lowestPriority = int.MaxValue;
			int currPrior      = 0;
			AudioEventPackage currentLowestPriorityEvent = null;
			

			foreach(KeyValuePair<string, AudioEventPackage> audioEvent in m_audioEventDictionary)
			{
				if(!audioEvent.Value.HasActiveSources)
					continue;

				currPrior = audioEvent.Value.m_priority;
				if(currPrior < priority && currPrior < lowestPriority)
				{
					lowestPriority = currPrior;
					currentLowestPriorityEvent = audioEvent.Value;
                    if(lowestPriority == 0) //if this is already the lowest, no need to keep looping for more!
                        break;
				}
			}

			//Is there a lower priority event currently active, if so steal its source.
			if(currentLowestPriorityEvent != null)
			{				
				// If no active package ranks strictly lower, the event is not played at all.
				currentLowestPriorityEvent.FreeOldestSource();
				aep.PlayAudioEvent(evnt);
			}
		}
	}

    public void CleanUpUnusedAudioClipAssets()
    {
        //cant unload audio clips by trolled if they are loaded from resources. Looks like we need to do it manually.!
        StartCoroutine(CleanUpAudioClipsCoroutine());
    }

    /// <summary>
    /// Applies the flag to the current sources of every package in the group. Only Music and SFX
    /// also record it in a stored flag.
    /// </summary>
    public void SetAudioTypeActive(AudioEventPackage.AudioGroup audioType, bool active)
	{
		AudioEventPackage audioEvent = null;
		foreach(KeyValuePair<string, AudioEventPackage> entry in m_audioEventDictionary) 
		{
			audioEvent = entry.Value;
			if(audioEvent.m_audioGroup == audioType)
			{
				audioEvent.SetCurrentAudioSourcesActive(active);
			}
		}

		if(audioType == AudioEventPackage.AudioGroup.Music)
			m_musicEnabled = active;
		else if (audioType == AudioEventPackage.AudioGroup.SFX)
			m_sfxEnabled = active;
	}

	public bool IsEventActive(string audioEvent)
	{
		// A missing name is logged and reported as inactive rather than throwing.
		if(!m_audioEventDictionary.ContainsKey(audioEvent))
        {
			TDebug.LogWarning(audioEvent + " does not exist in audio dictionary");
            return false;
        }
			
		AudioEventPackage evPackage = m_audioEventDictionary[audioEvent];
		return evPackage.HasActiveSources;
	}

    private void PauseAllAudio()
    {
        foreach(AudioEventPackage aep in m_audioEventDictionary.Values)
        {
            aep.PauseAudio();
        }
    }

    private void ResumeAllAudio()
    {
        foreach(AudioEventPackage aep in m_audioEventDictionary.Values)
        {
            aep.ResumeAudio();
        }
    }

    /// <summary>
    /// Builds keys from the hierarchy path below this manager. For example, a holder at
    /// Dialog/Battle/Human with event FewShoutOneShot gives "Dialog/Battle/Human/FewShoutOneShot".
    /// </summary>
    private IEnumerator FillAudioClipDictionary(Transform in_transform)
	{
        m_dictionaryLock = true;    //lock accessing of dictionary while it is being filled
		if(in_transform == null)
			yield break;

		if(m_audioEventDictionary == null)
			m_audioEventDictionary = new Dictionary<string, AudioEventPackage>();
		else
			m_audioEventDictionary.Clear();

		float fStartTime = Time.realtimeSinceStartup;
		float fChildStartTime = 0.0f;

        Transform transformCache = transform;
		// Visits the direct children from last to first, collecting every holder anywhere beneath
		// each one.
		for(int childIndex = in_transform.childCount - 1; childIndex >= 0; childIndex--)
		{
			Transform child = in_transform.GetChild(childIndex);
			AudioClipPackageHolder[] audioClipHolders = child.GetComponentsInChildren<AudioClipPackageHolder>();

			int audioCount = audioClipHolders.Length;
			for(int audioIndex = 0; audioIndex < audioCount; audioIndex++)
			{

				fChildStartTime = Time.realtimeSinceStartup;
				AudioClipPackageHolder holder = audioClipHolders[audioIndex];

				Transform parent = holder.transform;
				string  keyPrefix = string.Empty;
				// Walks up from the holder, prepending each name, until it reaches the manager's
				// own transform; the holder itself is included in the prefix.
				do
				{
					keyPrefix = parent.name + "/" + keyPrefix;
					parent = parent.parent;
				}while(parent != transformCache);

				int clipCount = holder.m_audioClipPackages.Length;
				for(int clipIndex = 0; clipIndex < clipCount; clipIndex ++)
				{                                 
					AudioEventPackage acp = holder.m_audioClipPackages[clipIndex];
					string key = keyPrefix + acp.m_eventName;

					// Dictionary.Add throws on a duplicate key, which would end this coroutine
					// with the lock still set.
					m_audioEventDictionary.Add(key, acp);
				}

                if(Settings.Instance.m_logAudioMessages)
    				TDebug.Log("Child (" + in_transform.GetChild(childIndex).name + ") took " + (Time.realtimeSinceStartup - fChildStartTime)*1000.0f + " mseconds");

                // Yields once per holder, spreading the work over frames.
                yield return null;                
			}

			// A child is destroyed only after all of its holders' packages are in the dictionary.
			if(audioCount > 0)
			{
				Destroy(child.gameObject);
			}
		}

        if(Settings.Instance.m_logAudioMessages)
		TDebug.Log("Total time taken to fill audio clip package dictionary: " + (Time.realtimeSinceStartup - fStartTime) + " seconds");

		//Wait for the audio pool to be ready
		while(!m_poolManager.AudioPoolReady)
		{
            if(Settings.Instance.m_logAudioMessages)
			    TDebug.Log("Waiting for AudioPool to be ready");
			yield return new WaitForEndOfFrame();			
		}

		//Dictionary completed, unlock dictionary access.
		m_dictionaryLock = false;

		// Replays the one event name kept while locked.
		if(m_musicEventToPlay != null)
		{
				EventAudio newEvent = new EventAudio(m_musicEventToPlay, null);
				m_eventManager.AddEvent(newEvent);
				m_musicEventToPlay = null;
		}
	}

    IEnumerator CleanUpAudioClipsCoroutine()
    {
        float fStartTime = Time.realtimeSinceStartup;

		// Cleans one package per frame to keep each frame's cost small.
		foreach(KeyValuePair<string, AudioEventPackage> entry in m_audioEventDictionary) 
        {
			entry.Value.CleanUpUnusedAudioClips();            
            yield return new WaitForEndOfFrame();
		}
		// Resources.UnloadUnusedAssets is asynchronous, so isDone is checked once per frame.
		AsyncOperation audioProgress = Resources.UnloadUnusedAssets(); 
		while (!audioProgress.isDone)	//wait until audioProgress is done.
		{
			yield return new WaitForEndOfFrame();
		}        

        if(Settings.Instance.m_logAudioMessages)
		    TDebug.Log("Time taken to clean up unused audio clips: " + (Time.realtimeSinceStartup - fStartTime) + "s");
    }
	
	public static AudioManager Instance { get; private set; }
	
    /// <summary>
    /// Pool size requested from PoolManager in Start.
    /// </summary>
    public int m_numPooledAudioSourcePackages = 50;
    public bool m_musicEnabled = true;
    public bool m_sfxEnabled = true;
    public bool m_narratorEnabled = true;
    public float m_musicVolume = 0.8f;
    public float m_sfxVolume = 0.8f;
    public float m_narratorVolume = 1.0f;

    /// <summary>
    /// Keys are hierarchy path plus event name; the dictionary is null until the fill coroutine
    /// first runs.
    /// </summary>
    public Dictionary<string, AudioEventPackage> m_audioEventDictionary;
    private string m_musicEventToPlay;
    private EventManager m_eventManager;
    private PoolManager m_poolManager;
    private bool m_dictionaryLock;
}
