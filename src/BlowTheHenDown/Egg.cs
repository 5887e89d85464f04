/*
 * Hatches on its own after a random 4 to 8 seconds, spawning a chicken at its pose under the same
 * parent and handing the shell to its BrokenObjectSpawner.
 */
using UnityEngine;

namespace BlowTheHenDown
{
    public class Egg : MonoBehaviour
    {
        private const float HATCH_TIME = 6f;
        private const float HATCH_VARIANCE = 2f;

        bool isHatched;
        public Transform chickenPrefab;

        private void Start()
        {
            StartCoroutine(AutoHatch());
        }

        private void Hatch()
        {
            // The flag stops a second chicken from spawning if Hatch runs again; a
            // BrokenObjectSpawner must be on this object.
            if (!isHatched)
            {
                isHatched = true;
                Instantiate(chickenPrefab, transform.position, transform.rotation, transform.parent);
                GetComponent<BrokenObjectSpawner>().Substitute();
            }
        }

        System.Collections.IEnumerator AutoHatch()
        {
            yield return new WaitForSeconds(HATCH_TIME + Random.Range(-HATCH_VARIANCE, HATCH_VARIANCE));
            Hatch();
        }
    }
}
