// Stand-in for the Unity engine (Transform hierarchy with world pose through the parent chain, RectTransform): plain replacement written for MystMod's host; not the real code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NoCopy] internal Transform m_parent;
        [NoCopy] internal List<Transform> children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = (m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value).normalized;
        }
        /// <summary>
        /// World scale is the product of the local scales taken axis by axis, ignoring every
        /// rotation in the chain; Unity's lossyScale can differ from this under a rotated parent
        /// whose scale is not uniform.
        /// </summary>
        public Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent is null ? q : m_parent.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent is not null) p = m_parent.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Unscale(Vector3 v, Vector3 s) => new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.m_parent is not null) t = t.m_parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            for (Transform a = p; a is not null; a = a.m_parent)
                if (ReferenceEquals(a, this)) { StandIn.Log($"Error: cannot make '{name}' a child of itself or of its own child"); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_localScale = p is null ? ws : Unscale(ws, p.lossyScale);
            }
            GameObject go = m_go;
            bool scene = p is null ? go.inScene : p.m_go.inScene;
            if (scene != go.inScene) { if (!scene) Scene.Deactivate(go); Scene.SetScene(go, scene); }
            if (go.inScene) Scene.Refresh(go);
        }

        // Path of child names separated by '/'; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.m_go.m_name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }
    }

    // anchoredPosition is kept as the local x/y offset (anchors taken at the parent's pivot).
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => new Vector2(m_localPosition.x, m_localPosition.y); set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        /// <summary>
        /// Only stored: in this stub sizeDelta and the anchors neither size nor place anything,
        /// while in Unity they set the rect's size and its position within the parent.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
