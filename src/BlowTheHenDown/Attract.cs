using UnityEngine;
using UnityEngine.AI;

namespace BlowTheHenDown
{
    /// <summary>
    /// Once activated, walks the hen to the nearest AttractPoint and on along nextPoint as each is
    /// reached, until a point has none.
    /// </summary>
    public class Attract : MonoBehaviour
    {
        private NavMeshAgent navMeshAgent;
        private AttractPoint target;

        private void Awake()
        {
            navMeshAgent = GetComponent<NavMeshAgent>();
        }

        public void Activate()
        {
            GoTo(AttractorManager.instance.GetNearestAttractPoint(transform.position));
        }

        private void Update()
        {
            if (target && target.Reached(transform.position))
            {
                GoTo(target.nextPoint);
            }
        }

        private void GoTo(AttractPoint point)
        {
            target = point;
            if (target)
            {
                navMeshAgent.SetDestination(target.transform.position);
            }
        }
    }
}
