// Stand-in for the Unity engine: navigation without a baked mesh (every point is on it; paths are straight lines).
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored and the hit is the source point itself, so this
            // always returns true. Unity looks for the nearest point on the baked NavMesh within
            // maxDistance and returns false when it finds none.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    // Moves nextPosition toward the destination at speed each frame, stopping at stoppingDistance;
    // with updatePosition the transform follows it (and a moved transform carries the agent along).
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool updatePosition = true, updateRotation = true;
        public int avoidancePriority = 50;
        Vector3 m_Next, m_Dest;
        bool m_HasPath;

        public Vector3 nextPosition { get { return m_Next; } set { m_Next = value; } }
        public Vector3 destination { get { return m_Dest; } set { SetDestination(value); } }
        public bool hasPath { get { return m_HasPath; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool isOnOffMeshLink { get { return false; } }
        /// <summary>
        /// This is always PathComplete here. Unity reports PathPartial or PathInvalid when the
        /// destination cannot be fully reached.
        /// </summary>
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(m_Next, m_Dest) : 0f; } }
        public Vector3 velocity { get; private set; }

        public Vector3 desiredVelocity
        {
            get { return m_HasPath && remainingDistance > stoppingDistance ? (m_Dest - m_Next).normalized * speed : Vector3.zero; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Dest = target;
            m_HasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isOnNavMesh) return false;
            path.corners = new[] { m_Next, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            m_Next = newPosition;
            transform.position = newPosition;
            return true;
        }

        public void ResetPath() { m_HasPath = false; velocity = Vector3.zero; }

        void OnEnable() { m_Next = transform.position; }
        void OnDisable() { ResetPath(); }

        void Update()
        {
            if (updatePosition) m_Next = transform.position;
            if (!m_HasPath) return;
            Vector3 to = m_Dest - m_Next;
            float d = to.magnitude, step = Mathf.Min(speed * Time.deltaTime, Mathf.Max(0f, d - stoppingDistance));
            Vector3 move = d > 1e-6f ? to / d * step : Vector3.zero;
            m_Next += move;
            velocity = Time.deltaTime > 0f ? move / Time.deltaTime : Vector3.zero;
            if (updatePosition) transform.position = m_Next;
            var flat = new Vector3(move.x, 0f, move.z);
            if (updateRotation && flat.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
