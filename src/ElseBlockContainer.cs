/*
 * Holds the elseif and else branches of an if and converts them to and from an "elses" tree. Each
 * child node becomes one or more outcomes through OutcomeBlock, and outcomes that are neither
 * ELSEIF nor ELSE are left out when the tree is built. Refresh keeps else blocks after every
 * elseif block, and else blocks cannot be duplicated.
 */
using System.Collections.Generic;

public class ElseBlockContainer : BlockContainer
{
	public static List<EventOutcome> XMLFromTree(EventNode tree)
	{
		List<EventOutcome> list = new List<EventOutcome>();
		foreach (EventNode child in tree.Children)
		{
			list.AddRange(OutcomeBlock.XMLFromTree(child));
		}
		return list;
	}

	public static EventNode TreeFromXML(List<EventOutcome> outcomes)
	{
		EventNode eventNode = new EventNode("do", "elses", null, "elses");
		foreach (EventOutcome outcome in outcomes)
		{
			if (outcome.logicalOp == EventOutcome.ELogicalOp.ELSEIF)
			{
				eventNode.Children.Add(ElseIfBlock.TreeFromXML(outcome));
			}
			else if (outcome.logicalOp == EventOutcome.ELogicalOp.ELSE)
			{
				eventNode.Children.Add(ElseBlock.TreeFromXML(outcome));
			}
		}
		return eventNode;
	}

	public override EventNode SyntaxTree
	{
		get
		{
			EventNode syntaxTree = base.SyntaxTree;
			syntaxTree.Data = "elses";
			syntaxTree.Label = "elses";
			return syntaxTree;
		}
		set
		{
			foreach (EventNode child in value.Children)
			{
				if (child.Data == "elseif")
				{
					this.AddChildFromSyntaxTree<ElseIfBlock>(child);
				}
				else if (child.Data == "else")
				{
					this.AddChildFromSyntaxTree<ElseBlock>(child);
				}
			}
		}
	}

	public override void Refresh()
	{
		List<ElseBlock> list = new List<ElseBlock>();
		foreach (Block child in children)
		{
			ElseBlock elseBlock = child as ElseBlock;
			if (elseBlock != null)
			{
				list.Add(elseBlock);
			}
			child.Parent = null;
		}
		// Removing and re-adding each else block moves it to the end while keeping the relative
		// order within each kind, so [else, elseif A, elseif B] becomes [elseif A, elseif B,
		// else].
		foreach (ElseBlock item in list)
		{
			children.Remove(item);
			children.Add(item);
		}
		base.Refresh();
	}

	public override Block DuplicateChild(Block child)
	{
		// Else blocks are never copied; null is returned in their place.
		if (child is ElseBlock)
		{
			return null;
		}
		return base.DuplicateChild(child);
	}
}
