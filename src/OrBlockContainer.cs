/*
 * Holds the top-level condition clauses as an "and" operator node with one child per clause.
 * XMLFromTree yields one ParameterCondition per clause. Setting the tree clears the container and
 * rebuilds one OrBlock per child.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrBlockContainer : BlockContainer {

	[Header("Localisation Tags")]
	[SerializeField] protected string firstElementTag = "UI_If";
	[SerializeField] protected string otherElementTag = "UI_And";

	public bool ElsesValid { get {
		foreach (Block child in children) {
			// This is true as soon as any child is a clause, and false for an empty container.
			if (child as OrBlock != null) { return true; }
		}
		return false;
	} }
		
	public static List<ParameterCondition> XMLFromTree(EventNode tree) {
		List<ParameterCondition> cons = new List<ParameterCondition>();
		foreach (EventNode child in tree.Children) {
			cons.Add(OrBlock.XMLFromTree(child));
		}
		return cons;
	}
		
	public static EventNode TreeFromXML(IEnumerable<ParameterCondition> parameterConditions) {
		EventNode root = new EventNode("operator", "and");		
		foreach (ParameterCondition con in parameterConditions) {
			root.Children.Add(OrBlock.TreeFromXML(con));
		}
		return root;
	}
		
	public override EventNode SyntaxTree {
		get {
			EventNode res = new EventNode("operator", "and");
			foreach (Block child in children) {
				res.Children.Add(child.SyntaxTree);
			}
			return res;
		}
		set {
			Clear();
			foreach (EventNode child in value.Children) { this.AddChildFromSyntaxTree<OrBlock>(child); }
		}
	}
		
	protected override void RelabelChild(Block child, int index) {
		base.RelabelChild(child, index);
		// The first clause is labelled "UI_If" and later ones "UI_And", unless the serialised tags
		// are changed.
		if (index == 0) { child.Description = firstElementTag; }
		else { child.Description = otherElementTag; }
	}
}
