// Stand-in for the Unity engine: Rigidbody (velocity, gravity and forces; comes to rest on solid colliders below).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode);
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            Vector3 move = velocity * dt;
            // The solid colliders that belong to this body move as one box.
            Bounds? box = null;
            foreach (var c in Physics.Colliders())
                if (!c.isTrigger && c.attachedRigidbody == this)
                {
                    Bounds b = c.bounds;
                    if (box.HasValue) { var u = box.Value; u.Encapsulate(b); box = u; } else box = b;
                }
            if (box.HasValue)
            {
                Vector3 done = Physics.Sweep(box.Value, move, c => c.attachedRigidbody == this, null, out var flags);
                // Any contact below stops all linear and angular motion, sideways too, and each
                // blocked axis then zeroes its velocity part; in Unity, sideways motion after
                // contact depends on friction and bounce instead.
                if ((flags & CollisionFlags.Below) != 0) { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
                for (int i = 0; i < 3; i++) if (done[i] != move[i]) velocity[i] = 0f;
                move = done;
            }
            Transform t = transform;
            t.position += move;
            if (angularVelocity.sqrMagnitude > 0f)
                t.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity) * t.rotation;
        }
    }
}
