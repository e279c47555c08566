/*
 * Base for UI elements that expose a validity flag and an active flag for subclasses to turn into
 * visible state.
 */
using UnityEngine;

public abstract class GreyOutElement : MonoBehaviour {
	public abstract bool Valid { get; set; }
	public abstract bool Active { get; set; }
}
