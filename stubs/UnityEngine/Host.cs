// Stand-in for the Unity engine, not Unity's code. Host is the part a test or the example drives in the
// engine's place (not a Unity API): it steps frames, runs the script messages, coroutines and Invoke
// calls, raises application focus and pause, and resets the scene with its static state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> s_invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        internal static int s_phase;

        /// <summary>Exceptions thrown by scripts: logged and kept here, and the frame goes on, as in the engine.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Raised by ResetScene so that stand-ins can drop their static state.</summary>
        public static event Action SceneReset;

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke calls, then end-of-frame coroutines.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    Send(mb, "Start");
                }
            }
            // Only Start and Update are sent each frame; LateUpdate and FixedUpdate are never
            // called here, unlike Unity.
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed) Send(mb, "Update");
            foreach (AudioSource source in s_objects.ToArray().SelectMany(go => go.m_components.OfType<AudioSource>()).ToArray())
                source.Advance(deltaTime);
            ResumeCoroutines(false);
            foreach (var due in s_invokes.Where(i => i.Key <= Time.time).ToArray())
            {
                s_invokes.Remove(due);
                if (due.Value.Key) Send(due.Value.Key, due.Value.Value);
            }
            ResumeCoroutines(true);
        }

        /// <summary>Steps frames until the given game time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds - deltaTime * 0.5f;
            do Step(deltaTime); while (Time.time < end);
        }

        public static void ApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }
        public static void ApplicationPause(bool pause) { Broadcast("OnApplicationPause", pause); }

        static void Broadcast(string message, bool value)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.isActiveAndEnabled) Send(mb, message, value);
        }

        /// <summary>Destroys every object without messages and clears the engine's static state.</summary>
        public static void ResetScene()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                go.m_components.ForEach(c => c.m_destroyed = true);
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Debug.Reset();
            PlayerPrefs.Reset();
            Application.isEditor = false;
            if (SceneReset != null) SceneReset();
        }

        static MonoBehaviour[] Behaviours()
        {
            return s_objects.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToArray();
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was) return;
            // The objects whose activeInHierarchy follows go's.
            foreach (GameObject child in go.Tree(true))
            {
                foreach (MonoBehaviour mb in child.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.m_destroyed) continue;
                    if (now) Awaken(mb);
                    else if (mb.m_awoken && mb.enabled) Send(mb, "OnDisable");
                }
            }
        }

        /// <summary>Calls the named message on the script if it declares one, whatever its access.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = Find(mb.GetType(), message, args.Length);
            if (method == null) return;
            // The method's return value is dropped, so a Start or other message written as an
            // IEnumerator never runs its body here, unlike Unity, which starts it as a coroutine.
            try { method.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo Find(Type type, string name, int arity)
        {
            string key = type.FullName + "." + name + "/" + arity;
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arity);
            return s_methods[key] = found;
        }

        internal static void Invoke(MonoBehaviour mb, string name, float delay)
        {
            s_invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + delay, new KeyValuePair<MonoBehaviour, string>(mb, name)));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            s_coroutines.Add(c);
            c.MoveNext();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines)
                if (c.m_owner == owner) c.m_done = true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            s_phase++;
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy)) c.m_done = true;
                if (c.m_done) s_coroutines.Remove(c);
                else if (c.Ready(endOfFrame)) c.MoveNext();
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        readonly IEnumerator m_routine;
        internal bool m_done;
        object m_wait;
        int m_frame, m_phase;
        float m_until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; }

        internal void MoveNext()
        {
            try
            {
                if (!m_routine.MoveNext()) { m_done = true; return; }
            }
            catch (Exception e)
            {
                m_done = true;
                Debug.LogException(e);
                return;
            }
            m_wait = m_routine.Current;
            if (m_wait is IEnumerator nested) m_wait = m_owner.StartCoroutine(nested);
            if (m_wait is WaitForSeconds w) m_until = Time.time + w.m_seconds;
            m_frame = Time.frameCount;
            m_phase = Host.s_phase;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_wait is WaitForEndOfFrame) return endOfFrame && Host.s_phase > m_phase;
            if (endOfFrame) return false;
            if (m_wait is WaitForSeconds) return Time.time >= m_until;
            if (m_wait is Coroutine c) return c.m_done;
            if (m_wait is AsyncOperation op) return op.isDone;
            if (m_wait is WWW www) return www.isDone;
            return Time.frameCount > m_frame;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
