// Stand-in for the Unity engine: Collider, the base of the plain physics shapes (world bounds are axis-aligned boxes).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb) return rb; }
                return null;
            }
        }

        // World box: the shape's center and half size, scaled by the world scale and turned by the rotation.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = t.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Bounds(t.position + t.rotation * Vector3.Scale(Center, s), 2f * HalfSize(s, t.rotation));
            }
        }

        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 HalfSize(Vector3 scale, Quaternion rot) => Vector3.zero;

        // Half size of the axis-aligned box around a box of half size e turned by q.
        internal static Vector3 Turned(Vector3 e, Quaternion q)
        {
            Vector3 a = q * new Vector3(e.x, 0, 0), b = q * new Vector3(0, e.y, 0), c = q * new Vector3(0, 0, e.z);
            return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }

        internal static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }
    }
}
