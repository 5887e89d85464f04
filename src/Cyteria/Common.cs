namespace Cyteria
{
	/// <summary>
	/// Shared enums for the Cyteria helper namespace.
	/// </summary>
	public enum Axis { forward, right, up }
	public enum InteractionState { disabled, notInteractable, interactable }

	
}
