using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// The nearest T on a parent, grandparent and so on (not on transform itself), or null.
	/// </summary>
	public static T FindAncestor<T>(this Transform transform) where T : Component
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Puts the transform at its parent's origin, unrotated and unscaled, on the parent's layer.
	/// </summary>
	public static void ResetToParent(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		if (transform.parent != null)
		{
			transform.gameObject.layer = transform.parent.gameObject.layer;
		}
	}
}
