// Stand-in for the Unity engine's UI, not Unity's code: UnityEvent, and the uGUI Button, Text and
// RawImage that the message popup uses. Button.Click is the host's way to press a button.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> m_calls = new List<UnityAction>();
        List<UnityAction> Calls { get { return m_calls ?? (m_calls = new List<UnityAction>()); } }
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveAllListeners() { Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in Calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }

        [SerializeField] ButtonClickedEvent m_onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_onClick; } }

        /// <summary>Host: a click, heard only while the button is active and enabled.</summary>
        public void Click() { if (isActiveAndEnabled) m_onClick.Invoke(); }
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}
