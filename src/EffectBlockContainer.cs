/*
 * Holds a list of effect rows and converts between a "do effects" tree and parameter effects. A
 * "news" child is not an effect: XMLFromTree takes it out and passes it with the outcome to the
 * news overlay, and TreeFromXML puts it first when the outcome has a popup title. Refresh moves
 * the news row to the top, and the container keeps at least one row and allows no copies when
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectBlockContainer : BlockContainer
{
	[SerializeField]
	protected bool singleton;

	public bool Singleton
	{
		get
		{
			return singleton;
		}
	}

	public bool NewsValid
	{
		get
		{
			return SyntaxTree.Find("news", false) == null;
		}
	}

	public static List<ParameterEffect> XMLFromTree(EventNode tree, EventOutcome outcome)
	{
		List<ParameterEffect> list = new List<ParameterEffect>();
		EventNode eventNode = tree.Find("news", false);
		if (eventNode != null)
		{
			// Removing the news node changes the caller's tree, so a second call on the same tree
			// no longer sees the news.
			tree.Children.Remove(eventNode);
			CNewsOverlay.XMLFromTree(eventNode, outcome);
		}
		foreach (EventNode child in tree.Children)
		{
			if (child.Label != "news")
			{
				list.Add(EffectBlock.XMLFromTree(child));
			}
		}
		return list;
	}

	public static EventNode TreeFromXML(List<ParameterEffect> effects, EventOutcome outcome)
	{
		EventNode eventNode = new EventNode("do", "effects", null, "effects");
		if (outcome.popupTitle != null)
		{
			eventNode.Children.Add(CNewsOverlay.TreeFromXML(outcome));
		}
		foreach (ParameterEffect effect in effects)
		{
			eventNode.Children.Add(EffectBlock.TreeFromXML(effect));
		}
		return eventNode;
	}

	public override EventNode SyntaxTree
	{
		get
		{
			EventNode syntaxTree = base.SyntaxTree;
			syntaxTree.Type = "do";
			syntaxTree.Data = "effects";
			syntaxTree.Label = "effects";
			return syntaxTree;
		}
		set
		{
			foreach (EventNode child in value.Children)
			{
				this.AddChildFromSyntaxTree<EffectBlock>(child);
			}
		}
	}

	public override void Refresh()
	{
		for (int i = 0; i < children.Count; i++)
		{
			Block block = children[i];
			if (block.SyntaxTree.Find("news", false) != null)
			{
				// Only the first row holding news is moved, and the loop stops there because the
				// list has just been reordered.
				children.Remove(block);
				children.Insert(0, block);
				break;
			}
		}
		base.Refresh();
	}

	public override Block DuplicateChild(Block child)
	{
		if (Singleton)
		{
			return null;
		}
		return base.DuplicateChild(child);
	}

	public override bool RemoveChild(Block child)
	{
		// Refusing to remove the only row keeps the container from ever being empty.
		if (children.Count == 1)
		{
			return false;
		}
		return base.RemoveChild(child);
	}
}
