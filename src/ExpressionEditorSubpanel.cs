using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;


/// <summary>
/// Edits one side of a comparison as a list of rows and converts between that list and an operator
/// tree with correct precedence.
/// </summary>
public class ExpressionEditorSubpanel : MonoBehaviour {

	[Header("Prefabs")]
	// Prefabs
	[SerializeField] protected ExpressionEditorRow expressionRowPrefab;
	// UIElements references
	[Header("UI Elements")]
	[SerializeField] protected UIGrid table;
	[SerializeField] protected UIButton newRowButton;

	[Header("Components")]
	// Difference between Equation and Expression editor
	[SerializeField] protected GameObject expressionEqn;

    /// <summary>
    /// Once the row count equals the limit, the new-row button collider is disabled.
    /// </summary>
    [Range(1,32)]
    [SerializeField] protected int rowLimit;
    [SerializeField] protected bool correctBrackets = true;
    public bool isLeft = false;

	// For choices after sifting through variable types.
	private TabMenu _ExpressionMenu;

	// The sub-editor will add this later.
	protected List<ExpressionEditorRow> rows = new List<ExpressionEditorRow>();

    // XML related functions
    public static ParameterCondition XMLFromTree(EventNode tree) {
        if (tree.Type == "operator") {

            ParameterCondition parentCondition = new ParameterCondition();
            parentCondition.combinationOperation = EventNode.operators[tree.Data];

            var conditions = new List<ParameterCondition>();

            // eg equals!
            foreach (var child in tree.Children) {
                conditions.Add(XMLFromTree(child));
            }
            parentCondition.parameterConditions = conditions.ToArray();
            return parentCondition;
        }


        // other option: literal, function of some sort (random!) or variable!
        else if (tree.Type=="literal") {
            return LiteralInput.XMLFromTree(tree);
        }
        else if(tree.Type=="function" && tree.Data=="random") {
            return RandomRange.XMLFromTree(tree);
        }
        else if (tree.Type=="variable") {
            return VariableHandle.XMLFromTree(tree);
        }

        // else?
        return new ParameterCondition();
    }

    public static EventNode TreeFromXML(ParameterCondition expression) {

        ParameterCondition.ECombinationOp comb = expression.combinationOperation;
        // NONE marks a leaf; the checks are ordered so a literal or random takes priority over a
        // field, and a bare val is read as a literal.
        if (comb == ParameterCondition.ECombinationOp.NONE) {
            // Find out if we have a random or a literal (or a field)
            if (expression.literal != null) {
                return LiteralInput.TreeFromXML(expression);
            }
            else if (expression.random != null) {
                return RandomRange.TreeFromXML(expression);
            }
            else if (expression.field != null) {
                return VariableHandle.TreeFromXML(expression);
            }
            else if (expression.fieldName != null) {
                return VariableHandle.TreeFromXML(expression);
            }
            else if (expression.val != null) {
                return LiteralInput.TreeFromXML(expression);          
            }
            else {
                Debug.LogWarning("Empty parameter condition: " + expression.ToXMLString());
                return new EventNode("null");
            }
        }
        else {
            EventNode root = new EventNode("operator",EventNode.operators_inverse[comb]);

            foreach (var child in expression.parameterConditions) {
                root.Children.Add(TreeFromXML(child));
            }
            return root;
        }
    }

    // 'isAdvanced'
    public bool Advanced { get; set; }

    // Scope
    public ExpressionMenu.Scope Scope { get; set; }

    // Overlay up the hierarchy
    public HandleEditorOverlay Overlay { get; set; }


    // Expression Menu
    public TabMenu ExpressionMenu {
        get {
           return this._ExpressionMenu;
        }

        set {
            this._ExpressionMenu = value;
        }
    }
    public EventNode SyntaxTree {
       get {
           return this.GetExpressionSyntaxTree();
       }
       set {
            this.Reset();
            this.SetExpressionSyntaxTree(value);
        }
    }

	// External interface
    public void CheckExpressionSyntaxTree() {
        // Reads the current tree and, if it starts with a non-numeric variable, switches the
        // overlay to non-numeric mode.
        this.CheckExpressionSyntaxTree(this.SyntaxTree);
    }

