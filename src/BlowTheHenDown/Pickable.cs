/*
 * Gives a physics object its carry behaviour. Pick freezes it as a kinematic trigger, and Throw
 * hands it back to physics with a set launch velocity. Update marks it grounded again once a short
 * downward ray meets the ground mask. Each real state change fires the matching UnityEvent once.
 * The object also swaps its renderer's material for highlighting and destroys itself when it falls
 * below a fixed depth.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BlowTheHenDown
{
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(Collider))]
	public class Pickable : MonoBehaviour, ISelectable
	{
		private const float KILL_DEEP = -7;
		private const float COOLDOWN_TIME = 0.5f;
		public bool isPickable
		{
			get
			{
				// Held objects are never pickable, and each throw adds a 0.5 s cooldown. Because
				// throwTimer starts at 0, nothing is pickable before 0.5 s of game time.
				return !m_isPicked && Time.time - throwTimer > COOLDOWN_TIME;
			}
		}

		public PickState state
		{
			get
			{
				return m_state;
			}
		}

		[Header("Highlight")]
		public Renderer meshToHighlight;
		public Material highlightMaterial;
		/// <summary>
		/// Starts as grounded, the first enum value, so onGrounded does not fire until a thrown
		/// object lands.
		/// </summary>
		private PickState m_state;
		[Space]
		public LayerMask groundMask;
		[HideInInspector]
		public new Transform transform;
		[HideInInspector]
		public new Rigidbody rigidbody;
		private new Collider collider;

		public UnityEvent onPick;
		public UnityEvent onThrow;
		public UnityEvent onGrounded;

		private bool m_isPicked;
		private float throwTimer;

		private Material originalMaterial;

		protected virtual void Awake()
		{
			transform = GetComponent<Transform>();
			rigidbody = GetComponent<Rigidbody>();
			collider = GetComponent<Collider>();
			if (meshToHighlight)
			{
				// Cached so Clear can restore it after a highlight.
				originalMaterial = meshToHighlight.material;
			}
		}

		protected virtual void Update()
		{
			if (m_state == PickState.throwed)
			{
				// The ray starts 0.1 above the pivot and runs 0.15, so it finds ground up to 0.05
				// below the pivot.
				Ray ray = new Ray(transform.position + Vector3.up * 0.1f, Vector3.down);
				bool touchingGround = Physics.Raycast(ray, 0.5f * 0.3f, groundMask);
				if (touchingGround)
				{
					ChangePickState(PickState.grounded);
				}
			}
			if (transform.position.y < KILL_DEEP)
			{
				Destroy(gameObject);
			}

		}

		public virtual void Pick()
		{
			m_isPicked = true;
			rigidbody.isKinematic = true;
			collider.isTrigger = true;
			ChangePickState(PickState.picked);
		}

		public virtual void Throw(Vector3 direction, float speed)
		{
			// Velocity is cleared first so the VelocityChange impulse sets the exact launch speed,
			// whatever the mass or prior motion. For example, speed 20 gives 20 units/s along the
			// normalized direction.
			rigidbody.velocity = Vector3.zero;
			m_isPicked = false;
			rigidbody.isKinematic = false;
			collider.isTrigger = false;
			rigidbody.AddForce(direction.normalized * speed, ForceMode.VelocityChange);
			throwTimer = Time.time;
			ChangePickState(PickState.throwed);
		}

		private void ChangePickState(PickState newState)
		{
			// Repeated calls with the same state fire no event.
			if(m_state != newState)
			{
				m_state = newState;
				switch (m_state)
				{
					case PickState.grounded:
						onGrounded?.Invoke();
						break;
					case PickState.picked:
						onPick?.Invoke();
						break;
					case PickState.throwed:
						onThrow?.Invoke();
						break;
				}
			}
			
		}

		public virtual void Select()
		{
			if(meshToHighlight && highlightMaterial)
			{
				meshToHighlight.material = highlightMaterial;
			}
		}
		public virtual void Clear()
		{
			if (meshToHighlight)
			{
				meshToHighlight.material = originalMaterial;
			}
		}
	}
}
