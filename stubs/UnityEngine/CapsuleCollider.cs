// Stand-in for the Unity engine: CapsuleCollider (direction 0 = x, 1 = y, 2 = z).
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 Center => center;
        internal override Vector3 HalfSize(Vector3 s, Quaternion q)
        {
            float r = radius * (direction == 0 ? Math.Max(s.y, s.z) : direction == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y));
            var e = new Vector3(r, r, r);
            e[direction] = Math.Max(r, height * 0.5f * s[direction]);
            return Turned(e, q);
        }
    }
}
