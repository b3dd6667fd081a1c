// Stand-in for the Unity engine (GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true, inScene;
        internal int m_layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }
        internal GameObject(string name, bool scene, Type transformType = null)
        {
            m_name = name ?? "";
            m_transform = (Transform)Scene.NewInstance(transformType ?? typeof(Transform));
            m_transform.m_go = this;
            components.Add(m_transform);
            if (scene) { inScene = true; Scene.objects.Add(this); }
        }

        public Transform transform => m_transform;
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (m_transform.m_parent is null || m_transform.m_parent.m_go.activeInHierarchy);
        public void SetActive(bool value) { if (m_active == value) return; m_active = value; if (inScene) Scene.Refresh(this); }
        /// <summary>
        /// Any int is stored here; Unity instead logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get => m_layer; set => m_layer = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                StandIn.Log($"Error: AddComponent asking for invalid type '{componentType}' on '{m_name}'");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return ReplaceTransform(componentType);
            // [RequireComponent] and [DisallowMultipleComponent] are not looked at, so nothing is
            // added alongside the new component and a second copy is always accepted; Unity adds
            // the required components first and refuses a second copy of a disallowed one.
            var c = (Component)Scene.NewInstance(componentType);
            c.m_go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && inScene) Scene.RefreshBehaviour(mb);
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, keeping place, pose and children.
        Transform ReplaceTransform(Type t)
        {
            Transform old = m_transform;
            if (t.IsInstanceOfType(old)) return old;
            var n = (Transform)Scene.NewInstance(t);
            n.m_go = this;
            n.m_localPosition = old.m_localPosition; n.m_localRotation = old.m_localRotation; n.m_localScale = old.m_localScale;
            n.m_parent = old.m_parent;
            n.children = old.children;
            foreach (Transform ch in n.children) ch.m_parent = n;
            if (n.m_parent is not null) { List<Transform> l = n.m_parent.children; l[l.IndexOf(old)] = n; }
            old.children = new List<Transform>();
            old.m_parent = null;
            old.m_destroyed = true;
            components[0] = n;
            m_transform = n;
            return n;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => Arr<T>(Search(typeof(T), 0, true, false));
        public T GetComponentInChildren<T>(bool includeInactive = false) => One<T>(Search(typeof(T), 1, includeInactive, true));
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Arr<T>(Search(typeof(T), 1, includeInactive, false));
        public T GetComponentInParent<T>(bool includeInactive = false) => One<T>(Search(typeof(T), 2, includeInactive, true));

        static T One<T>(List<Component> l) => l.Count > 0 ? (T)(object)l[0] : default;
        static T[] Arr<T>(List<Component> l) { var a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

        // dir: 0 this object, 1 this object and its descendants (depth first), 2 this object and its ancestors.
        internal List<Component> Search(Type t, int dir, bool includeInactive, bool first)
        {
            var r = new List<Component>();
            if (dir == 0) { foreach (Component c in components) if (t.IsInstanceOfType(c)) { r.Add(c); if (first) break; } }
            else if (dir == 1) { if (includeInactive || activeInHierarchy) Down(t, r, includeInactive, first); }
            else
                for (Transform p = m_transform; p is not null; p = p.m_parent)
                {
                    if (!includeInactive && !p.m_go.activeInHierarchy) continue;
                    foreach (Component c in p.m_go.components) if (t.IsInstanceOfType(c)) { r.Add(c); if (first) return r; }
                }
            return r;
        }

        bool Down(Type t, List<Component> into, bool includeInactive, bool first)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) { into.Add(c); if (first) return true; }
            foreach (Transform ch in m_transform.children)
                if ((includeInactive || ch.m_go.m_active) && ch.m_go.Down(t, into, includeInactive, first)) return true;
            return false;
        }

        // Searches the active scene objects by name; a name with '/' is a path from a root object.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in Scene.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (slash < 0) { if (go.m_name == path && (name[0] != '/' || go.m_transform.m_parent is null)) return go; continue; }
                if (go.m_transform.m_parent is not null || go.m_name != path.Substring(0, slash)) continue;
                Transform t = go.m_transform.Find(path.Substring(slash + 1));
                if (t is not null && t.m_go.activeInHierarchy) return t.m_go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NoCopy] internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.m_transform;
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) Scene.RefreshBehaviour(mb); }
        }
        public bool isActiveAndEnabled => m_enabled && m_go is not null && m_go.activeInHierarchy;
    }

    // Messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) are found by name on the subclass.
    public class MonoBehaviour : Behaviour
    {
        [NoCopy] internal bool awoken, started, enabledState;
        [NoCopy] MethodInfo[] msgs;
        internal MethodInfo[] Msgs => msgs ??= Scene.Messages(GetType());
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Scene.NewInstance(type);
            MethodInfo[] m = Scene.Messages(type);
            Scene.Send(so, m, Msg.Awake);
            Scene.Send(so, m, Msg.OnEnable);
            return so;
        }
    }
}
