// Stand-in for Unity 5.3's NavMeshAgent (UnityEngine): walks straight to its destination at its speed, facing where it goes.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        [System.NonSerialized] Vector3 target;
        [System.NonSerialized] bool hasTarget;
        [System.NonSerialized] bool stopped;

        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }
        public float remainingDistance { get { return hasTarget ? Vector3.Distance(transform.position, target) : 0f; } }

        // A new destination also resumes a stopped agent (the game re-enables the agent before it).
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            this.target = target;
            hasTarget = true;
            stopped = false;
            return true;
        }
        public void Stop() { stopped = true; }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!hasTarget || stopped || deltaTime <= 0f) return;
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, target, speed * deltaTime);
            Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            transform.position = to;
        }
    }
}
