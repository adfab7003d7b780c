// Stand-in for UnityEngine's Object (no engine here): name, Unity's null comparison, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return o is null || o.m_destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other) { return (other is null || other is Object) && this == (Object)other; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

        // Destruction happens at the end of the current frame (Engine.Frame).
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
        public static void DestroyObject(Object obj) { Engine.QueueDestroy(obj, 0f); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            Transform t = go.transform;
            while (t.m_parent is not null) t = t.m_parent;
            t.gameObject.m_keep = true;
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go is null)
            {
                Object copy = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(go, null, map);
            root.name = go.name + "(Clone)";
            Transform st = go.transform, rt = root.transform;
            rt.localPosition = position ?? st.position;
            rt.localRotation = rotation ?? st.rotation;
            rt.localScale = st.lossyScale;
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            root.Wake();
            return original is Component ? map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name);
            if (parent is not null)
            {
                dst.transform.SetParent(parent, false);
                dst.transform.localPosition = src.transform.localPosition;
                dst.transform.localRotation = src.transform.localRotation;
                dst.transform.localScale = src.transform.localScale;
            }
            dst.m_active = src.m_active;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.m_components)
                if (!(c is Transform)) map[c] = dst.Attach((Component)Activator.CreateInstance(c.GetType(), true), false);
            foreach (var child in src.transform.m_children.ToArray()) CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        // Public fields of the game's scripts; every field of the stand-in components (their state).
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of the game's scripts are skipped even when marked
                    // [SerializeField], which Unity's Instantiate copies. Values are copied by
                    // reference, so a list or plain class field is shared with the original, where
                    // Unity gives the clone its own copy. Public fields that Unity would not
                    // serialize are copied as well.
                    if (f.IsInitOnly || !(f.IsPublic || t.Assembly == typeof(Object).Assembly)) continue;
                    object v = f.GetValue(src);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    else if (v is Material mat && t == typeof(Renderer)) v = new Material(mat);
                    f.SetValue(dst, v);
                }
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }
    }
}
