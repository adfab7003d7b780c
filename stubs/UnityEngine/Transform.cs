// Stand-in for UnityEngine's Transform (no engine here): parent/children and local/world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_position;
        Quaternion m_rotation = Quaternion.identity;
        Vector3 m_scale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return m_position; } set { m_position = value; } }
        public Quaternion localRotation { get { return m_rotation; } set { m_rotation = value; } }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }

        public Vector3 position
        {
            get { return m_parent is null ? m_position : m_parent.TransformPoint(m_position); }
            set { m_position = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent is null ? m_rotation : m_parent.rotation * m_rotation; }
            set { m_rotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Internal here, though public in Unity.
        /// </summary>
        internal Vector3 lossyScale { get { return m_parent is null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

        public void Rotate(Vector3 eulers) { m_rotation = m_rotation * Quaternion.Euler(eulers); }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_position + m_rotation * Vector3.Scale(m_scale, p);
            return m_parent is null ? v : m_parent.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent is not null) p = m_parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_rotation) * (p - m_position), m_scale);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public int childCount { get { return m_children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return m_children[index]; }

        // Setting parent keeps the world position, rotation and scale, as in Unity.
        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

        /// <summary>
        /// Internal here, so game code can set a parent only through the parent property; Unity
        /// makes SetParent public.
        /// </summary>
        internal void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Detach();
            m_parent = p;
            if (p is null) Engine.s_roots.Add(gameObject); else p.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_scale = Divide(ws, p is null ? Vector3.one : p.lossyScale);
            }
            gameObject.Wake();
        }

        internal void Detach()
        {
            if (m_parent is null) Engine.RemoveRef(Engine.s_roots, gameObject);
            else Engine.RemoveRef(m_parent.m_children, this);
            m_parent = null;
        }
    }
}
