// Stand-in for the Unity engine: SphereCollider.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 Center => center;
        /// <summary>
        /// Unlike Unity, negative scale is not made absolute here.
        /// </summary>
        internal override Vector3 HalfSize(Vector3 s, Quaternion q) { float r = radius * Math.Max(s.x, Math.Max(s.y, s.z)); return new Vector3(r, r, r); }
    }
}
