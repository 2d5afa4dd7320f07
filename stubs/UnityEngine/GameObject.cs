// Stand-in for the Unity engine, not Unity's code: GameObject with its components, activation,
// lookup by name and tag, cloning and destruction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [SerializeField] bool m_activeSelf = true;
        Transform m_transform;
        internal readonly List<Component> m_components = new List<Component>();

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { return m_activeSelf && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>A Transform subclass among the types (RectTransform) becomes the object's transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            m_transform = (Transform)Attach((Component)Activator.CreateInstance(transformType));
            Host.s_objects.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        Component Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_type) == null) AddComponent(req.m_type);
            Component c = Attach((Component)Activator.CreateInstance(type));
            if (activeInHierarchy && c is MonoBehaviour mb) Host.Awaken(mb);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_awoken)
            {
                if (mb.enabled && activeInHierarchy) Host.Send(mb, "OnDisable");
                Host.Send(mb, "OnDestroy");
            }
            c.m_destroyed = true;
            m_components.Remove(c);
        }

        Component GetComponent(Type t) { return m_components.FirstOrDefault(c => t.IsInstanceOfType(c)); }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T found) return found;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Depth first, this object first, active objects only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy) return new T[0];
            return Tree(true).SelectMany(go => go.m_components.OfType<T>()).ToArray();
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Host.ActiveChanged(this, was);
        }

        /// <summary>
        /// Only whole names are matched here. Unity also takes a path of names joined by slashes,
        /// which finds nothing in this stub unless some object bears that exact name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.s_objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return Host.s_objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
        }

        /// <summary>This object and those below it, depth first; less the parts switched off themselves when asked.</summary>
        internal IEnumerable<GameObject> Tree(bool skipSwitchedOff = false)
        {
            yield return this;
            foreach (Transform child in m_transform.m_children.ToArray())
                if (!skipSwitchedOff || child.gameObject.m_activeSelf)
                    foreach (GameObject go in child.gameObject.Tree(skipSwitchedOff))
                        yield return go;
        }

        internal void DestroyTree()
        {
            if (m_destroyed) return;
            List<KeyValuePair<GameObject, bool>> tree = Tree().Select(go => new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy)).ToList();
            foreach (KeyValuePair<GameObject, bool> entry in tree)
            {
                foreach (MonoBehaviour mb in entry.Key.m_components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!mb.m_awoken) continue;
                    if (entry.Value && mb.enabled) Host.Send(mb, "OnDisable");
                    Host.Send(mb, "OnDestroy");
                }
            }
            foreach (KeyValuePair<GameObject, bool> entry in tree)
            {
                entry.Key.m_destroyed = true;
                entry.Key.m_components.ForEach(c => c.m_destroyed = true);
                Host.s_objects.Remove(entry.Key);
            }
            // Detached once destroyed, so leaving a switched-off parent wakes nothing.
            m_transform.SetParent(null, false);
        }

        internal GameObject Clone()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneShell(null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component) CopySerializedFields(pair.Key, pair.Value, map);
            root.name = name + "(Clone)";
            root.m_transform.localPosition = m_transform.position;
            if (m_activeSelf) root.SetActive(true);
            return root;
        }

        GameObject CloneShell(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name, m_transform.GetType());
            copy.m_activeSelf = parent != null && m_activeSelf;
            copy.tag = tag;
            copy.layer = layer;
            copy.m_transform.SetParent(parent, false);
            map[this] = copy;
            map[m_transform] = copy.m_transform;
            foreach (Component c in m_components)
                if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in m_transform.m_children)
                child.gameObject.CloneShell(copy.m_transform, map);
            return copy;
        }
    }
}
