// Stand-in for Unity's Transform and RectTransform: hierarchy, sibling order, local and world position,
// rotation and scale, and the RectTransform layout (anchors, pivot, sizeDelta, rect) as Unity computes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only World is defined here; Unity's Space also has Self.
    /// </summary>
    public enum Space { World }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = new Vector3(1, 1, 1);
        [NonSerialized] public bool hasChanged = true;

        internal virtual void CopyFrom(Transform other)
        {
            m_Parent = other.m_Parent;
            children = other.children;
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(other)] = this;
            foreach (var c in children) c.m_Parent = this;
        }

        public Transform parent { get { return m_Parent; } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position; var rot = rotation; var scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
                rotation = rot;
                position = pos;
            }
            hasChanged = true;
            Host.ActivityChanged(gameObject, was);
        }

        /// <summary>
        /// A root transform reports index 0 and ignores SetSiblingIndex in this stub. In Unity,
        /// root objects keep their own order in the scene, and these calls read and change it.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Math.Max(0, Math.Min(index, m_Parent.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
        internal virtual void SetLocalPosition(Vector3 v) { m_LocalPosition = v; }
        public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); hasChanged = true; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; hasChanged = true; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Multiply(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalRotation * Multiply(m_LocalScale, p) + localPosition;
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (v - localPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
        }

        internal static Vector3 Multiply(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        internal static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100, 100);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            m_AnchoredPosition = new Vector2(other.m_LocalPosition.x, other.m_LocalPosition.y) - AnchorReference();
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; Changed(); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; Changed(); } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; Changed(); } }
        /// <summary>
        /// sizeDelta has no getter in this stub, while Unity's can also be read.
        /// </summary>
        public Vector2 sizeDelta { set { m_SizeDelta = value; Changed(); } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; hasChanged = true; } }

        Rect ParentRect()
        {
            var p = m_Parent as RectTransform;
            return p == null ? new Rect(0, 0, 0, 0) : p.rect;
        }
        Vector2 Size()
        {
            var pr = ParentRect();
            return new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x), pr.height * (m_AnchorMax.y - m_AnchorMin.y)) + m_SizeDelta;
        }
        Vector2 AnchorReference()
        {
            var pr = ParentRect();
            return new Vector2(pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        public Rect rect
        {
            get
            {
                var size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            var r = AnchorReference() + m_AnchoredPosition;
            return new Vector3(r.x, r.y, m_LocalPosition.z);
        }
        internal override void SetLocalPosition(Vector3 v)
        {
            m_AnchoredPosition = new Vector2(v.x, v.y) - AnchorReference();
            m_LocalPosition = new Vector3(0, 0, v.z);
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y); }
            set
            {
                var d = value - offsetMin;
                m_SizeDelta -= d;
                m_AnchoredPosition += new Vector2(d.x * (1 - m_Pivot.x), d.y * (1 - m_Pivot.y));
                Changed();
            }
        }
        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + new Vector2(m_SizeDelta.x * (1 - m_Pivot.x), m_SizeDelta.y * (1 - m_Pivot.y)); }
            set
            {
                var d = value - offsetMax;
                m_SizeDelta += d;
                m_AnchoredPosition += new Vector2(d.x * m_Pivot.x, d.y * m_Pivot.y);
                Changed();
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect();
            if (axis == Axis.Horizontal) m_SizeDelta.x = size - pr.width * (m_AnchorMax.x - m_AnchorMin.x);
            else m_SizeDelta.y = size - pr.height * (m_AnchorMax.y - m_AnchorMin.y);
            Changed();
        }

        void Changed()
        {
            hasChanged = true;
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            foreach (var b in gameObject.GetComponentsInChildren<MonoBehaviour>()) Host.Call(b, "OnRectTransformDimensionsChange");
        }
    }
}
