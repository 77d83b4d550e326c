// Stand-in for the Unity engine: RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        /// <summary>
        /// Gives the collider's own transform, whereas Unity gives the attached rigidbody's
        /// transform when the collider has one.
        /// </summary>
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }
}
