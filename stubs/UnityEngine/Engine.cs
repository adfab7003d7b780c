// Stand-in for the Unity player loop (no engine here): the driver host/ and tests use to register and load scenes,
// order scripts and run frames; the rest of the stand-in calls its internal helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();
        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_pendingAwake = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> s_destroy = new List<(Object, float)>();
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        static int s_building;

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        // Destroys every root not kept by DontDestroyOnLoad, then builds the scene; Awake runs once it is built.
        public static void LoadSceneNow(string name)
        {
            if (!s_scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered."); return; }
            foreach (var root in s_roots.ToArray()) if (!root.m_keep) DestroyNow(root);
            Application.loadedLevelName = name;
            s_building++;
            try { build(); }
            finally { s_building--; }
            var pending = s_pendingAwake.ToArray();
            s_pendingAwake.Clear();
            foreach (var b in pending) Wake(b);
        }

        public static void SetExecutionOrder(Type t, int order) { s_order[t] = order; }

        /// <summary>
        /// Only Start, Update and OnGUI are sent, with OnGUI sent once a frame; Unity also sends
        /// FixedUpdate and LateUpdate, and calls OnGUI for each GUI event.
        /// </summary>
        public static void Frame()
        {
            Input.NextFrame();
            // A stable sort: equal orders keep creation order.
            var list = s_behaviours.Where(b => b.m_awoken).OrderBy(b => Order(b.GetType())).ToList();
            foreach (var b in list) if (Runs(b) && !b.m_started) { b.m_started = true; Send(b, "Start"); }
            foreach (var b in list) if (Runs(b) && b.m_started) Send(b, "Update");
            foreach (var b in list) if (Runs(b) && b.m_started) Send(b, "OnGUI");
            var due = s_destroy.Where(d => d.due <= Time.time).ToList();
            s_destroy.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
            if (Application.s_pendingLevel != null)
            {
                string level = Application.s_pendingLevel;
                Application.s_pendingLevel = null;
                LoadSceneNow(level);
            }
            Time.frameCount++;
            Time.time += Time.deltaTime;
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var root in s_roots) list.AddRange(Tree(root));
            return list;
        }

        internal static List<GameObject> Tree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) foreach (var child in list[i].transform.m_children) list.Add(child.gameObject);
            return list;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static void Register(MonoBehaviour b) { s_behaviours.Add(b); }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.m_awoken || b.m_destroyed || !b.gameObject.activeInHierarchy) return;
            if (s_building > 0) { s_pendingAwake.Add(b); return; }
            b.m_awoken = true;
            Send(b, "Awake");
        }

        internal static void QueueDestroy(Object obj, float t) { if (!(obj is null)) s_destroy.Add((obj, Time.time + t)); }

        /// <summary>
        /// No OnDisable or OnDestroy is sent here, though Unity sends both to destroyed behaviours.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.Detach();
                foreach (var g in Tree(go))
                {
                    g.m_destroyed = true;
                    foreach (var c in g.m_components) c.m_destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored, whereas Unity logs an error.
                if (c is Transform) return;
                RemoveRef(c.gameObject.m_components, c);
                c.m_destroyed = true;
            }
            else obj.m_destroyed = true;
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        static bool Runs(MonoBehaviour b) { return !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static int Order(Type t)
        {
            for (; t != null; t = t.BaseType) if (s_order.TryGetValue(t, out int order)) return order;
            return 0;
        }

        // The most-derived parameterless instance method of that name, of any access, as Unity calls it.
        static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!s_messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_messages[(type, message)] = m;
            }
            // A Start that returns IEnumerator is invoked, but its enumerator is never stepped, so
            // none of its body runs; Unity runs it as a coroutine.
            if (m == null) return;
            // As in Unity, an exception in a message is logged and the frame goes on.
            try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Console.Error.WriteLine(e); }
        }
    }
}
