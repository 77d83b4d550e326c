// Stand-in for the Unity engine: Bounds (axis-aligned box).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
        public Vector3 max { get => center + extents; set => SetMinMax(min, value); }

        public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public void Expand(float amount) => extents += new Vector3(amount, amount, amount) * 0.5f;

        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
        }

        public bool Intersects(Bounds o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }

        public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
        public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;

        // Slab test; distance is 0 when the origin is inside.
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            Vector3 a = min, b = max, o = ray.origin, d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < a[i] || o[i] > b[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tMin = Math.Max(tMin, t1); tMax = Math.Min(tMax, t2);
                if (tMin > tMax) { distance = 0f; return false; }
            }
            distance = tMin;
            return true;
        }

        public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);
        public override bool Equals(object o) => o is Bounds b && center.Equals(b.center) && extents.Equals(b.extents);
        public override int GetHashCode() => HashCode.Combine(center, extents);
        public override string ToString() => "Center: " + center + ", Extents: " + extents;
    }
}
