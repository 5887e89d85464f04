/*
 * Drives a chicken's animation and orientation from its Pickable. Listeners on pick, throw and
 * grounded toggle the NavMeshAgent and straighten the body. Update samples velocity about every
 * 0.1 s to feed the Speed parameter and, during a throw, turns the body toward its travel
 * direction. The chicken registers with FlocManager in Start and unregisters on destroy;
 * FlocManager calls DropEgg, which lays an egg behind the chicken subject to a cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace BlowTheHenDown
{
    [RequireComponent(typeof(Pickable))]
    public class Chicken : MonoBehaviour
    {
        const float COOL_DOWN_TIME = 5f;

        public Animator animator;
        public GameObject eggPrefab;
        public Transform deadChickenPrefab;

        public bool randomizeRotation = true;
        public bool updateSpeed = true;

        Transform transform;
        NavMeshAgent navMeshAgent;
        Pickable m_pickable;
        Vector3 oldPosition;

        float speed;
        List<string> idleAnimations = new List<string>() {
            "LookRight", "LookLeft", "Pick","Jump"
        };

        float coolDownTimer;

        Vector3 lookDirection;
        float timer;
        float sampleTimer = 0.1f;

        public Pickable pickable
        {
            get
            {
                return m_pickable;
            }
        }

        void Awake()
        {
            transform = GetComponent<Transform>();
            navMeshAgent = GetComponent<NavMeshAgent>();
            m_pickable = GetComponent<Pickable>();
            // RequireComponent guarantees the Pickable exists, so these listeners can be added in
            // Awake.
            m_pickable.onPick.AddListener(PickConsequences);
            m_pickable.onThrow.AddListener(ThrowConsequences);
            m_pickable.onGrounded.AddListener(GroundedConsequences);
            // Seeds the sampling origin so the first speed reading measures movement since Awake.
            oldPosition = transform.position;

            if (randomizeRotation)
            {
                transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);
            }

            lookDirection = transform.forward;
        }

        void Start()
        {
            if (FlocManager.instance)
            {
                FlocManager.instance.AddChicken(this);
            }
        }

        void Update()
        {
            // Accumulates frame time until the window reaches 0.1 s, then divides the displacement
            // by the time actually elapsed; for example, 0.5 units over 0.1 s gives a speed of 5.
            if (timer < sampleTimer) //100ms
            {
                timer += Time.deltaTime;
            }
            else
            {
                Vector3 speedVector = (transform.position - oldPosition) / timer;
                timer = 0;

                speed = speedVector.magnitude;
                oldPosition = transform.position;

                // Keeps only the horizontal part; with no horizontal movement, normalized yields
                // zero, which the throw branch checks for.
                lookDirection = speedVector;
                lookDirection.y = 0;
                lookDirection = lookDirection.normalized;
            }

            // While thrown, the body eases toward the horizontal travel direction, or toward world
            // forward when that is zero, since LookRotation cannot use a zero vector.
            if (m_pickable.state == PickState.throwed)
            {
                if (lookDirection != Vector3.zero)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(lookDirection, Vector3.up), Time.deltaTime * 4f);
                }
                else
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, Vector3.up), Time.deltaTime * 4f);
                }
            }

            if (updateSpeed)
                animator.SetFloat("Speed", m_pickable.state == PickState.grounded ? speed : 0);

            animator.SetBool("Grounded", m_pickable.state == PickState.grounded || m_pickable.state == PickState.picked);

            coolDownTimer -= Time.deltaTime;
        }

        private void FixedUpdate()
        {
            // About a 1% chance per physics step while grounded and nearly still; at 50 steps per
            // second that is roughly one idle trigger every 2 seconds.
            if (m_pickable.state == PickState.grounded && speed < 0.01f && Random.Range(0f, 1f) < 0.01f)
            {
                RandomIdleAnimation(animator, idleAnimations);
            }
        }

        void RandomIdleAnimation(Animator animator, List<string> triggerName)
        {
            int index = Random.Range(0, triggerName.Count);
            animator.SetTrigger(triggerName[index]);
        }

        void PickConsequences()
        {
            if (navMeshAgent)
            {
                navMeshAgent.enabled = false;
            }

            // Animator triggers stay set until consumed, so pending idle triggers are cleared
            // before Reset fires.
            foreach (var item in idleAnimations)
            {
                animator.ResetTrigger(item);
            }

            animator.SetTrigger("Reset");
        }

        void ThrowConsequences()
        {
            if (navMeshAgent)
            {
                navMeshAgent.enabled = false;
            }
        }

        void GroundedConsequences()
        {
            if (navMeshAgent)
            {
                navMeshAgent.enabled = true;
            }

            // Flattens forward to the horizontal plane so the chicken stands upright after
            // landing.
            Vector3 direction = transform.forward;
            direction.y = 0;
            transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public void Kill()
        {
            Instantiate(deadChickenPrefab, transform.position, transform.rotation);
            Destroy(gameObject);
        }

        public void DropEgg()
        {
            // Needs an expired cooldown, a pickable flag and a grounded state; the egg appears 0.3
            // units behind with a yaw from -180 to 179, and the cooldown resets to 5 s.
            if (coolDownTimer <= 0 && m_pickable.isPickable && m_pickable.state == PickState.grounded)
            {
                Vector3 pos = transform.position - transform.forward * 0.3f;
                Quaternion rot = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.up);

                Instantiate(eggPrefab, pos, rot);
                animator.SetTrigger("Spawn");
                coolDownTimer = COOL_DOWN_TIME;
            }
        }

        private void OnDestroy()
        {
            // Unregisters so the list that AreaKill and the drop loop iterate stops holding this
            // chicken.
            if (FlocManager.instance)
            {
                FlocManager.instance.RemoveChicken(this);
            }
        }
    }
}
