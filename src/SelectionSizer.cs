/*
 * Every frame, anchors the selection rectangle's top and left edges to the container. The right
 * edge goes to whichever active descendant reaches furthest right, and the bottom edge to
 * whichever reaches lowest. The selection therefore stretches to cover the visible children.
 */
using UnityEngine;

public class SelectionSizer : MonoBehaviour
{
	#region In Spector

	#region UI Elements
	[Header("UI Elements")]
	[SerializeField]
	protected UIRect selection;

	[SerializeField]
	protected Transform container;
	#endregion
	#endregion
	public void Update()
	{
		Refresh();
	}

	public void Refresh()
	{
		selection.topAnchor.target = container;
		selection.leftAnchor.target = container;
		selection.bottomAnchor.target = container;
		selection.rightAnchor.target = container;

		// Both searches start from the container. A descendant replaces the current best only if
		// it is strictly further, so on a tie the earlier transform is kept.
		BestDescendant(container, ref selection.rightAnchor.target, Rightmost);
		BestDescendant(container, ref selection.bottomAnchor.target, Bottommost);

		selection.ResetAnchors();
	}

	public delegate bool Improved(Transform a, Transform b);

	#region Static Helper Methods

	private static float Right(Transform transform)
	{
		UIWidget wid = transform.GetComponent<UIWidget>();

		if (wid != null)
		{
			// The edge is the world x plus the widget's bounds maximum x. A transform without a
			// widget counts as a single point.
			return transform.position.x + wid.CalculateBounds().max.x;
		}

		return transform.position.x;
	}

	private static float Bottom(Transform transform)
	{
		UIWidget wid = transform.GetComponent<UIWidget>();

		if (wid != null)
		{
			// As for Right, but uses the minimum y of the bounds. A lower y counts as further
			// down.
			return transform.position.y + wid.CalculateBounds().min.y;
		}

		return transform.position.y;
	}

	private static bool Rightmost(Transform a, Transform b)
	{
		return Right(a) > Right(b);
	}

	private static bool Bottommost(Transform a, Transform b)
	{
		return Bottom(a) < Bottom(b);
	}

	// The straight recursion is not efficient, but it is simple and can be proved correct easily.
	private static void BestDescendant(Transform transform, ref Transform best, Improved improvesOn)
	{
		if (improvesOn(transform, best))
		{
			best = transform;
		}

		foreach (Transform child in transform)
		{
			// Inactive children are skipped together with their whole subtree.
			if (child.gameObject.activeSelf)
			{
				BestDescendant(child, ref best, improvesOn);
			}
		}
	}
	#endregion
}