	// Check first variable.
	#region non-numeric inputs (bool/string)
	public void CheckExpressionSyntaxTree(EventNode value) {
        EventNode firstOperandNode = value;
        // Follows left children down to the leftmost operand, which is the first row's term.
        while (firstOperandNode.Type == "operator") {
            if (firstOperandNode.Children.Count > 0) {
                firstOperandNode = firstOperandNode.Children[0];
            } else {
                break;
            }
        }

        if (firstOperandNode.Type == "variable") {

            // Check if non-numeric.
            var eventVariable = ScenarioCreatorAPI.Instance.GetEventVariable(firstOperandNode.Data, firstOperandNode.Label);

            if (eventVariable != null && !eventVariable.NumberType) {
                this.Overlay.SetNonNumericMode(eventVariable);
                return;
            }
        }

        return;
    }
	#endregion

    #region arithmetic parser

    // The Expression structure here is an infix Tree. The goal is to parse it
    // into a Queue so we can shunting yard it back into a tree with correct
    // precedence.

    private EventNode GetExpressionSyntaxTree() {
        Queue<EventNode> expressionQueue = new Queue<EventNode>();

        // Get the linear (but unstructured with respect to precedence)
        foreach (var row in this.rows) {
            // Add an operator to the end if the row has one.
            if (row.operator_.Valid) {
                expressionQueue.Enqueue(new EventNode("operator",row.operator_.Summary()));
            }

            // Left brackets!
            if (this.Advanced) {
                for (int i=0;i<row.openBracket.Count;++i) {
                    expressionQueue.Enqueue(new EventNode("open"));
                }
            }

            // Add the subtree for each row (pull it out of the dropdown)
            expressionQueue.Enqueue(row.variable.SyntaxTree);

            // Right bracket
            if (this.Advanced) {
                for (int i=0;i<row.closeBracket.Count;++i) {
                    expressionQueue.Enqueue(new EventNode("close"));
                }
            }
        }
        // Linear queue to shunting yarded expression tree
        // (we are interpretting the initial queue using inorder notation (x+y) )

        Queue<EventNode> shuntedTree = new Queue<EventNode>();

        Stack<EventNode> shuntingStack = new Stack<EventNode>();
        // Process queue:
        // If number, push
        // If operator, 
            // One of the arguments comes from the top of the output stack
        // If we hit a bracket, start a sub-expression


        foreach (var tree in expressionQueue) {
            if (tree.Type == "open") {
                shuntingStack.Push(tree);
            } 
            else if (tree.Type=="close") {

                try {
                    // Peek on an empty stack throws when a ")" has no matching "("; the catch
                    // turns that into an error node instead of failing.
                    while (shuntingStack.Peek().Type != "open") {
                        shuntedTree.Enqueue(shuntingStack.Pop());
                    } 
                } catch (System.InvalidOperationException) {
                    // Will throw an exception if we have mustered up mismatched 
                    // brackets in the thingy!
                    // We will rule this expression as invalid and tell the user.
                    // eg ((1 + 2)) as we start this process because we manually generate brackets
                    // CreateDefaultExpressionNode()

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Mismatched brackets in expression.");
                    foreach (var elem in expressionQueue) {
                        sb.AppendLine(elem.ToString());
                    }
                    Debug.LogWarning(sb.ToString());
                    return new EventNode("error","invalid expression");
                }

                // Discard '('
                shuntingStack.Pop();
            }
            // Else if operator
            else if (tree.Type=="operator") {
                // Pops stacked operators while Precedence(tree, top) is false, meaning the stacked
                // one binds at least as tightly; e.g. "1 + 2 * 3" keeps "+" stacked while "*" is
                // pushed, giving 1 2 3 * +.
                while (shuntingStack.Count > 0 && shuntingStack.Peek().Type == "operator" && !EventNode.Precedence(tree.Data,shuntingStack.Peek().Data)) {
                    shuntedTree.Enqueue(shuntingStack.Pop());
                }
                shuntingStack.Push(tree);
            }
            // Variable, literal or random number.
            else {
                shuntedTree.Enqueue(tree);
            }
        }

        // Leftover operators go last; a stray "(" left here by unclosed brackets passes through to
        // the next stage as an operand.
        while (shuntingStack.Count > 0) {
            shuntedTree.Enqueue(shuntingStack.Pop());
        }

        // Now create a correct, nested tree

        Stack<EventNode> treeStack = new Stack<EventNode>();

        // Algorithm
        foreach (var node in shuntedTree) {
            if (node.Type == "operator") {
                // Two arguments come from the tree output thingy
                try {
                    
                    // Popped in reverse, so with postfix "a b -" first is a and second is b,
                    // giving a - b.
                    EventNode second = treeStack.Pop();
                    EventNode first = treeStack.Pop();
                    node.Children = new List<EventNode> {first,second};
                    treeStack.Push(node);
                }
                catch (System.InvalidOperationException) {
                    // Nothing to pop
                    // Log the shunted tree (before exceptions) so we get a good
                    // handle on where it went wrong

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Invalid expression:");
                    foreach (var elem in shuntedTree) {
                        sb.AppendLine(elem.ToString());
                    }
                    Debug.LogWarning(sb.ToString());
                    return new EventNode("error","invalid expression");
                }
            }
            else {
                treeStack.Push(node);
            }
        }
        // With more than one item left, only the top is returned and the rest are dropped; an
        // empty queue gives an "invalid" node.
        return (treeStack.Count > 0)? treeStack.Pop() : new EventNode("invalid");

    }


