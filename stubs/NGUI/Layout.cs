// Stand-in for NGUI (a UI toolkit for Unity): tables, grids and scroll views; a table/grid keeps its list of active children in order and runs onReposition on Reposition (repositionNow = at the next LateUpdate); nothing is measured or moved.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public bool repositionNow;
	[NonSerialized] public OnReposition onReposition;

	/// <summary>The active child transforms in table order: by name, as the screens name rows so that name order is the order wanted.</summary>
	public List<Transform> children { get { return NGUITools.TableChildren(transform, true); } }

	public void Reposition()
	{
		repositionNow = false;
		if (onReposition != null) onReposition();
	}

	void LateUpdate() { if (repositionNow) Reposition(); }
}

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public bool sorted;
	public bool repositionNow;
	[NonSerialized] public OnReposition onReposition;

	/// <summary>The active child transforms in grid order, by name when sorted.</summary>
	public List<Transform> children { get { return NGUITools.TableChildren(transform, sorted); } }


	public void Reposition()
	{
		repositionNow = false;
		if (onReposition != null) onReposition();
	}

	void LateUpdate() { if (repositionNow) Reposition(); }
}

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	/// <summary>The panel on this object (one is added if missing).</summary>
	public UIPanel panel
	{
		get
		{
			foreach (UIPanel p in GetComponents<UIPanel>()) return p;
			return gameObject.AddComponent<UIPanel>();
		}
	}

	/// <summary>Content is not measured, so it never needs to scroll.</summary>
	public bool shouldMoveVertically { get { return false; } }

	public void ResetPosition() { SetDragAmount(0f, 0f, true); }

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (!updateScrollbars) return;
		if (horizontalScrollBar) horizontalScrollBar.value = x;
		if (verticalScrollBar) verticalScrollBar.value = y;
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }
	public void UpdateScrollbars(bool recalculateBounds) { }
	public void UpdatePosition() { }
	public bool RestrictWithinBounds(bool instant) { return false; }
	public void Press(bool pressed) { }
}

public class UIDragScrollView : MonoBehaviour { }
