/*
 * A trigger pad that launches any chicken entering it, unless the chicken is held. The chicken
 * goes along the pad-rotated direction at twice power, e.g. 20 units/s for power 10.
 */
using UnityEngine;

namespace BlowTheHenDown
{
	public class Jump : MonoBehaviour
	{
		public Vector3 direction = Vector3.up;
		public float power = 10;

		private const float factor = 2f;
		private void OnDrawGizmosSelected()
		{
			// The gizmo line is drawn at length power, not at the doubled launch speed.
			Debug.DrawLine(transform.position, transform.position + transform.rotation *  direction.normalized * power);
		}

		private void OnTriggerEnter(Collider other)
		{
			Chicken chicken = other.GetComponent<Chicken>();
			if(chicken != null && chicken.pickable.state != PickState.picked)
			{
				chicken.transform.position += Vector3.up * 0.05f;
				chicken.pickable.Throw(transform.rotation * direction.normalized, power * factor);
			}
		}
	}
}
