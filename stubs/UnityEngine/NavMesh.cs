// Stand-in for the Unity engine (UnityEngine): NavMeshAgent, NavMesh and NavMeshHit. There is no mesh: an agent drives
// straight to its destination at its speed, turning to face it. Not the real engine.

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>Every point counts as on the mesh: the hit is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, stoppingDistance;
        public bool updateRotation = true;
        public Vector3 velocity { get; private set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isOnOffMeshLink => false;
        Vector3 dest;

        public bool SetDestination(Vector3 target) { dest = target; hasPath = true; return true; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, dest) : 0f;
        /// <summary>Nothing stops an agent here (the game never calls Stop), so there is nothing to resume.</summary>
        public void Resume() { }
        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 position) { transform.position = position; ResetPath(); return true; }

        internal override void EngineUpdate()
        {
            velocity = Vector3.zero;
            if (!hasPath) return;
            Vector3 to = dest - transform.position;
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 1e-4f)) return;
            float step = Mathf.Max(speed, 0f) * Time.deltaTime;
            float move = Mathf.Min(step, dist - stoppingDistance);
            transform.position += to / dist * move;
            if (Time.deltaTime > 0f) velocity = to / dist * (move / Time.deltaTime);
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
        }

        void OnDisable() => ResetPath();
    }
}
