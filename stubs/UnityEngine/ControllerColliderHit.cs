// Stand-in for the Unity engine: ControllerColliderHit (what a CharacterController.Move ran into).
namespace UnityEngine
{
    public class ControllerColliderHit
    {
        public CharacterController controller { get; }
        public Collider collider { get; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Vector3 moveDirection { get; }
        public float moveLength { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;

        internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 motion)
        {
            this.controller = controller; this.collider = collider; this.point = point; this.normal = normal;
            // The whole requested length here; Unity gives the distance travelled before the hit.
            moveDirection = motion.normalized; moveLength = motion.magnitude;
        }
    }
}
