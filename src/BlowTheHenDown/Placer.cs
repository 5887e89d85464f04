/*
 * A slot that holds at most one Pickable and eases it toward placePoint each frame. Place calls
 * Pick on the object, which keeps it kinematic and unpickable while it sits here, then fires
 * onPlaceObject. Release empties the slot and returns the object without changing its state.
 * Select and Clear swap the highlight material the same way Pickable does.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BlowTheHenDown
{
	public class Placer : MonoBehaviour, ISelectable
	{
		public Transform placePoint;

		[Header("Highlight")]
		public Renderer meshToHighlight;
		public Material highlightMaterial;
		[Space]

		protected Pickable placedPickable;
		public UnityEvent onPlaceObject;

		public virtual bool isFree
		{
			get
			{
				return placedPickable == null;
			}
		}

		private Material originalMaterial;

		protected virtual void Awake()
		{
			if (meshToHighlight)
			{
				originalMaterial = meshToHighlight.material;
			}
		}

		protected virtual void Update()
		{
			if (placedPickable)
			{
				// Position eases at half the rate of rotation.
				placedPickable.transform.position = Vector3.Lerp(placedPickable.transform.position, placePoint.position, Time.deltaTime * 10);
				placedPickable.transform.rotation = Quaternion.Lerp(placedPickable.transform.rotation, placePoint.rotation, Time.deltaTime * 20);
			}
		}

		public void Place(Pickable pickable)
		{
			placedPickable = pickable;
			placedPickable.Pick();
			onPlaceObject?.Invoke();
		}

		public Pickable Release()
		{
			Pickable released = placedPickable;
			placedPickable = null;
			return released;
		}

		public virtual void Select()
		{
			if (meshToHighlight && highlightMaterial)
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
