/*
 * Holds the list of attract points and exposes the most recently awoken manager through a static
 * field, so other code can ask for the point closest to a position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlowTheHenDown
{
    public class AttractorManager : MonoBehaviour
    {
        public static AttractorManager instance;

        [HideInInspector]
        public Transform transform;
        public List<AttractPoint> attractPoints;

        private void Awake()
        {
            instance = this;
            transform = GetComponent<Transform>();
        }

        public AttractPoint GetNearestAttractPoint(Vector3 position)
        {
            // Linear scan seeded with element 0, so the list must hold at least one point; on
            // equal distances the earlier index wins because the comparison is strict.
            float minDist = Vector3.Distance(position, attractPoints[0].transform.position);
            int minIndex = 0;

            for (int i = 1; i < attractPoints.Count; i++)
            {
                float dist = Vector3.Distance(position, attractPoints[i].transform.position);
                if (dist < minDist)
                {
                    minDist = dist;
                    minIndex = i;
                }
            }

            return attractPoints[minIndex];
        }
    }
}
