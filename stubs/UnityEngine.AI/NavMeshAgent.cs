// Stand-in for UnityEngine.AI.NavMeshAgent: no navigation mesh; each frame the agent walks its
// transform straight toward the destination at its speed, halting within stoppingDistance.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath || isStopped || remainingDistance <= stoppingDistance) return;
            Vector3 next = Vector3.MoveTowards(transform.position, m_Destination, speed * Time.deltaTime);
            if (Vector3.Distance(next, m_Destination) < stoppingDistance)
                next = m_Destination + (transform.position - m_Destination).normalized * stoppingDistance;
            transform.position = next;
        }
    }
}
