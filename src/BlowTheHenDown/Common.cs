/*
 * Declares the highlight contract for hoverable objects and the three pick states.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BlowTheHenDown
{
	public interface ISelectable
	{
		void Select();

		void Clear();
	}

	public enum PickState { grounded, picked, throwed }
}
