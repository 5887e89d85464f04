/*
 * A pickable that starts a countdown once thrown and, after explosionCountdown seconds, spawns the
 * explosion prefab at its pose and destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BlowTheHenDown
{
    public class Bomb : Pickable
    {
        public float explosionCountdown = 1.5f;
        public Transform explosionPrefab;

        private bool enableCountdown = false;
        private float timer = 0f;
        private bool exploded = false;

        protected override void Awake()
        {
            base.Awake();

            // The listener only arms the countdown; the timing itself happens in Update on scaled
            // game time.
            onThrow.AddListener(() =>
            {
                enableCountdown = true;
            });
        }

        protected override void Update()
        {
            base.Update();

            if (enableCountdown)
            {
                // Counts from the throw: with the default 1.5 s, Explode runs on the first frame
                // where the accumulated time reaches 1.5.
                timer += Time.deltaTime;

                if (timer >= explosionCountdown && !exploded)
                {
                    Explode();
                }
            }
        }

        void Explode()
        {
            Instantiate(explosionPrefab, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
}
