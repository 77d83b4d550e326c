// Stand-in for the Unity engine: Transform (local/world position, rotation, scale and the hierarchy).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Mul(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        /// <summary>
        /// Walks a copy taken at the call, so reparenting children during the loop doesn't change
        /// it; Unity reads the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.m_Children.FirstOrDefault(c => c.gameObject.m_Name == part)) == null) return null;
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (!Reparent(p)) return;
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                m_LocalScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            gameObject.Refresh();
        }

        // Moves this under p keeping local values; no life-cycle calls.
        internal bool Reparent(Transform p)
        {
            for (var t = p; t != null; t = t.m_Parent) if (ReferenceEquals(t, this)) return false;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            return true;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalRotation * Mul(m_LocalScale, p) + m_LocalPosition;
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) { Turn(Quaternion.Euler(eulers), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }
        void Turn(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
    }
}
