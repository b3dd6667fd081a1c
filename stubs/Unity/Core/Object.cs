// Stand-in for the Unity engine (Object, the scene registry, messages, Instantiate deep copy, Destroy): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    // Fields the object model manages itself: never copied by Instantiate.
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoCopyAttribute : Attribute { }

    public class Object
    {
        static int s_nextId;
        [NoCopy] internal int m_id = NextId();
        [NoCopy] internal bool m_destroyed;
        [NoCopy] internal string m_name = "";
        internal static int NextId() => Interlocked.Increment(ref s_nextId);

        public string name
        {
            get => this is Component c && c.m_go is not null ? c.m_go.m_name : m_name;
            set { if (this is Component c && c.m_go is not null) c.m_go.m_name = value; else m_name = value; }
        }
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && m_destroyed;
        public override string ToString() => m_destroyed ? "null" : $"{name} ({GetType().FullName})";

        static bool Dead(Object o) => o is null || o.m_destroyed;
        public static implicit operator bool(Object exists) => !Dead(exists);
        public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Scene.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Scene.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Scene.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Scene.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Scene.Instantiate(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            // Outside a frame, a zero delay destroys at once, so the object tests as dead on the
            // next line. Unity always waits until the end of the current frame's update loop, and
            // until then the object still tests as alive.
            if (t <= 0f && !Scene.inTick) Scene.DestroyNow(obj);
            else Scene.pending.Add((obj, Time.preciseTime + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) => Scene.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        public static Object FindObjectOfType(Type type) { var l = Scene.FindAll(type, true); return l.Count > 0 ? l[0] : null; }
        public static Object[] FindObjectsOfType(Type type) => Scene.FindAll(type, false).ToArray();
    }

    /// <summary>
    /// Only these eight messages are ever sent; Unity also sends others, such as OnApplicationQuit,
    /// OnValidate and the physics and collision messages.
    /// </summary>
    internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy }

    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double due)> pending = new List<(Object, double)>();
        internal static bool inTick;
        static readonly List<MonoBehaviour> frame = new List<MonoBehaviour>();
        static readonly string[] msgNames = Enum.GetNames(typeof(Msg));
        static readonly ConcurrentDictionary<Type, MethodInfo[]> msgCache = new ConcurrentDictionary<Type, MethodInfo[]>();
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly ConcurrentDictionary<Type, bool> deepCache = new ConcurrentDictionary<Type, bool>();

        // ---- messages ----
        internal static MethodInfo[] Messages(Type type) => msgCache.GetOrAdd(type, t =>
        {
            var r = new MethodInfo[msgNames.Length];
            for (int i = 0; i < r.Length; i++)
                for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(ScriptableObject) && b != typeof(Object); b = b.BaseType)
                {
                    MethodInfo m = b.GetMethod(msgNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m != null) { r[i] = m; break; }
                }
            return r;
        });

        internal static void Send(Object target, MethodInfo[] msgs, Msg msg)
        {
            MethodInfo m = msgs[(int)msg];
            if (m == null) return;
            // A Start written as an IEnumerator only has its iterator created here, so its body
            // never runs; Unity runs such a Start as a coroutine.
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { StandIn.Log($"Exception in {target.GetType().Name}.{m.Name} on '{target.name}': {e.InnerException}"); }
        }
        static void Send(MonoBehaviour mb, Msg msg) => Send(mb, mb.Msgs, msg);

        // ---- activation ----
        internal static void Refresh(GameObject go) { if (go.inScene && go.activeInHierarchy) Activate(go); else Deactivate(go); }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.m_destroyed || !go.inScene || !go.activeInHierarchy) return;
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            }
            foreach (Transform ch in go.m_transform.children.ToArray())
            {
                if (go.m_destroyed || !go.inScene || !go.activeInHierarchy) return;
                if (ch.m_go.m_active) Activate(ch.m_go); else Deactivate(ch.m_go);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabledState) { mb.enabledState = false; Send(mb, Msg.OnDisable); }
            foreach (Transform ch in go.m_transform.children.ToArray()) Deactivate(ch.m_go);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.m_go;
            bool live = !mb.m_destroyed && go is not null && go.inScene && go.activeInHierarchy;
            if (live && !mb.awoken) { mb.awoken = true; Send(mb, Msg.Awake); live = !mb.m_destroyed && go.inScene && go.activeInHierarchy; }
            if (live && mb.m_enabled) { if (!mb.enabledState) { mb.enabledState = true; Send(mb, Msg.OnEnable); } }
            else if (mb.enabledState) { mb.enabledState = false; Send(mb, Msg.OnDisable); }
        }

        internal static void SetScene(GameObject go, bool scene)
        {
            if (go.inScene != scene) { go.inScene = scene; if (scene) objects.Add(go); else objects.Remove(go); }
            foreach (Transform ch in go.m_transform.children) SetScene(ch.m_go, scene);
        }

        // ---- frame ----
        static bool Live(MonoBehaviour mb) => mb.enabledState && !mb.m_destroyed;

        internal static void RunFrame()
        {
            frame.Clear();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is MonoBehaviour mb) frame.Add(mb);
            foreach (MonoBehaviour mb in frame) if (Live(mb) && !mb.started) { mb.started = true; Send(mb, Msg.Start); }
            // FixedUpdate runs exactly once per frame here, just before Update; Unity runs it on
            // its own fixed timestep, which can be zero or several times in one frame.
            Phase(Msg.FixedUpdate); Phase(Msg.Update); Phase(Msg.LateUpdate);
            frame.Clear();
        }

        static void Phase(Msg msg)
        {
            for (int i = 0; i < frame.Count; i++)
            {
                MonoBehaviour mb = frame[i];
                if (!Live(mb)) continue;
                if (!mb.started) { mb.started = true; Send(mb, Msg.Start); if (!Live(mb)) continue; }
                Send(mb, msg);
            }
        }

        // ---- destroy ----
        internal static void ProcessPendingDestroys()
        {
            double now = Time.preciseTime + 1e-6;
            List<(Object obj, double due)> due = pending.FindAll(p => p.due <= now);
            pending.RemoveAll(p => p.due <= now);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform tr: StandIn.Log($"Error: Can't destroy Transform component of '{tr.name}'; destroy the GameObject instead."); break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.enabledState) { mb.enabledState = false; Send(mb, Msg.OnDisable); }
                        if (mb.awoken) Send(mb, Msg.OnDestroy);
                    }
                    c.m_destroyed = true;
                    c.m_go?.components.Remove(c);
                    break;
                default:
                    if (o is ScriptableObject) { MethodInfo[] m = Messages(o.GetType()); Send(o, m, Msg.OnDisable); Send(o, m, Msg.OnDestroy); }
                    o.m_destroyed = true;
                    break;
            }
        }

        static void Collect(GameObject go, List<GameObject> into) { into.Add(go); foreach (Transform ch in go.m_transform.children) Collect(ch.m_go, into); }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            if (go.inScene)
            {
                Deactivate(go);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.m_destroyed) Send(mb, Msg.OnDestroy);
            }
            bool removed = false;
            foreach (GameObject g in all)
            {
                g.m_destroyed = true;
                foreach (Component c in g.components) c.m_destroyed = true;
                if (g.inScene) { g.inScene = false; removed = true; }
            }
            if (removed) objects.RemoveAll(g => g.m_destroyed);
            Transform t = go.m_transform, p = t.m_parent;
            if (p is not null) { p.children.Remove(t); t.m_parent = null; }
        }

        // ---- search ----
        internal static List<Object> FindAll(Type type, bool first)
        {
            var r = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { r.Add(go); if (first) return r; }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) { r.Add(c); if (first) return r; }
            }
            return r;
        }

        // ---- instantiate / deep copy ----
        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException)
            {
                object o = RuntimeHelpers.GetUninitializedObject(t);
                if (o is Object u) { u.m_id = Object.NextId(); u.m_name = ""; }
                return o;
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            bool toScene = parent is null || parent.m_go.inScene;
            switch (original)
            {
                case GameObject go:
                    return Clone(go, go.m_name + "(Clone)", parent, worldStays, pos, rot, toScene, out _);
                case Component c:
                    Clone(c.m_go, c.m_go.m_name + "(Clone)", parent, worldStays, pos, rot, toScene, out Dictionary<object, object> map);
                    return (Object)map[c];
                default:
                    Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                    copy.m_id = Object.NextId();
                    copy.m_name = original.m_name + "(Clone)";
                    CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy });
                    return copy;
            }
        }

        internal static GameObject Clone(GameObject src, string name, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, bool toScene, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneNode(src, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            root.m_name = name;
            Transform t = root.m_transform, st = src.m_transform;
            if (parent is null) { t.m_localPosition = st.position; t.m_localRotation = st.rotation; }
            else
            {
                t.m_parent = parent;
                parent.children.Add(t);
                if (worldStays) { t.position = st.position; t.rotation = st.rotation; }
            }
            if (pos.HasValue) t.position = pos.Value;
            if (rot.HasValue) t.rotation = rot.Value;
            if (toScene) { SetScene(root, true); Refresh(root); }
            return root;
        }

        static GameObject CloneNode(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.m_name, false, src.m_transform.GetType()) { m_active = src.m_active, m_layer = src.m_layer };
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            pairs.Add((src.m_transform, go.m_transform));
            for (int i = 1; i < src.components.Count; i++)
            {
                Component oc = src.components[i], nc = (Component)NewInstance(oc.GetType());
                nc.m_go = go;
                go.components.Add(nc);
                map[oc] = nc;
                pairs.Add((oc, nc));
            }
            foreach (Transform ch in src.m_transform.children)
            {
                GameObject cg = CloneNode(ch.m_go, map, pairs);
                cg.m_transform.m_parent = go.m_transform;
                go.m_transform.children.Add(cg.m_transform);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var r = new List<FieldInfo>();
            for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NoCopyAttribute), false)) r.Add(f);
            return r.ToArray();
        });

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Every instance field not marked NoCopy is copied, private and [NonSerialized] ones
            // included. Unity's Instantiate carries over only serialized fields, so in its clones
            // the other fields keep the values a fresh instance gets.
            foreach (FieldInfo f in Fields(from.GetType()))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) // Unity does not carry runtime subscriptions over
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsPointer;

        static bool NeedsDeep(Type type) => deepCache.GetOrAdd(type, t =>
        {
            foreach (FieldInfo f in Fields(t))
            {
                Type ft = f.FieldType;
                if (Plain(ft) || (ft.IsValueType && ft != t && !NeedsDeep(ft))) continue;
                return true;
            }
            return false;
        });

        // A copy of a field value: references into the copied tree are remapped, arrays/lists/dictionaries/sets and
        // [Serializable] plain classes and structs are copied, anything else (outside objects, delegates, types) is shared.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : uo;
            Type t = v.GetType();
            if (Plain(t) || v is Delegate || v is MemberInfo) return v;
            if (t.IsValueType)
            {
                if (!NeedsDeep(t)) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, box, map);
                return box;
            }
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                Type et = t.GetElementType();
                Array c = Array.CreateInstance(et, a.Length);
                map[v] = c;
                if (Plain(et) || (et.IsValueType && !NeedsDeep(et))) Array.Copy(a, c, a.Length);
                else for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (t.IsGenericType)
            {
                Type g = t.GetGenericTypeDefinition();
                if (g == typeof(List<>))
                {
                    var src = (IList)v;
                    var c = (IList)Activator.CreateInstance(t, src.Count);
                    map[v] = c;
                    foreach (object e in src) c.Add(CopyValue(e, map));
                    return c;
                }
                // Dictionaries and hash sets are copied entry by entry; Unity does not serialize
                // them, so its clones do not get their contents.
                if (g == typeof(Dictionary<,>))
                {
                    var c = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
                    map[v] = c;
                    foreach (DictionaryEntry e in (IDictionary)v) c.Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
                    return c;
                }
                if (g == typeof(HashSet<>))
                {
                    object c = Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
                    map[v] = c;
                    MethodInfo add = t.GetMethod("Add");
                    foreach (object e in (IEnumerable)v) add.Invoke(c, new[] { CopyValue(e, map) });
                    return c;
                }
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object c = RuntimeHelpers.GetUninitializedObject(t);
                // Recording the copy in the map means two fields that point at one plain object
                // end up pointing at one copy. Unity's serialization, short of
                // [SerializeReference], gives each field its own copy.
                map[v] = c;
                CopyFields(v, c, map);
                return c;
            }
            return v;
        }
    }
}