    // Separate function to unpick a logical condition tree into rows.
    private void LineariseTree(EventNode tree, ref Queue<EventNode> output, bool root=false) {
        // Each operator needs an expression line!
        // If the child is another operator, we need nested brackets
        // Else we can just give it to a line.

        // Remember left subtrees come first because of outside-in reading
        if (tree.Type == "operator") {
            // Only open with a bracket if it's not the root.
            if (!root) {
                // Only operator nodes are read; their first two children are assumed to exist.
                var opBracket = new EventNode("open","(");
                output.Enqueue(opBracket);
            }

            // left then right!
            LineariseTree(tree.Children[0], ref output);
            output.Enqueue(tree);                    
            LineariseTree(tree.Children[1], ref output);

            // only close with a bracket if it's not the root.
            if (!root) {
                var opBracket = new EventNode("close",")");
                output.Enqueue(opBracket);
            }
            return;
        }
        else {
            output.Enqueue(tree);
        }
        return;

    }

    /// <summary>
    /// Rows are created first, one per term, and filled afterwards, because bracket edits need
    /// every row and its limits to exist.
    /// </summary>
    private void SetExpressionSyntaxTree(EventNode tree) {

        // In order to have brackets when needed, we need to unpick an expression tree.

        // Start by unpick the tree.
        Queue<EventNode> lin = new Queue<EventNode>();
        this.LineariseTree(tree,ref lin, true);

        // First row!
        this.AddNewRow();

        // Create a row for each component.
        foreach (var elem in lin) {
            if (elem.Type == "operator") {
                this.AddNewRow();
            }
        }
        // This refresh sets the bracket limits and first/last flags before any bracket counts are
        // applied.
        this.Refresh();

        // Set the operators and expression subtrees!
        int rowCount = 0;
        foreach (var elem in lin) {
            var row = this.rows[rowCount];
            // Operators belong to the next row!
            if (elem.Type == "operator") {
                // An operator starts the next row's term, so the index moves on before the
                // operator is written.
                rowCount++;
                rows[rowCount].operator_.dropdown.value = elem.Data;
            }
            else if (elem.Type == "open") {
                // Through ChangedBracket, this also runs the row's clearing and the panel's
                // rebalance, which may move counts the tree put elsewhere.
                row.openBracket.Count++;
                row.ChangedBracket(row.openBracket,1);
            }
            else if (elem.Type == "close") {
                row.closeBracket.Count++;
                row.ChangedBracket(row.closeBracket,1);
            }
            else {
                // var, literal or a random
                row.variable.Scope = this.Scope;
                // Only the first row of the left side may hold a non-numeric variable.
                row.variable.AllowNonNumeric = (this.isLeft && rowCount == 0);
                row.variable.SyntaxTree = elem;
            }
        }

        this.Refresh();
    }

