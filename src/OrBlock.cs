/*
 * Represents one AND-ed clause holding its OR'd expressions in a sub-container. The tree and XML
 * conversions pass through to ExpressionBlockContainer. The container is given its panel and
 * parent clause before it is initialised.
 */
using UnityEngine;

public class OrBlock : Block {

	[Header("UI Elements")]
	[SerializeField] protected BlockContainer subconditions;

	public BlockContainer Expressions { get { return subconditions; } }	

	public static ParameterCondition XMLFromTree(EventNode child) {
		return ExpressionBlockContainer.XMLFromTree(child);
	}
		
	public static EventNode TreeFromXML(ParameterCondition condition) {
		return ExpressionBlockContainer.TreeFromXML(condition);
	}
		
	public override EventNode SyntaxTree { get { return subconditions.SyntaxTree; } set { subconditions.SyntaxTree = value; } }

	public override void Initialise() {
		base.Initialise();
		subconditions.Panel = Panel;
		subconditions.Parent = this;
		subconditions.Initialise();
	}
}
