/*
 * Provides a text field for a literal value, whose syntax tree is a "literal" node carrying the
 * field's text.
 */
using UnityEngine;

public class LiteralInput : MonoBehaviour {

	[Header("UI Elements")]
	[SerializeField] protected UIInput input;

	public static ParameterCondition XMLFromTree(EventNode tree) {
		ParameterCondition con = new ParameterCondition();
		LiteralVal val = new LiteralVal();
		// The tree's text becomes the only argument of the condition, wrapped in a LiteralVal.
		con.arguments = new BaseArgument[]{ val };
		val.val = tree.Data;
		return con;
	}
		
	public static EventNode TreeFromXML(ParameterCondition condition) {
		// Reading goes through condition.literal rather than the arguments array written above.
		EventNode node = new EventNode("literal", condition.literal.val);
		return node;
	}
		
	public static EventNode BlankTree {
		get { return new EventNode("literal", "not set"); }
	}

	public EventNode SyntaxTree { 
		get {
			return new EventNode("literal", input.value);
		}
		set {
			input.value = value.Data;
		}
	}

	void OnEnable() {
		// On each enable, the input's value is reset to its label's current text.
		input.value = input.label.text;
	}
}
