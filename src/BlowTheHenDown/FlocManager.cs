/*
 * Tracks the live chickens and grows the flock over time. Chickens add and remove themselves, and
 * after StartDrop each physics step reads a target count from flocControl at the elapsed fraction
 * of maxTimer; while below it, each chicken gets a small random chance to lay. GetOver and
 * Resolved report whether the count exceeds maxFlocCount or is zero, and AreaKill removes chickens
 * near a point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlowTheHenDown
{
    public class FlocManager : MonoBehaviour
    {
        public float maxTimer = 5 * 60; // 5 minutes
        public float maxFlocCount = 80;

        public int flocNumber;
        public float targetFlocNumber;
        public float maxFlocReached;

        public static FlocManager instance;
        public AnimationCurve flocControl;

        List<Chicken> floc = new List<Chicken>();
        bool enableDrop;
        float timer;

        float minDropFrequency = 0.0009f;
        float maxDropFrequency = 0.0015f;

        private void Awake()
        {
            instance = this;
        }

        public float ElapsedTime
        {
            get
            {
                return timer;
            }
        }

        public bool GetOver
        {
            get
            {
                return flocNumber > maxFlocCount;
            }
        }

        public bool Resolved
        {
            get
            {
                return flocNumber == 0;
            }
        }

        public void StartDrop()
        {
            enableDrop = true;
            timer = 0;
        }

        void Update()
        {
            if (enableDrop)
            {
                timer += Time.deltaTime;
            }
        }

        void FixedUpdate()
        {
            // Example: at 150 s of 300, alpha is 0.5, so dropFrequency is 0.0012 and the target is
            // the curve value at 0.5 times 80; Lerp clamps, so past maxTimer the frequency stays
            // at minDropFrequency.
            float alpha = timer / maxTimer;
            flocNumber = floc.Count;
            maxFlocReached = Mathf.Max(maxFlocReached, flocNumber);
            targetFlocNumber = flocControl.Evaluate(alpha) * maxFlocCount;
            float dropFrequency = Mathf.Lerp(maxDropFrequency, minDropFrequency, alpha);

            // Each chicken rolls independently, and DropEgg applies its own cooldown and grounded
            // checks, so a successful roll may lay nothing.
            if (enableDrop && flocNumber < targetFlocNumber)
                foreach (var chicken in floc)
                {
                    if (Random.Range(0f, 1f) < dropFrequency)
                    {
                        chicken.DropEgg();
                    }
                }
        }

        Chicken GetRandomChicken()
        {
            int index = Random.Range(0, floc.Count);
            return floc[index];
        }

        public void AddChicken(Chicken chicken)
        {
            floc.Add(chicken);
        }

        public void RemoveChicken(Chicken chicken)
        {
            floc.Remove(chicken);
        }

        public void AreaKill(Vector3 position, float radius)
        {
            for (int i = floc.Count - 1; i >= 0; i--)
            {
                // Only chickens whose pickable reports isPickable are killed, and the radius test
                // includes the boundary.
                if (floc[i].pickable.isPickable && Vector3.Distance(floc[i].transform.position, position) <= radius)
                {
                    floc[i].Kill();
                }
            }
        }
    }
}
