/*
 * Holds one syntax tree for a UI element, shows its summary in a label and keeps an undo stack.
 * Setting the tree refreshes the summary. Save pushes the current tree and Undo pops it back.
 * OpenEditor shows an overlay bound to this handle.
 */
using System.Collections.Generic;
using UnityEngine;

public class SyntaxHandle : MonoBehaviour
{
	[Header("SyntaxHandle UI Elements")]
	[SerializeField]
	protected UILabel summary;

	protected Stack<EventNode> history = new Stack<EventNode>();

	private EventNode _syntaxTree;

	public BlockPanel Panel { get; set; }

	public virtual string Label
	{
		get
		{
			return "no label";
		}
	}

	protected virtual bool HasCurrent
	{
		get
		{
			return !SyntaxTree.IsNull;
		}
	}

	public virtual EventNode SyntaxTree
	{
		get
		{
			return _syntaxTree;
		}
		set
		{
			_syntaxTree = value;
			Refresh();
		}
	}

	public virtual void Initialise()
	{
		// Starting from a "null" node gives Refresh and HasCurrent a tree before any real one is
		// assigned.
		SyntaxTree = new EventNode("null");
	}

	public virtual void Refresh()
	{
		summary.text = _syntaxTree.Summary();
	}

	public void Save()
	{
		if (_syntaxTree != null)
		{
			history.Push(SyntaxTree);
		}
	}

	public void Undo()
	{
		if (history.Count > 0)
		{
			// An empty history leaves the tree unchanged.
			SyntaxTree = history.Pop();
		}
	}

	public virtual void OpenEditor(HandleEditorOverlay overlay)
	{
		CUIManager.instance.ShowOverlay(overlay);
		// The overlay is shown first, then given this handle, which copies the tree and sets its
		// title.
		overlay.Handle = this;
	}
}
