// Stand-in for the Unity engine: CharacterController (an upright capsule moved by Move, stopped by solid colliders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public bool detectCollisions = true;
        bool m_Grounded;
        Vector3 m_Velocity;
        CollisionFlags m_Flags;

        public bool isGrounded => m_Grounded;
        public Vector3 velocity => m_Velocity;
        public CollisionFlags collisionFlags => m_Flags;

        internal override Vector3 Center => center;
        internal override Vector3 HalfSize(Vector3 s, Quaternion q)
        {
            float r = radius * Math.Max(s.x, s.z);
            return new Vector3(r, Math.Max(r, height * 0.5f * s.y), r);
        }

        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            var hits = new List<(Collider, Vector3)>();
            Vector3 done = Physics.Sweep(bounds, motion, c => Under(c.transform, t) || c is CharacterController cc && !cc.detectCollisions, hits, out m_Flags);
            t.position += done;
            m_Grounded = (m_Flags & CollisionFlags.Below) != 0;
            m_Velocity = Time.deltaTime > 0f ? done / Time.deltaTime : Vector3.zero;
            Bounds now = bounds;
            foreach (var (c, n) in hits)
                if (this && c) gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(this, c, c.bounds.ClosestPoint(now.center), n, motion), SendMessageOptions.DontRequireReceiver);
            return m_Flags;
        }
    }
}
