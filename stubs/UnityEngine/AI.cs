// Stand-in for UnityEngine.AI's NavMeshAgent: no nav mesh; the agent walks straight (on its own height) to its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 destination;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool hasPath { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        // Advanced by Physics.Step each frame: turns to face the way and walks at most speed * deltaTime.
        internal void Step(float deltaTime)
        {
            if (!hasPath) return;
            Vector3 p = transform.position, way = destination - p;
            way.y = 0;
            float left = way.magnitude - stoppingDistance;
            if (left <= 0)
            {
                hasPath = false;
                return;
            }
            transform.rotation = Quaternion.LookRotation(way);
            transform.position = p + way.normalized * Mathf.Min(left, speed * deltaTime);
        }
    }
}
