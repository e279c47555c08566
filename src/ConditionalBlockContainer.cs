/*
 * Holds the always and if blocks of an outcome list, numbers them so that each if's else branches
 * take the labels right after it, and rebuilds its children from a tree by each child's data.
 */
using UnityEngine;

public class ConditionalBlockContainer : BlockContainer
{
	public bool ElsesValid
	{
		get
		{
			for (int i = 0; i < children.Count; i++)
			{
				if (children[i] is IfBlock)
				{
					return true;
				}
			}
			return false;
		}
	}

	public override void Refresh()
	{
		// For [if with no elses, if with 2 elses, always] the labels are 0, then 1 (elses start at
		// 2, num becomes 4), then 4 for the always block.
		int num = 0;
		for (int i = 0; i < children.Count; i++)
		{
			Block block = children[i];
			block.Simple = Simple;
			RelabelChild(block, num);
			if (block is IfBlock)
			{
				(block as IfBlock).Elses.LabelOffset = num + 1;
				num += (block as IfBlock).Elses.Count;
			}
			num++;
		}
		table.repositionNow = true;
	}

	public override EventNode SyntaxTree
	{
		get
		{
			EventNode syntaxTree = base.SyntaxTree;
			syntaxTree.Data = "do";
			return syntaxTree;
		}
		set
		{
			Clear();
			if (value != null)
			{
				foreach (EventNode child in value.Children)
				{
					if (child.Data == "always")
					{
						this.AddChildFromSyntaxTree<AlwaysBlock>(child);
					}
					else if (child.Data == "if")
					{
						this.AddChildFromSyntaxTree<IfBlock>(child);
					}
				}
			}
		}
	}
}