    #endregion

    #region setup

	// Initialisation
    public void Initialise() {
        this.Advanced = true;
        // Uses Add, not Set, so calling Initialise twice would create two rows for each click.
        EventDelegate.Add(this.newRowButton.onClick,ClickedNewRow);

    }


    // Remove the editor rows.
    public void Reset() {
        foreach (var elem in this.rows) {
            // Destroy is deferred until the end of the frame, so the list is cleared here and rows
            // are rebuilt at once.
            GameObject.Destroy(elem.gameObject);
        }
        this.rows.Clear();
    }

    protected  void Refresh() {

        // How many assignable brackets (the bounds).
        int maxBrackets = Mathf.Max(rows.Count-2,0);

        // Refresh the brackets.
        for (int i = 0; i < this.rows.Count; ++i) {

            var row = rows[i];

            // Refresh the bracket options.
            row.openBracket.Limit = Mathf.Min(maxBrackets,this.rows.Count - i - 1);
            row.closeBracket.Limit = Mathf.Min(maxBrackets,i);
            row.Advanced = this.Advanced;
            row.name = string.Format("{0}. Expression Row",(i+1));
            row.FirstRow = (i == 0);
            row.LastRow = (i == this.rows.Count-1);
            row.Refresh();
        }

        // Refresh the expression control
        if (this.correctBrackets) {
            this.CorrectBrackets();
        }

        // A count at or past the limit disables the button.
        bool limitReached = (this.rows.Count >= this.rowLimit);
        
        this.newRowButton.GetComponent<Collider>().enabled = !limitReached;

        this.table.repositionNow = true;
    }

	// Move a row up in the table
	// Simply swap the references to the variable handles between the two rows!
	public void MoveRowUp(ExpressionEditorRow row) {

		int thisRowIndex = this.rows.IndexOf(row);

		// Clamped index: for the first row this swaps the row with itself, which changes nothing.
		// Only terms move; operators and brackets stay in place.
		int previousRowIndex = Mathf.Max(0,thisRowIndex-1);

		var previousRow = this.rows[previousRowIndex];

		// We don't swap operators, just move it through the expression.
		EventNode syntaxTree = previousRow.variable.SyntaxTree;
		previousRow.variable.SyntaxTree = row.variable.SyntaxTree;
		row.variable.SyntaxTree = syntaxTree;
	}

	public void MoveRowDown(ExpressionEditorRow row) {
		// Same as above but down.
		int thisRowIndex = this.rows.IndexOf(row);

		int previousRowIndex = Mathf.Min(this.rows.Count-1,thisRowIndex+1);

		var previousRow = this.rows[previousRowIndex];

		// We don't swap operators, just move it through the expression.
		EventNode syntaxTree = previousRow.variable.SyntaxTree;
		previousRow.variable.SyntaxTree = row.variable.SyntaxTree;
		row.variable.SyntaxTree = syntaxTree;
	
	}

	// Delete a row
	public void DeleteRow(ExpressionEditorRow row) {

		this.rows.Remove(row);

		GameObject.Destroy(row.gameObject);

        // Keeps at least one row so the tree always has an operand.
        if (rows.Count == 0) {
            AddNewRow();
        }

		this.Refresh();
	}

	#endregion

    #region bracket checks

    // Cap brackets at the right size
    public void CorrectBrackets() {

        // Check if totals of open / close brackets is correct.
        // Return if so.

        if (this.rows.Count == 0) {
            return;
        }

        int maxBrackets = Mathf.Max(this.rows.Count-2,0);

        // Add up brackets.
        int openSum = 0;
        int closeSum = 0;
        foreach (var row in this.rows) {
            // The outer brackets are marked increase-only so they cannot be lowered from the
            // dropdown.
            row.openBracket.IncreaseOnly = row.FirstRow;
            row.closeBracket.IncreaseOnly = row.LastRow;
            openSum += row.openBracket.Count;
            closeSum += row.closeBracket.Count;
        }


        // Increase first openBracket count to match maxBrackets - totalOpenBrackets
        this.rows[0].openBracket.Count += Mathf.Max(maxBrackets - openSum,0);


        // Increase last closeBracket count to match maxBrackets - totalCloseBrackets
        this.rows.Last().closeBracket.Count += Mathf.Max(maxBrackets - closeSum,0);
    }

