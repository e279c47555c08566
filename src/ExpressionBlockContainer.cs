using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the OR'd expressions of one clause as an "or" operator node with one child per expression.
/// When there is exactly one expression, an inline handle is shown instead of the table, and its
/// tree is copied to or from the first block on switching. Moving the first or last expression past
/// the edge moves it into the neighbouring clause.
/// </summary>
public class ExpressionBlockContainer : BlockContainer {

	[Tooltip("Inline handle that mirrors the handle of the first expression block for when this container contains only one element.")]
	[SerializeField] protected ExpressionHandle inlineCondition;

	[Header("Localisation Tags")]
	[SerializeField] protected string firstElementTag = "UI_Either";
	[SerializeField] protected string otherElementTag = "UI_Or";

	public static ParameterCondition XMLFromTree(EventNode tree) {
		// A single child converts to a plain condition. Any other count is wrapped in an OR
		// condition with one sub-condition per child, so three children give an OR holding three.
		if (tree.Children.Count == 1) {
			return ExpressionBlock.XMLFromTree(tree.Children[0]);
		}
		else {
			ParameterCondition con = new ParameterCondition();
			con.combinationOperation = ParameterCondition.ECombinationOp.OR;
			List<ParameterCondition> cons = new List<ParameterCondition>();
			foreach (EventNode child in tree.Children) {
				cons.Add(ExpressionBlock.XMLFromTree(child));
			}
			con.parameterConditions = cons.ToArray();
			return con;
		}
	}
		
	public static EventNode TreeFromXML(ParameterCondition condition) {
		EventNode node = new EventNode("operator", "or");
		// Any non-OR condition is treated as one expression. An OR condition contributes each of
		// its sub-conditions as its own child.
		if (condition.combinationOperation != ParameterCondition.ECombinationOp.OR) {
			node.Children.Add(ExpressionBlock.TreeFromXML(condition));
		}
		else {
			foreach (ParameterCondition con in condition.parameterConditions) {
				node.Children.Add(ExpressionBlock.TreeFromXML(con));
			}
		}
		return node;
	}
		
	public override EventNode SyntaxTree {
		get {
			List<EventNode> trees = new List<EventNode>();
			if (children.Count == 1) {
				// With one child, the inline handle is where edits happen, so its tree is read
				// instead of the block's.
				trees.Add(inlineCondition.SyntaxTree);
			}
			else {
				foreach (Block child in children) { trees.Add(child.SyntaxTree); }
			}
			EventNode res = new EventNode("operator", "or", trees);
			return res;
		}
		set {
			Clear();
			foreach (EventNode child in value.Children) { this.AddChildFromSyntaxTree<ExpressionBlock>(child); }
			if (children.Count > 0) {
				// After rebuilding, the first subtree is copied into both the inline handle and
				// the first block, so either layout shows the same expression.
				inlineCondition.SyntaxTree = value.Children[0];
				children[0].SyntaxTree = value.Children[0];
			}
		}
	}
		
	public override void Initialise() {
		base.Initialise();
		inlineCondition.Panel = Panel;
		inlineCondition.Initialise();
		// The inline handle starts hidden. Refresh reveals it once the container holds exactly one
		// child.
		inlineCondition.gameObject.SetActive(false);
	}
		
	public override void Refresh() {
		if (children.Count > 0) {
			bool single = children.Count == 1;
			// The layout only switches when the child count crosses one. The tree is copied
			// between the inline handle and the first block so the visible edit is not lost.
			if (single && !inlineCondition.gameObject.activeSelf) { Collapse(); }
			else if (!single && inlineCondition.gameObject.activeSelf) { Expand(); }
		}
		base.Refresh();
	}
		
	private void Expand() {
		inlineCondition.gameObject.SetActive(false);
		table.gameObject.SetActive(true);
		children[0].SyntaxTree = inlineCondition.SyntaxTree;
	}
		
	private void Collapse() {
		inlineCondition.gameObject.SetActive(true);
		table.gameObject.SetActive(false);
		inlineCondition.SyntaxTree = children[0].SyntaxTree;
	}
		
	private void InlineUpdated(SyntaxHandle handle) {
		children[0].SyntaxTree = handle.SyntaxTree;
	}
		
	protected override void RelabelChild(Block child, int index) {
		base.RelabelChild(child, index);
		// The first expression is labelled "UI_Either" and every later one "UI_Or", unless the
		// serialised tags are changed.
		child.Description = index == 0 ? firstElementTag : otherElementTag;
	}

	public override bool MoveChildUp(Block child) {
		if (child != First) { return base.MoveChildUp(child); }
		// The owning clause is looked up two transforms above this container. The first child
		// moves to the end of the clause above, and the move returns false if there is no clause
		// above.
		OrBlock block = transform.parent.parent.GetComponent<OrBlock>();
		OrBlock above = block.Container.ChildAbove(block) as OrBlock;
		if (above == null) { return false; }
		above.Expressions.ParentBlock(child, prepend: false);
		above.Expressions.Refresh();
		return true;
	}

	public override bool MoveChildDown(Block child) {
		if (child != Last) { return base.MoveChildDown(child); }
		OrBlock block = transform.parent.parent.GetComponent<OrBlock>();
		OrBlock below = block.Container.ChildBelow(block) as OrBlock;
		if (below == null) { return false; }
		// The last child is prepended to the clause below, mirroring MoveChildUp.
		below.Expressions.ParentBlock(child, prepend: true);
		below.Expressions.Refresh();
		return true;
	}
}
