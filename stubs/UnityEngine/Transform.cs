// Stand-in for the Unity engine, not Unity's code: the transform hierarchy. Position and scale are
// composed through the parents; rotation is only stored.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        [SerializeField] Vector3 m_localPosition;
        [SerializeField] Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// Kept apart from rotation and localRotation here; in Unity each euler property is the
        /// matching rotation seen another way.
        /// </summary>
        public Vector3 eulerAngles { get; set; }
        public Vector3 localEulerAngles { get; set; }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
            set { m_localPosition = m_parent == null ? value : Divide(value - m_parent.position, m_parent.lossyScale); }
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
        }

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        /// <summary>
        /// Only a direct child with that exact name matches; Unity's lookup also takes a
        /// slash-separated path.
        /// </summary>
        public Transform FindChild(string name) { return m_children.Find(c => c.name == name); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                m_localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            Host.ActiveChanged(gameObject, was);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_anchoredPosition, m_anchorMin, m_anchorMax, m_offsetMin, m_offsetMax;
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 offsetMin { get { return m_offsetMin; } set { m_offsetMin = value; } }
        public Vector2 offsetMax { get { return m_offsetMax; } set { m_offsetMax = value; } }
    }
}
