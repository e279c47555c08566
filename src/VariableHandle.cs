/*
 * Drives one value slot that can hold a literal, a random range or an event variable, and Mode
 * shows the editor for the current choice. The SyntaxTree getter asks the active editor for its
 * node, and the setter reads the node's Type and Data to pick a mode and pass the node on. The
 * static methods convert between a "variable" node and a ParameterCondition with a FieldVal
 * argument. The click handlers open the tab menu, switch mode or open the shared variable overlay,
 * and onVariableSelected fires after a literal or random choice or after the overlay applies.
 */
using UnityEngine;
using System.Collections.Generic;

public class VariableHandle : SyntaxHandle
{
	public enum VariableMode { Literal, Random, Variable }

	[SerializeField]
	[Header("Input Methods")]
	protected LiteralInput literalEditor;
	[SerializeField]
	protected RandomRange randomEditor;
	[SerializeField]
	[Header("Menu")]
	protected Transform menuAnchor;
	[SerializeField]
	protected UILabelAutotranslate label;
	[SerializeField]
	protected TooltipObject tooltip;

	/// <summary>
	/// A new handle starts in Variable mode.
	/// </summary>
	private VariableMode _mode = VariableMode.Variable;
	private VariableSelectOverlay variableOverlay;

	public TabMenu Menu { get; set; }
	public ExpressionMenu.Scope Scope { get; set; }
	public bool AllowNonNumeric { get; set; }
	public List<EventDelegate> onVariableSelected = new List<EventDelegate>();
	public VariableMode Mode
	{
		get
		{
			return _mode;
		}
		set
		{
			if (literalEditor) literalEditor.gameObject.SetActive(value == VariableMode.Literal);
			if (randomEditor) randomEditor.gameObject.SetActive(value == VariableMode.Random);
			// The variable label lives on the parent object, which is shown only in Variable mode.
			transform.parent.gameObject.SetActive(value == VariableMode.Variable);

			_mode = value;
		}
	}

    public override EventNode SyntaxTree
    {
		get
		{
			// Literal mode with no editor returns a blank literal. Random mode with no
			// randomEditor falls through to the stored base node.
			if (Mode == VariableMode.Literal) return (literalEditor != null) ? literalEditor.SyntaxTree : LiteralInput.BlankTree;
			else if (Mode == VariableMode.Random && randomEditor != null) return (randomEditor != null) ? randomEditor.SyntaxTree : RandomRange.BlankTree;
			else return base.SyntaxTree;
		}
		set
		{
            // The base node is stored first, which is what the getter returns in Variable mode.
            base.SyntaxTree = value;
            // An empty node shows the "choose an option" prompt and hides the tooltip.
            if (value.IsNull)
			{
				label.SetInitialText("UI_Choose_An_Option");
				if (tooltip != null)
				{
					tooltip.gameObject.SetActive(false);
					tooltip.localisationTag = string.Empty;
				}
				Mode = VariableMode.Variable;
			}
			else if (value.Type == "variable")
			{
				// The variable is looked up by name and target label. If none is found, the label
				// falls back to its original text.
				EventVariable variable = ScenarioCreatorAPI.Instance.GetEventVariable(value.Data, value.Label);
				if (variable != null)
				{
					label.SetInitialText(variable.variableString);
					if (tooltip != null)
					{
						tooltip.gameObject.SetActive(true);
						tooltip.localisationTag = variable.tooltip;
					}
				}
				else label.UseOriginalLabel();
				Mode = VariableMode.Variable;
			}
			else if (value.Type == "literal")
			{
				Mode = VariableMode.Literal;
				literalEditor.SyntaxTree = value;
			}
			else if (value.Type == "function" && value.Data == "random")
			{
				Mode = VariableMode.Random;
				randomEditor.SyntaxTree = value;
			}
		}
	}

	public static EventNode TreeFromXML(ParameterCondition condition)
	{
		// The node's Label holds the target as a string, and XMLFromTree passes Data and Label
		// back to GetEventVariable.
		return new EventNode("variable", condition.field.fieldName, null, condition.target.ToString());
    }

    static public ParameterCondition XMLFromTree(EventNode tree)
    {
        EventVariable var = ScenarioCreatorAPI.Instance.GetEventVariable(tree.Data, tree.Label);
        if (var == null)
        {
            // Returns null when no event variable matches, so callers get no condition.
            return null;
        }

        ParameterCondition condition = new ParameterCondition();
        FieldVal arg = new FieldVal();

        arg.fieldName = tree.Data;
        // The target comes from the variable itself, not from the node's Label.
        condition.target = var.ReflectionTarget;
        condition.arguments = new BaseArgument[1] { arg };
        return condition;
    }

    public override void Initialise()
	{
		base.Initialise();
        // Setting the empty node here shows the prompt label and selects Variable mode.
        SyntaxTree = EventNode.Null;

        variableOverlay = CUIManager.instance.GetOverlay<VariableSelectOverlay>();
	}
	public void ClickedDropdown()
	{
		// Menu must be assigned before the dropdown is clicked.
		Menu.ToggleAt(this, menuAnchor, false);
	}
	public void ClickedLiteral()
	{
		Mode = VariableMode.Literal;
		EventDelegate.Execute(onVariableSelected);
	}
	public void ClickedRandom()
	{
		Mode = VariableMode.Random;
		EventDelegate.Execute(onVariableSelected);
	}
	public void ClickedVariable()
	{
		Mode = VariableMode.Variable;

		// The overlay filters its rows by these two values in IsInScope, so they are copied in
		// before it opens.
		variableOverlay.Scope = Scope;
		variableOverlay.AllowNonNumeric = AllowNonNumeric;
		OpenEditor(variableOverlay);
	}
	public void OnClick()
	{
		ClickedDropdown();
	}
	public void OnApply()
	{
		// Called by VariableSelectOverlay.ClickedApply when the chosen variable is applied.
		EventDelegate.Execute(onVariableSelected);
	}
}
