/*
 * Checks AudioManager against a scene made of the event, game, pool and audio managers, with each
 * audio package held by an AudioClipPackageHolder on a child chain named by its event path, and
 * the pool's only prefab an AudioSource under an inactive Prefabs object. Prepare steps frames
 * until the manager reports Prepared, and Send queues an EventAudio on the EventManager and steps
 * one frame so it is handled. Playing reads back which pooled sources are playing and which clip
 * each holds, so every check is made on the pool rather than on the manager's state alone.
 */
using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

public class AudioTests : SceneTest
{
    EventManager m_events;
    PoolManager m_pool;
    AudioManager m_audio;

    // An AudioManager whose children hold the packages, as the scene lays them out.
    void Build()
    {
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        m_events = MapScene.Add<EventManager>(root.transform, "EventManager");
        MapScene.Add<GameManager>(root.transform, "GameManager");
        m_pool = MapScene.Add<PoolManager>(root.transform, "PoolManager");
        m_audio = MapScene.Add<AudioManager>(root.transform, "AudioManager");
        // Three pooled sources; the last part of the first test sends four clicks to see the
        // fourth refused.
        m_audio.m_numPooledAudioSourcePackages = 3;
        GameObject prefabs = MapScene.Child(root.transform, "Prefabs");
        prefabs.SetActive(false);
        m_pool.m_prefabs = new[] { MapScene.Add<AudioSource>(prefabs.transform, AudioEventPackage.AUDIO_POOL).gameObject };
        Holder("Dialog/Battle/Human", Package("FewShoutOneShot", 3));
        Holder("Dialog/Battle/Troll", Package("FewShoutOneShot", 5));
        Holder("SFX/UI", Package("Click", 2));
        Holder("Music", Package("Theme", 0, AudioEventPackage.AudioGroup.Music));
        root.SetActive(true);
    }

    static AudioEventPackage Package(string name, int priority, AudioEventPackage.AudioGroup group = AudioEventPackage.AudioGroup.SFX)
    {
        // Each clip path ends in the package's priority, so Click at 2 plays Audio/Click2; the
        // Resources stub names a placeholder clip by its path, which lets Playing match it by
        // name.
        return new AudioEventPackage { m_eventName = name, m_priority = priority, m_audioGroup = group, m_clipPaths = new[] { "Audio/" + name + priority } };
    }

    void Holder(string path, AudioEventPackage package)
    {
        Transform parent = m_audio.transform;
        foreach (string part in path.Split('/'))
            parent = parent.FindChild(part) ?? MapScene.Child(parent, part).transform;
        parent.gameObject.AddComponent<AudioClipPackageHolder>().m_audioClipPackages = new[] { package };
    }

    void Prepare()
    {
        Build();
        Host.Step();
        while (!m_audio.Prepared) Host.Step();
    }

