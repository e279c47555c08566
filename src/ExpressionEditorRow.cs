/*
 * Represents one editable term of a sub-panel expression: an operator joining it to the row above,
 * open and close bracket counts, and a variable handle holding its subtree. The owning panel sets
 * FirstRow, LastRow and Advanced before calling Refresh. The row passes bracket changes, moves and
 * deletions back to that panel.
 */
using UnityEngine;

public class ExpressionEditorRow : MonoBehaviour {

    // Container
    [Header("Terms")]
    [SerializeField] protected GameObject simpleSpacer;
    [SerializeField] protected UITable table;

    // Operator
    [SerializeField] public OperatorDropdown operator_;

    // Bracket dropdowns
    [SerializeField] public BracketDropdown openBracket;
    [SerializeField] public VariableHandle variable;
    [SerializeField] public BracketDropdown closeBracket;

	// Buttons
	[Header("Buttons")]
	[SerializeField] public GreyOutButton deleteButton;
	[SerializeField] public GreyOutButton moveUpButton;
	[SerializeField] public GreyOutButton moveDownButton;

    #region inputs
    public enum SubexpressionType {
        Variable,
        Literal,
        RandomInt,
        RandomFloat
    }

    // Is this the first row in the expression?
    public bool FirstRow { get; set; }
    public bool LastRow { get; set; }

    public bool Advanced { get; set; }

    // This expression line belongs to
    public ExpressionEditorSubpanel Panel { get; set; }
    #endregion

    #region setup
    // Refresh the UI elements in the row.
    public void Refresh() {
        // The first row has no operator, and the panel's parser only enqueues an operator when it
        // is valid.
        operator_.Valid = !FirstRow;

        moveUpButton.Valid = !FirstRow;
        moveDownButton.Valid = !LastRow;

        // Delete is disabled only when this row is both first and last, that is, the sole row.
        deleteButton.Valid = !FirstRow || !LastRow;

        moveUpButton.Active = Advanced;
        moveDownButton.Active = Advanced;
        openBracket.Active = Advanced;
        closeBracket.Active = Advanced;

        simpleSpacer.SetActive(!Advanced);

        table.repositionNow = true;
    }

    public void Start() {
        // Picking a variable asks the panel to check whether its first operand is non-numeric.
        EventDelegate.Set(this.variable.onVariableSelected,OnVariableUpdate);
    }

    public void OnVariableUpdate() {
        Debug.Log("VARAIBLE UPDATED");
        this.Panel.CheckExpressionSyntaxTree();
        table.repositionNow = true;
    }
    #endregion


    #region external calls

    public void ChangedBracket(BracketDropdown bracket,int change) {
        // Changing a bracket triggers automatic bracket count correction in the 
        // sub-panel

        // If we increase open brackets, clear this row's close brackets
        if (bracket == this.openBracket && bracket.Count > 0) {
            int diff = this.closeBracket.Count;
            this.closeBracket.Count = 0;
            this.Panel.ChangedBracket(this,closeBracket,-diff);
        }
        else if (bracket == this.closeBracket && bracket.Count > 0) {
            int diff = this.openBracket.Count;
            this.openBracket.Count = 0;
            this.Panel.ChangedBracket(this, openBracket, -diff);
        }

        this.Panel.ChangedBracket(this, bracket, change);
    }

	// Clicked one of the buttons.
	public void ClickedMoveRowUp() {
		this.Panel.MoveRowUp(this);
	}

	public void ClickedMoveRowDown() {
		this.Panel.MoveRowDown(this);
	}

	public void ClickedDeleteRow() {
		this.Panel.DeleteRow(this);
	}
    #endregion
}
