/*
 * Holds a single expression handle. Its syntax tree and XML conversions pass straight through to
 * ExpressionHandle. The handle is given this block's panel before it is initialised.
 */
using UnityEngine;

public class ExpressionBlock : Block {

	[SerializeField] protected ExpressionHandle condition;

	public static ParameterCondition XMLFromTree(EventNode expression) {
		return ExpressionHandle.XMLFromTree(expression);
	}
		
	public static EventNode TreeFromXML(ParameterCondition condition) {
		return ExpressionHandle.TreeFromXML(condition);
	}
		
	public override EventNode SyntaxTree { get { return condition.SyntaxTree; } set { condition.SyntaxTree = value; } }

	public override void Initialise() {
		base.Initialise();
		condition.Panel = Panel;
		condition.Initialise();
	}
}
