// Stand-in for the Unity engine: Physics (queries against collider bounds, trigger messages, the fixed step).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        const float Eps = 1e-4f, Skin = 0.01f;
        // Trigger pairs that overlapped at the last step, by the pair's instance ids.
        static Dictionary<long, Collider[]> s_Touching = new Dictionary<long, Collider[]>();

        // Enabled colliders on live, active objects.
        internal static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();

        static bool Wanted(Collider c, int layerMask, QueryTriggerInteraction q) =>
            (layerMask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);

        // Hits nearest first. As in Unity, a collider whose box holds the origin is not hit.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (var c in Colliders())
            {
                if (!Wanted(c, layerMask, queryTriggerInteraction)) continue;
                Bounds b = c.bounds;
                if (Inside(ray.origin, b) || !b.IntersectRay(ray, out float d) || d > maxDistance) continue;
                Vector3 p = ray.GetPoint(d), n = Vector3.zero;
                int axis = 0; float best = -1f;
                for (int i = 0; i < 3; i++)
                {
                    float f = b.extents[i] > 0f ? Math.Abs(p[i] - b.center[i]) / b.extents[i] : 1f;
                    if (f > best && ray.direction[i] != 0f) { best = f; axis = i; }
                }
                // The normal is that of the box face the point lies on. So a sphere or capsule
                // collider gets an axis-aligned normal here, where Unity gives the normal of the
                // real surface.
                n[axis] = p[axis] >= b.center[axis] ? 1f : -1f;
                hits.Add(new RaycastHit { point = p, normal = n, distance = d, collider = c });
            }
            // Hits are sorted nearest first here, while Unity's RaycastAll returns its hits in no
            // guaranteed order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Colliders().Where(c => Wanted(c, layerMask, queryTriggerInteraction) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();

        static bool Inside(Vector3 p, Bounds b)
        {
            Vector3 a = b.min, z = b.max;
            return p.x > a.x && p.x < z.x && p.y > a.y && p.y < z.y && p.z > a.z && p.z < z.z;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            for (int i = 0; i < 3; i++) if (a0[i] >= b1[i] - Eps || a1[i] <= b0[i] + Eps) return false;
            return true;
        }

        // Moves a box by motion, axis by axis (y, x, z): a move into a solid collider the box was not already in stops at its face.
        // A box sunk into the top of a solid is first lifted onto it; touching a top while not moving up counts as Below.
        internal static Vector3 Sweep(Bounds box, Vector3 motion, Func<Collider, bool> skip, List<(Collider, Vector3)> hits, out CollisionFlags flags)
        {
            flags = CollisionFlags.None;
            var solids = new List<(Collider c, Bounds b)>();
            foreach (var c in Colliders()) if (!c.isTrigger && !skip(c)) solids.Add((c, c.bounds));
            Vector3 done = Vector3.zero;
            foreach (var (c, b) in solids)
                if (Overlap(box, b) && box.center.y >= b.max.y && b.max.y - box.min.y > done.y) done.y = b.max.y - box.min.y;
            box.center += done;
            foreach (int axis in new[] { 1, 0, 2 })
            {
                float m = motion[axis], want = m;
                if (m == 0f && axis != 1) continue;
                Vector3 step = Vector3.zero; step[axis] = m;
                Bounds swept = box; swept.center += step * 0.5f; swept.extents[axis] += Math.Abs(m) * 0.5f;   // other axes kept exact
                var limits = new List<(Collider c, float lim)>();
                foreach (var (c, b) in solids)
                    if (Overlap(swept, b) && !Overlap(box, b))
                        limits.Add((c, m > 0f ? Math.Max(0f, b.min[axis] - box.max[axis]) : Math.Min(0f, b.max[axis] - box.min[axis])));
                foreach (var l in limits) if (Math.Abs(l.lim) < Math.Abs(m)) m = l.lim;
                Vector3 n = Vector3.zero; n[axis] = want > 0f ? -1f : 1f;
                foreach (var l in limits)
                    if (Math.Abs(l.lim - m) < Eps) { hits?.Add((l.c, n)); flags |= axis != 1 ? CollisionFlags.Sides : want > 0f ? CollisionFlags.Above : CollisionFlags.Below; }
                step[axis] = m;
                box.center += step;
                done += step;
                if (axis == 1 && want <= 0f && (flags & CollisionFlags.Below) == 0)
                    foreach (var (c, b) in solids)
                    {
                        Vector3 a0 = box.min, a1 = box.max, b0 = b.min, b1 = b.max;
                        if (Math.Abs(b1.y - a0.y) <= Skin && a0.x < b1.x - Eps && a1.x > b0.x + Eps && a0.z < b1.z - Eps && a1.z > b0.z + Eps)
                        { hits?.Add((c, Vector3.up)); flags |= CollisionFlags.Below; break; }
                    }
            }
            return done;
        }

        // Called by the frame loop once per fixed step: moves rigidbodies, then sends trigger messages (as in Unity, no exit for a destroyed or deactivated collider).
        internal static void FixedStep()
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) if (rb) rb.Step(Time.fixedDeltaTime);
            List<Collider> all = Colliders();
            Bounds[] bs = all.Select(c => c.bounds).ToArray();
            var now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Here any pair with a trigger whose boxes intersect gets messages, even with
                    // no Rigidbody on either object. Unity sends trigger messages only when at
                    // least one of the two has a Rigidbody or a CharacterController.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !bs[i].Intersects(bs[j])) continue;
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra && ra == b.attachedRigidbody) continue;
                    now[Key(a, b)] = new[] { a, b };
                }
            foreach (var kv in s_Touching) if (!now.ContainsKey(kv.Key) && kv.Value.All(c => c && c.enabled && c.gameObject.activeInHierarchy)) Send(kv.Value, "OnTriggerExit");
            var before = s_Touching;
            s_Touching = now;
            foreach (var kv in now) Send(kv.Value, before.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static void Send(Collider[] pair, string message)
        {
            Deliver(pair[0], pair[1], message);
            Deliver(pair[1], pair[0], message);
        }

        // To the collider's own object and to its Rigidbody's object when that is another one.
        static void Deliver(Collider self, Collider other, string message)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb && rb.gameObject != self.gameObject && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
