/*
 * Lets the player pick up, carry, place and throw objects from a pointer transform. Each frame it
 * sphere-casts along the pointer. With empty hands it looks for a pickable Pickable, and a left
 * click picks it up. While carrying, it looks for a Placer: a click places the object on a free
 * placer, or throws it when no placer is hit. The held object eases toward pickedPoint, and the
 * hovered object is highlighted through ISelectable, with the previous one cleared whenever the
 * target changes.
 */
using System.Linq;
using UnityEngine;

namespace BlowTheHenDown
{
	public class Picker : MonoBehaviour
	{
		private const float PICK_MAX_DISTANCE = 4;
		private const float THROW_SPEED = 10;

		public Transform pointer;
		public Transform pickedPoint;
		public LayerMask pickMask;
		public LayerMask placeMask;

		public bool isCarryingObject
		{
			get
			{
				return pickedObject != null;
			}
		}


		private Pickable pickedObject;
		private Pickable pickableObject;
		private Placer place;
		public ISelectable hooveredObject
		{
			get
			{
				// The hover target depends on the hands: the placer while carrying, otherwise the
				// pickable.
				return isCarryingObject ? place : (ISelectable)pickableObject;
			}
		}

		private ISelectable lastHooveredObject;
		// Update is called once per frame
		void Update()
		{
			if (!isCarryingObject)
			{
				pickableObject = CastScene<Pickable>(new Ray(pointer.position, pointer.forward), pickMask);
				if (pickableObject && !pickableObject.isPickable)
				{
					pickableObject = null;
				}
				if (UserActionButtonDown() && pickableObject != null)
				{
					PickObject(pickableObject);
				}
			}
			else
			{
				place = CastScene<Placer>(new Ray(pointer.position, pointer.forward), placeMask);
				if (UserActionButtonDown())
				{
					// A click on an occupied placer does nothing, and the object stays in hand.
					if (place == null)
					{
						// The half-unit upward offset lifts the arc; Pickable.Throw normalizes the
						// direction and launches at speed 10.
						Throw(pickedObject, pointer.forward + Vector3.up * 0.5f, THROW_SPEED);
						pickedObject = null;
					}
					else if (place.isFree)
					{
						place.Place(pickedObject);
						pickedObject = null;
					}
				}
			}
			if (pickedObject)
			{
				// A factor of deltaTime*20 covers about a third of the remaining gap per frame at
				// 60 fps, so the object eases in instead of snapping.
				pickedObject.transform.position = Vector3.Lerp(pickedObject.transform.position, pickedPoint.position, Time.deltaTime * 20);
				pickedObject.transform.rotation = Quaternion.Lerp(pickedObject.transform.rotation, pickedPoint.rotation, Time.deltaTime * 20);
			}

			if (lastHooveredObject != hooveredObject)
			{
				if (lastHooveredObject != null)
				{
					lastHooveredObject.Clear();
				}
				if (hooveredObject != null)
				{
					hooveredObject.Select();
				}
				lastHooveredObject = hooveredObject;
			}
		}

		private T CastScene<T>(Ray pointerRay, LayerMask layerMask)
		{
			RaycastHit hit;
			bool hited = Physics.SphereCast(pointerRay, 0.4f, out hit, PICK_MAX_DISTANCE, layerMask);
			if (hited)
			{
				// Only the hit collider's own object is searched, so a T elsewhere in the
				// hierarchy yields null.
				return hit.collider.GetComponent<T>();
			}
			return default(T);

		}

		private bool UserActionButtonDown()
		{
			return Input.GetMouseButtonDown(0);
		}

		private void PickObject(Pickable objectToPick)
		{
			if (objectToPick)
			{
				pickedObject = objectToPick;
				pickedObject.Pick();
			}
		}

		private void Throw(Pickable picked, Vector3 direction, float speed)
		{
			picked.Throw(direction, speed);
		}
	}
}
