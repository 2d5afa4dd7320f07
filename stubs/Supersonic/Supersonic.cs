// Stand-in for the Supersonic ad SDK: an ad service is not rebuilt. No ad is shown; the agent answers
// through SupersonicEvents' events, one a frame, as the SDK would. Its public settings let a test make
// it offer no video, fail its init or have the user close the video early.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Supersonic
{
    static Supersonic s_agent;
    static Supersonic() { Host.SceneReset += () => s_agent = null; }
    public static Supersonic Agent { get { return s_agent ?? (s_agent = new Supersonic()); } }

    /// <summary>Setting: no video is ever available.</summary>
    public bool offerNoVideo;
    /// <summary>Setting: a non-zero code makes initRewardedVideo fail with it.</summary>
    public int initFailCode;
    public string initFailDescription = string.Empty;
    /// <summary>Setting: the user closes each video before it ends, so it is not rewarded.</summary>
    public bool closeBeforeEnd;

    public bool started { get; private set; }
    public bool paused { get; private set; }
    public int initCalls { get; private set; }
    bool m_available;

    public void start() { started = true; }
    public void onPause() { paused = true; }
    public void onResume() { paused = false; }

    public void initRewardedVideo(string appKey, string userId)
    {
        initCalls++;
        if (initFailCode != 0)
        {
            SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoInitFailEvent, new SupersonicError(initFailCode, initFailDescription)));
            return;
        }
        SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoInitSuccessEvent));
        SetAvailable(!offerNoVideo);
    }

    /// <summary>Opened, start, end, rewarded and closed over the next frames (end and rewarded left out when
    /// closed early), then a video is available again.</summary>
    public void showRewardedVideo()
    {
        if (!m_available) return;
        SetAvailable(false);
        SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoAdOpenedEvent));
        SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onVideoStartEvent));
        if (!closeBeforeEnd)
        {
            SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onVideoEndEvent));
            SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoAdRewardedEvent, new SupersonicPlacement()));
        }
        SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoAdClosedEvent));
        SetAvailable(!offerNoVideo);
    }

    void SetAvailable(bool available)
    {
        m_available = available;
        SupersonicEvents.Queue(() => SupersonicEvents.Raise(SupersonicEvents.onVideoAvailabilityChangedEvent, available));
    }
}

public class SupersonicError
{
    readonly int m_code;
    readonly string m_description;
    public SupersonicError(int code, string description) { m_code = code; m_description = description; }
    public int getErrorCode() { return m_code; }
    public string getDescription() { return m_description; }
}

public class SupersonicPlacement { }

/// <summary>Raises the agent's answers to the subscribers, one each frame.</summary>
public class SupersonicEvents : MonoBehaviour
{
    static readonly Queue<Action> s_pending = new Queue<Action>();
    static SupersonicEvents()
    {
        Host.SceneReset += () =>
        {
            s_pending.Clear();
            onRewardedVideoInitSuccessEvent = null; onRewardedVideoInitFailEvent = null;
            onRewardedVideoAdOpenedEvent = null; onRewardedVideoAdClosedEvent = null;
            onRewardedVideoAdRewardedEvent = null; onVideoAvailabilityChangedEvent = null;
            onVideoStartEvent = null; onVideoEndEvent = null;
        };
    }

    public static Action onRewardedVideoInitSuccessEvent;
    public static Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static Action<bool> onVideoAvailabilityChangedEvent;
    public static Action onVideoStartEvent;
    public static Action onVideoEndEvent;

    internal static void Queue(Action raise) { s_pending.Enqueue(raise); }
    internal static void Raise(Action e) { if (e != null) e(); }
    internal static void Raise<T>(Action<T> e, T value) { if (e != null) e(value); }

    void Update()
    {
        if (s_pending.Count > 0) s_pending.Dequeue()();
    }
}
