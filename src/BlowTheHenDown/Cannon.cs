/*
 * A placer that fires whatever is placed on it. Placing an object calls LaunchItem, which sets the
 * Shot animator trigger and marks the cannon uncleaned. Shot moves the placed pickable to
 * launchPoint, throws it along launchPoint.forward at power, releases it and raises onShot. Clean
 * re-arms the cannon, and until it runs isFree reports false even when the base placer is free.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BlowTheHenDown
{
    public class Cannon : Placer
    {
        public Transform launchPoint;
        public float power = 60;

        private Animator animator;
        private bool cleaned = true;

        public AudioClip closeSound;
        public AudioClip explosion;
        private AudioSource source;

        public GameObject explosionParticles;

        public UnityEvent onShot;

        public override bool isFree
        {
            get
            {
                return base.isFree && cleaned;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
            onPlaceObject.AddListener(LaunchItem);
            source = GetComponent<AudioSource>();
        }

        protected override void Update()
        {
            base.Update();

            // Keyboard shortcut U starts the same launch sequence as placing an object.
            if (Input.GetKeyDown(KeyCode.U))
            {
                LaunchItem();
            }
        }

        public void LaunchItem()
        {
            animator.SetTrigger("Shot");
            cleaned = false;
            source.PlayOneShot(closeSound);
        }

        /// <summary>
        /// Requires a placed pickable; it is moved to launchPoint before Throw so that the launch
        /// starts there.
        /// </summary>
        public void Shot()
        {
            placedPickable.transform.position = launchPoint.position;
            placedPickable.Throw(launchPoint.forward, power);
            explosionParticles.SetActive(true);
            Release();
            source.PlayOneShot(explosion);

            if (onShot!=null)
            {
                onShot.Invoke();
            }
        }

        public void Clean()
        {
            cleaned = true;
            explosionParticles.SetActive(false);
        }
    }
}