    /// <summary>
    /// Keeps bracket totals steady: adding one here removes the same number from other rows, and
    /// removing one returns it to the outer row.
    /// </summary>
    public void ChangedBracket(ExpressionEditorRow row,BracketDropdown bracket,int change) {

        // If we alter a bracket, we shift somewhere to mirror the change.

        // Bracket has just been increased
        // We need to reduce some other bracket by the same amount (down to 0 minimum)
        // Before modifying our own bracket count.
        if (!this.correctBrackets) {
            return;
        }

        if (change > 0) {
            // Get the inverted bracket type, and try to remove that many.
            // Remove from top down for open, bottom up for close

            // Open bracket added.
            if (bracket.type == BracketDropdown.Type.Open) {
                // Open brackets are taken from the top down and close brackets from the bottom up;
                // once change reaches 0 the Min gives 0, so later rows are not touched.
                for (int i = 0; i < this.rows.Count; i++) {
                    var otherRow = this.rows[i];

                    // Remove from that row
                    if (otherRow != row && otherRow.openBracket.Count > 0) {
                        int diff = Mathf.Min(change,otherRow.openBracket.Count);
                        otherRow.openBracket.Count -= diff;
                        change -= diff;
                    }
                }
            }
            // Close bracket added.
            else if (bracket.type == BracketDropdown.Type.Close) {
                for (int i = this.rows.Count-1; i >= 0; i--) {
                    var otherRow = this.rows[i];

                    // Remove from that row
                    if (otherRow != row && otherRow.closeBracket.Count > 0) {
                        int diff = Mathf.Min(change,otherRow.closeBracket.Count);
                        otherRow.closeBracket.Count -= diff;
                        change -= diff;
                    }
                }
            }
        }

        // Bracket has been decreased
        // Add to the correct bracket section
        else if (change < 0) {
            change = Mathf.Abs(change);
            if (bracket.type == BracketDropdown.Type.Open) {
                // Freed brackets always return to the outermost positions, the first row's open or
                // the last row's close.
                this.rows[0].openBracket.Count += change;
                
            } else if (bracket.type == BracketDropdown.Type.Close) {
                this.rows[this.rows.Count-1].closeBracket.Count += change;
            }
        }

        this.CorrectBrackets();
    }
    #endregion

    #region user interface callbacks

    // Interface callbacks

    private ExpressionEditorRow AddNewRow() {

        var newRow = GameObject.Instantiate(this.expressionRowPrefab) as ExpressionEditorRow;
        // Rows go under the grid and are scaled to one so NGUI lays them out at the right size.
        newRow.transform.parent = this.table.transform;
        newRow.transform.localPosition = Vector3.zero;
        newRow.transform.localScale = Vector3.one;

        // Initialisation / linking to expression handles in the menu
        bool allowNonNumeric = (this.isLeft && this.rows.Count == 0);
        newRow.variable.Menu = this.ExpressionMenu;
        newRow.variable.Scope = this.Scope;
        newRow.variable.AllowNonNumeric = allowNonNumeric;
        newRow.variable.Initialise();

        this.rows.Add(newRow);

        // The Panel link is set after the row is added to the list, so row callbacks find it in
        // rows.
        newRow.Panel = this;
        return newRow;
    }

    public void ClickedNewRow() {
        this.AddNewRow();
        this.Refresh();

    }

    public void ClickedToggleAdvanced() {
        // Reads UIToggle.current, so this is only valid when called from an NGUI toggle callback.
        this.Advanced = UIToggle.current.value;
        this.Refresh();

    }

    #endregion
}
