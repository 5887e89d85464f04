/*
 * Marks a waypoint that can be chained to a next point; Reached tests whether a position lies
 * inside REACH_DISTANCE of it.
 */
using UnityEngine;

namespace BlowTheHenDown
{
    public class AttractPoint : MonoBehaviour
    {
        const float REACH_DISTANCE = 4f;

        public AttractPoint nextPoint;
        [HideInInspector]
        public Transform transform;

        private void Awake()
        {
            transform = GetComponent<Transform>();
        }

        public bool Reached(Vector3 position)
        {
            // Uses a strict comparison, so a position exactly 4 units away is not reached; relies
            // on the transform cached in Awake.
            return Vector3.Distance(position, transform.position) < REACH_DISTANCE;
        }

        private void OnDrawGizmosSelected()
        {
            // Uses GetComponent rather than the cached field, which is only set in Awake and so
            // stays unset in edit mode.
            if (nextPoint)
                Debug.DrawLine(GetComponent<Transform>().position, nextPoint.GetComponent<Transform>().position);
        }
    }
}
