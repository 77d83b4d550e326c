// Stand-in for the Unity engine: BoxCollider.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Center => center;
        internal override Vector3 HalfSize(Vector3 s, Quaternion q) => Turned(Vector3.Scale(size, s) * 0.5f, q);
    }
}
