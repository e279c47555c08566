/*
 * Edits a condition as either a numeric comparison or a non-numeric comparison. A numeric
 * comparison is built from a left and a right ExpressionEditorSubpanel joined by a comparator,
 * while a non-numeric comparison is held by one NonNumericExpressionEditorSubpanel. EditState
 * picks which of these SyntaxTree reads from, and the SyntaxTree setter picks the state by looking
 * up the first operand as an event variable. Static helpers convert between EventNode trees and
 * ParameterCondition records. A non-numeric variable compared with a value is stored as one field
 * comparison, and every other tree is stored as nested conditions through the sub-panel helpers.
 * Initialise must run before use so that the sub-panels have their overlay and their menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ExpressionEditorOverlay : HandleEditorOverlay {

    // The UI Table
    [Header("Expression")]
    [SerializeField] protected UITable table;

    // Sub-Panels
    [SerializeField] protected ExpressionEditorSubpanel leftExpression;
    [SerializeField] protected ExpressionEditorSubpanel rightExpression;
    [SerializeField] protected NonNumericExpressionEditorSubpanel nonNumericExpression;
    [SerializeField] protected GameObject expressionContainer;
    [SerializeField] protected GameObject nonNumericContainer;
    [SerializeField] protected UILabel comparatorLabel;
    [SerializeField] protected UILabel comparatorLabelNonNumeric;

    // Readout
    [Header("Preview")]
    [SerializeField] protected UILabel preview;

    // Comparator
    private string _comparator;
    /// <summary>
    /// Setting the comparator also writes it to both labels, so the numeric and non-numeric views
    /// always show the same operator.
    /// </summary>
    private string Comparator {
        get {
            return this._comparator;
        }
        set {
            this._comparator = value;

            this.comparatorLabel.text = this._comparator;
            this.comparatorLabelNonNumeric.text = this._comparator;
        }
    }

    // Scope
    private ExpressionMenu.Scope _scope;
    public State EditState { get; set; }

    public enum State {
        Expression,
        NonNumeric
    }

    // Scope
    public ExpressionMenu.Scope Scope {
        get {
            return this._scope;
        }

        set {
            // The scope is pushed to all three sub-panels, so each of them holds the same scope
            // whichever mode is shown.
            this._scope = value;

            this.leftExpression.Scope = value;
            this.rightExpression.Scope = value;
            this.nonNumericExpression.Scope = value;
        }
    }

	#region ParameterCondition interface
	/// <summary>
	/// Example: '!=' with a non-numeric variable and the literal 'True', where the variable is a
	/// bool stored as an int, becomes comparison NOT_EQUAL, with fieldName set to the variable
	/// node's Data, target set to its ReflectionTarget and val set to '1'.
	/// </summary>
	public static ParameterCondition XMLFromTree(EventNode tree) {
		ParameterCondition condition = new ParameterCondition();

		// A non-numeric variable compared with a value is stored as a field comparison.
		if (tree.Children.Count == 2) {
			EventNode firstOperandNode = tree.Children[0];
			if (firstOperandNode.Type == "variable") {
				var eventVariable = ScenarioCreatorAPI.Instance.GetEventVariable(firstOperandNode.Data, firstOperandNode.Label);

				if (eventVariable != null && !eventVariable.NumberType) {
					ParameterCondition.ECombinationOp op = ParameterCondition.ECombinationOp.EQUALS;
					// An operator missing from the table is logged and then treated as EQUALS.
					if (!EventNode.operators.ContainsKey(tree.Data)) {
						Debug.LogError(string.Format("operator '{0}' not understood.", tree.Data));
					}
					else {
						op = EventNode.operators[tree.Data];
					}

					// Only NOT_EQUAL is kept; any other operator, such as '>', is stored as
					// EQUALS.
					if (op == ParameterCondition.ECombinationOp.NOT_EQUAL) {
						condition.comparison = ParameterCondition.EComparison.NOT_EQUAL;
					}
					else {
						condition.comparison = ParameterCondition.EComparison.EQUALS;
					}

					condition.target = eventVariable.ReflectionTarget;
					condition.fieldName = firstOperandNode.Data;
					condition.val = tree.Children[1].Data;

					// Booleans stored as ints
					if (eventVariable.appearance == "bool" && eventVariable.Type == typeof(int)) {
						condition.val = (tree.Children[1].Data.ToLower() == "true") ? "1" : "0";
					}
					return condition;
				}
			}
		}

		// Every other tree, including one whose first operand is a numeric variable, becomes a
		// combination condition whose children are converted by the sub-panel helper.
		condition.combinationOperation = EventNode.operators[tree.Data];

		var conditions = new List<ParameterCondition>();
		foreach (var child in tree.Children) {
			conditions.Add(ExpressionEditorSubpanel.XMLFromTree(child));
		}
		condition.parameterConditions = conditions.ToArray();
		return condition;
	}

    /// <summary>
    /// A condition with no child conditions is a field comparison, rebuilt as an operator over a
    /// variable node (labelled with the target name) and a value node; if it has no field name, it
    /// becomes EventNode.Null.
    /// </summary>
    public static EventNode TreeFromXML(ParameterCondition condition) {
        // If it's empty...
        if (condition.parameterConditions == null || condition.parameterConditions.Length < 1) {
			if (string.IsNullOrEmpty(condition.fieldName)) {
				// We rule it null.
				return EventNode.Null;
			}

			ParameterCondition.ECombinationOp op = ParameterCondition.ECombinationOp.EQUALS;
			if (condition.comparison == ParameterCondition.EComparison.NOT_EQUAL) {
				op = ParameterCondition.ECombinationOp.NOT_EQUAL;
			}
			EventNode opNode = new EventNode("operator",EventNode.operators_inverse[op]);
			opNode.Children.Add(new EventNode("variable",condition.fieldName,null,condition.target.ToString()));

            // Check event variable for value
            var eventVar = ScenarioCreatorAPI.Instance.GetEventVariable(condition.fieldName, condition.target.ToString());
            // A field name that the API cannot resolve keeps its stored value as a literal.
            if (eventVar != null && eventVar.appearance == "bool" && eventVar.Type == typeof(int))
            {
                // A stored '1' reads back as True, and any other stored value reads back as False.
                opNode.Children.Add(new EventNode("literal",(condition.val == "1") ? "True" : "False"));
            }
            else if (eventVar != null && eventVar.outcomeListData == "country")
            {
                opNode.Children.Add(new EventNode("country", condition.val));
            }
            else
            {
                opNode.Children.Add(new EventNode("literal",condition.val));
            }
			return opNode;
		}

        // Any other condition is rebuilt as its combination operator, with each child condition
        // converted by the sub-panel helper.
        EventNode n = new EventNode("operator",EventNode.operators_inverse[condition.combinationOperation]);
        foreach (var c in condition.parameterConditions) {
            n.Children.Add(ExpressionEditorSubpanel.TreeFromXML(c));
        }
        return n;
    }

    public static EventNode BlankTree {
        get {
            List<EventNode> children = new List<EventNode>();
            children.Add(EventNode.Null);
            children.Add(EventNode.Null);
            // Two Null operands under '=' give an empty comparison to start editing from.
            return new EventNode("operator","=",children);
        }
    }
    /// <summary>
    /// Builds a placeholder comparison for a newly chosen non-numeric variable, using the current
    /// comparator and a 'not set' literal until a value is picked.
    /// </summary>
    public EventNode GetNonNumericNode(EventVariable var) {
        string nodeType = "operator";
        string comparatorString = this.Comparator;

        // Children
        List<EventNode> children = new List<EventNode>();
        children.Add(new EventNode("variable",var.CamelCaseID,null,var.ReflectionTarget.ToString()));
        children.Add(new EventNode("literal","not set"));

        // Create the new node
        EventNode newNode = new EventNode(
            nodeType,
            comparatorString,
            children);

        return newNode;
    }

    public static EventNode RandomTree {
        get {
            List<EventNode> children = new List<EventNode>();
            List<EventNode> randomNodeChildren = new List<EventNode>();

            randomNodeChildren.Add(new EventNode("literal","0", label: "minimum"));
            randomNodeChildren.Add(new EventNode("literal","1", label: "maximum"));
            children.Add(new EventNode("function","random",randomNodeChildren));
            children.Add(new EventNode("literal","0.5"));

            // Compares a random value drawn between the literals 0 and 1 against 0.5.
            return new EventNode("operator",">",children);
        }
    }
	#endregion

	#region external interface

	// Check first variable.
	#region non-numeric inputs (bool/string)

	public override EventNode SyntaxTree {
	    get {
	        // In expression mode the tree is rebuilt from the two sub-panels each time it is read,
	        // so it reflects their current rows.
	        switch (this.EditState) {

	            case State.Expression: {
	                    List<EventNode> children = new List<EventNode> {
	                        leftExpression.SyntaxTree,
	                        rightExpression.SyntaxTree
	                    };
	                    EventNode tree = new EventNode("operator", Comparator, children);
	                    return tree;
	                }

	            default: {
	                    return nonNumericExpression.SyntaxTree;
	                }

	        }
	    }

	    set {
	        // A tree with fewer than two operands is rejected with a warning, and the editor keeps
	        // its current state.
	        if (value.Children.Count < 2) {
	            Debug.LogWarning("Bad expression given to expression editor.");
	            return;
	        }
	        EventNode firstOperandNode = value.Children[0];
	        if (firstOperandNode.Type == "variable") {

	            // Check if non-numeric.
	            var eventVariable = ScenarioCreatorAPI.Instance.GetEventVariable(firstOperandNode.Data, firstOperandNode.Label);

	            if (eventVariable != null && !eventVariable.NumberType) {
	                // The mode is switched before the tree is handed over; no variable is passed,
	                // so the given tree is not replaced by a placeholder.
	                this.SetNonNumericMode();
	                this.nonNumericExpression.SyntaxTree = value;
	                Comparator = value.Data;
	                return;
	            }
	        }

	        // Else, we'll treat it as a comparison tree.
	        this.SetExpressionMode();
	        Comparator = value.Data;
	        // Only the first two operands are used, and each sub-panel's SyntaxTree setter resets
	        // its rows before rebuilding them.
	        this.leftExpression.SyntaxTree = value.Children[0];
	        this.rightExpression.SyntaxTree = value.Children[1];
	    }
	}
	#endregion

	public override void Initialise() {
	    base.Initialise();

	    // Set-up sub-panels
	    this.leftExpression.isLeft = true;
	    // isLeft lets only the left panel's first row accept a non-numeric variable; the overlay
	    // link lets a panel switch this editor into non-numeric mode when such a variable is
	    // picked.
	    this.leftExpression.Overlay = this;
	    this.rightExpression.Overlay = this;
	    this.nonNumericExpression.Overlay = this;

	    // Set up buttons
	    this.comparatorDropdown.SetFunctionObject(this);
	    this.comparatorDropdownNonNumeric.SetFunctionObject(this);

	    // All three panels share one expression menu, which must be set before any rows are
	    // created, since AddNewRow hands the menu to each new row.
	    this.nonNumericExpression.ExpressionMenu = this.expressionDropdown;
	    this.leftExpression.ExpressionMenu = this.expressionDropdown;
	    this.rightExpression.ExpressionMenu = this.expressionDropdown;
	    this.leftExpression.Initialise();
	    this.rightExpression.Initialise();

	    this.nonNumericExpression.Initialise();
	}

	#endregion

	#region interface
	public override void SetNonNumericMode(EventVariable var = null)
	{
	    this.EditState = State.NonNumeric;
	    this.expressionContainer.SetActive(false);
	    this.nonNumericContainer.SetActive(true);

	    // When a variable is given, as happens when a panel detects a non-numeric first operand,
	    // the non-numeric panel is loaded with a fresh placeholder comparison for it.
	    if (var != null)
	    {
	        nonNumericExpression.SyntaxTree = this.GetNonNumericNode(var);
	    }
	}

	public override void SetExpressionMode()
	{
	    this.EditState = State.Expression;
	    this.expressionContainer.SetActive(true);
	    this.nonNumericContainer.SetActive(false);
	}

	public override void SetExpressionMode(EventNode tree)
	{
		SetExpressionMode();

		// Stuff the tree into the left expression tree
		if (tree != null)
		{
			this.leftExpression.SyntaxTree = tree;
			// The right side gets an empty variable node, so that it is rebuilt as a single blank
			// row.
			this.rightExpression.SyntaxTree = new EventNode("variable",string.Empty);
		}
		else {
			Debug.LogError("Why is this null?");
		}
	}


	public override void Refresh()
	{
	    base.Refresh();

	    table.repositionNow = true;
	    // SyntaxTree is rebuilt here, so the preview shows the summary of whichever mode is
	    // active.
	    preview.text = string.Format("{1}",CLocalisationManager.GetText("UI_XML_Output",false,string.Empty),this.SyntaxTree.Summary(true));
	}
	#endregion

	#region event callbacks
	public void SelectedComparator(string comp) {
        this.Comparator = comp;
        // The non-numeric panel keeps its own copy of the comparator, so it is updated alongside
        // the labels.
        this.nonNumericExpression.comparator = comp;
        this.Refresh();
    }
    #endregion
}
