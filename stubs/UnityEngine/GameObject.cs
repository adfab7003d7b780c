// Stand-in for UnityEngine's GameObject (no engine here): the object tree, active flags, components and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool m_active = true;
        internal bool m_keep;
        internal readonly List<Component> m_components = new List<Component>();
        readonly Transform m_transform;

        public GameObject(string name)
        {
            this.name = name;
            m_transform = (Transform)Attach(new Transform(), false);
            Engine.s_roots.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (m_transform.m_parent is null || m_transform.m_parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Turning an object off only clears the flag here; Unity also calls OnDisable on its
        /// enabled behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = m_active;
            m_active = value;
            if (value && !was) Wake();
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (var go in Engine.Tree(this)) go.m_active = state;
            if (state) Wake();
        }

        // Awake for the behaviours in this subtree that have come alive.
        internal void Wake()
        {
            foreach (var go in Engine.Tree(this))
                foreach (var c in go.m_components.ToArray())
                    if (c is MonoBehaviour b) Engine.Wake(b);
        }

        internal Component Attach(Component c, bool wake)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.Register(b);
                if (wake) Engine.Wake(b);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Attach((Component)Activator.CreateInstance(componentType, true), true); }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var go in Engine.Tree(this))
                if (includeInactive || go.activeInHierarchy)
                    foreach (var c in go.m_components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // Active objects only; a name with '/' is a path matched against the end of the object's path.
        public static GameObject Find(string name)
        {
            foreach (var root in Engine.s_roots.ToArray())
            {
                var found = FindIn(root, name);
                if (found is not null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.m_active) return null;
            if (Matches(go, name)) return go;
            foreach (var child in go.m_transform.m_children)
            {
                var found = FindIn(child.gameObject, name);
                if (found is not null) return found;
            }
            return null;
        }

        static bool Matches(GameObject go, string name)
        {
            int slash = name.LastIndexOf('/');
            if (go.name != name.Substring(slash + 1)) return false;
            if (slash < 0) return true;
            string path = go.name;
            for (Transform p = go.m_transform.m_parent; p is not null; p = p.m_parent) path = p.gameObject.name + "/" + path;
            return name[0] == '/' ? path == name.Substring(1) : path == name || path.EndsWith("/" + name);
        }
    }
}