    AudioSource[] Playing(string clip = null)
    {
        // Only sources under the pool object count, and only while playing; a null clip matches
        // any clip.
        return m_pool.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && (clip == null || s.clip.name == clip)).ToArray();
    }

    void SetParams(string name, AudioParams overrideParams)
    {
        m_events.AddEvent(new EventAudio(name, overrideParams) { m_action = EventAudio.AudioAction.SetParams });
    }

    void Send(string name, EventAudio.AudioAction action = EventAudio.AudioAction.Play)
    {
        m_events.AddEvent(new EventAudio(name) { m_action = action });
        Host.Step();
    }

    [Fact]
    public void EventsPlayThroughPooledSources()
    {
        Prepare();
        // Once prepared, the four packages are keyed by their full path and the Dialog holder
        // chain is no longer under the manager.
        Assert.Equal(4, m_audio.m_audioEventDictionary.Count);
        Assert.Null(m_audio.transform.FindChild("Dialog"));

        AudioManager.PlayArmyCheers();
        Host.Step();
        Assert.True(m_audio.IsEventActive("Dialog/Battle/Human/FewShoutOneShot"));
        // Human's source plays at 0.8 and Troll's at 0.4 of that, 0.4 × 0.8 = 0.32.
        Assert.Equal(0.8f, Playing("Audio/FewShoutOneShot3").Single().volume, 3);
        Assert.Equal(0.4f * 0.8f, Playing("Audio/FewShoutOneShot5").Single().volume, 3);

        uiButton button = MapScene.Button<uiButton>(m_audio.transform, "Button");
        Host.Step();
        // The click on a uiButton is expected to send SFX/UI/Click.
        button.Button.Click();
        Host.Step();
        Assert.True(m_audio.IsEventActive("SFX/UI/Click"));

        Send("SFX/UI/Click", EventAudio.AudioAction.Pause);
        Assert.False(m_audio.IsEventActive("SFX/UI/Click"));
        Send("SFX/UI/Click", EventAudio.AudioAction.Resume);
        Assert.True(m_audio.IsEventActive("SFX/UI/Click"));
        Send("SFX/UI/Click", EventAudio.AudioAction.Stop);
        Assert.False(m_audio.IsEventActive("SFX/UI/Click"));

        // SetParams keeps the current default for no params and for each field left at -1.
        SetParams("SFX/UI/Click", new AudioParams { m_fadeOutTime = 0.5f });
        SetParams("SFX/UI/Click", null);
        SetParams("SFX/UI/Click", new AudioParams { m_volume = 0.5f });
        Send("SFX/UI/Click");
        // Both earlier non-default fields hold: volume 0.5 gives 0.5 × 0.8 = 0.4, and the 0.5 s
        // fade-out keeps the source playing after Stop until 0.5 s have run.
        Assert.Equal(0.5f * 0.8f, Playing("Audio/Click2").Single().volume, 3);
        Send("SFX/UI/Click", EventAudio.AudioAction.Stop);
        Assert.Single(Playing("Audio/Click2"));
        Host.Run(0.5f);
        Assert.Empty(Playing("Audio/Click2"));

        // A clip ends after its length and its source goes back to the pool.
        Host.Run(Resources.ClipLength + 0.1f);
        Assert.Empty(Playing());
        Send("SFX/UI/Click", EventAudio.AudioAction.PrepareAudioClips);
        m_audio.CleanUpUnusedAudioClipAssets();
        Host.Run(0.2f);

        // The pool keeps the count it was prepared with, and the manager's end destroys every source.
        for (int i = 0; i < 4; i++)
            Send("SFX/UI/Click");
        // Four plays against three pooled sources: three play and the fourth is logged as finding
        // no free source.
        Assert.Equal(3, Playing().Length);
        Assert.Contains(Debug.Logs, l => l.Contains("No free audio source for Click"));
        Object.Destroy(m_audio.gameObject);
        // Destroying the manager leaves the pool object with no children.
        Assert.Equal(0, m_pool.transform.childCount);
    }

    [Fact]
    public void StealTakesTheOldestSourceOfTheLowestPriorityBelow()
    {
        Prepare();
        Send("SFX/UI/Click");
        Host.Run(0.5f);
        Send("SFX/UI/Click");
        // Ordering by time played and taking the first picks the click started second, so the
        // steal below must take the other one.
        AudioSource newest = Playing("Audio/Click2").OrderBy(s => s.time).First();

        // Priority 0 never steals, so the music is not played.
        Send("Music/Theme", EventAudio.AudioAction.StealLowerPrioritySource);
        Assert.Empty(Playing("Audio/Theme0"));

        // Human (3) takes the oldest click source (2).
        Send("Dialog/Battle/Human/FewShoutOneShot", EventAudio.AudioAction.StealLowerPrioritySource);
        Assert.Same(newest, Playing("Audio/Click2").Single());
        Assert.Single(Playing("Audio/FewShoutOneShot3"));

        // With music (0) active as well, troll (5) takes the music's source, the lowest.
        Send("Music/Theme");
        Send("Dialog/Battle/Troll/FewShoutOneShot", EventAudio.AudioAction.StealLowerPrioritySource);
        Assert.Empty(Playing("Audio/Theme0"));
        Assert.Single(Playing("Audio/Click2"));
        Assert.Single(Playing("Audio/FewShoutOneShot5"));

        // Nothing lower is active for Click (2) now, so it does not play.
        Send("SFX/UI/Click", EventAudio.AudioAction.StealLowerPrioritySource);
        Assert.Single(Playing("Audio/Click2"));
    }

    [Fact]
    public void OnlyTheLastEventWhileFillingIsReplayedAsPlay()
    {
        // Built but not prepared, so the two events below arrive while the manager is still
        // filling.
        Build();
        Host.Step();
        Assert.False(m_audio.Prepared);
        m_events.AddEvent(new EventAudio("SFX/UI/Click"));
        m_events.AddEvent(new EventAudio("Music/Theme") { m_action = EventAudio.AudioAction.Stop });
        while (!m_audio.Prepared) Host.Step();
        // One more frame so the replayed event is handled.
        Host.Step();

        // Queued were a Play of Click and then a Stop of Music; only the last is replayed and as a
        // Play, so Music plays and Click never does.
        Assert.False(m_audio.IsEventActive("SFX/UI/Click"));
        Assert.True(m_audio.IsEventActive("Music/Theme"));
    }

    [Fact]
    public void GroupSwitchAndFocusActOnThePlayingSources()
    {
        Prepare();
        Send("Music/Theme");
        Send("SFX/UI/Click");

        AudioManager.MusicEnabled = false;
        Assert.True(Playing("Audio/Theme0").Single().mute);
        Assert.False(Playing("Audio/Click2").Single().mute);
        // Music played while off is muted at its stored volume, and heard once music is on again.
        Send("Music/Theme");
        // Two theme sources now, the first and the one started while music was off, both muted at
        // 0.8.
        Assert.Equal(2, Playing("Audio/Theme0").Count(s => s.mute && s.volume == 0.8f));
        AudioManager.MusicEnabled = true;
        Assert.Equal(2, Playing("Audio/Theme0").Count(s => !s.mute && s.volume == 0.8f));

        // A paused sound that is stopped does not come back on focus gain, fade-out or not.
        Host.ApplicationFocus(false);
        // Losing focus pauses every source, so none counts as playing.
        Assert.Empty(Playing());
        SetParams("Music/Theme", new AudioParams { m_fadeOutTime = 1f });
        Send("Music/Theme", EventAudio.AudioAction.Stop);
        Host.ApplicationFocus(true);
        Assert.Equal("Audio/Click2", Playing().Single().clip.name);

        // An empty name and an unknown path are each logged with their own message.
        Send("", EventAudio.AudioAction.Play);
        Send("No/Such/Event");
        Assert.Contains(Debug.Logs, l => l.Contains("Passed in audio event with no name"));
        Assert.Contains(Debug.Logs, l => l.Contains("No Audio Event Package for event No/Such/Event"));
    }
}
