/*
 * When a collider carrying an Attract component enters this trigger, activates that component and
 * then raises onAttract; other colliders are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BlowTheHenDown
{
    public class AttractorActivator : MonoBehaviour
    {
        public UnityEvent onAttract;

        private void OnTriggerEnter(Collider other)
        {
            Attract atr = other.GetComponent<Attract>();

            if (atr != null)
            {
                atr.Activate();

                if (onAttract!=null)
                {
                    onAttract.Invoke();
                }
            }
        }
    }
}
