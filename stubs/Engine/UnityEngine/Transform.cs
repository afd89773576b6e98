// Stand-in for UnityEngine.Transform: the hierarchy, local position and scale (no rotation), child lookups by path.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return m_parent; }
            // Setting the parent keeps localPosition and localScale, so the world position moves
            // with the new parent; Unity's parent setter keeps the world position instead.
            set { SetParentRaw(value); }
        }

        internal void SetParentRaw(Transform value)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = value;
            if (value != null)
            {
                value.m_children.Add(this);
            }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_children.ToArray())
            {
                child.SetParentRaw(null);
            }
        }

        public void Translate(Vector3 translation)
        {
            localPosition = localPosition + translation;
        }

        /// <summary>
        /// This is private here; Unity's lossyScale is public.
        /// </summary>
        Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform t = m_parent; t != null; t = t.m_parent)
                {
                    s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z);
                }
                return s;
            }
        }

        /// <summary>
        /// This is read-only and built from the parents' positions and scales alone; Unity's
        /// position can be set and includes the parents' rotations.
        /// </summary>
        public Vector3 position
        {
            get
            {
                if (m_parent == null)
                {
                    return localPosition;
                }
                Vector3 p = m_parent.position, s = m_parent.lossyScale;
                return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
            }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = position, s = lossyScale;
            return new Vector3(Div(point.x - p.x, s.x), Div(point.y - p.y, s.y), Div(point.z - p.z, s.z));
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 p = position, s = lossyScale;
                Matrix4x4 m = Matrix4x4.identity;
                m.m00 = Div(1f, s.x);
                m.m11 = Div(1f, s.y);
                m.m22 = Div(1f, s.z);
                m.m03 = -Div(p.x, s.x);
                m.m13 = -Div(p.y, s.y);
                m.m23 = -Div(p.z, s.z);
                return m;
            }
        }

        /// <summary>
        /// Under a blank-backed object this makes a missing child, where Unity's Find gives null.
        /// </summary>
        public Transform Find(string name)
        {
            return FindChild(name);
        }

        // A relative slash path; under a blank-backed object a missing child is made as a blank placeholder.
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = t.Child(part);
                if (next == null)
                {
                    if (!t.gameObject.m_blankBacked)
                    {
                        return null;
                    }
                    next = Placeholders.MakeChild(t.gameObject, part).transform;
                }
                t = next;
            }
            return t;
        }

        internal Transform FindExisting(string[] parts, int from)
        {
            Transform t = this;
            for (int i = from; i < parts.Length && t != null; i++)
            {
                t = t.Child(parts[i]);
            }
            return t;
        }

        internal Transform Child(string childName)
        {
            foreach (Transform child in m_children)
            {
                if (child.name == childName && !child.m_destroyed)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
