/*
 * Handles a slot that can only hold an event variable, with no literal or random editors. Any
 * non-empty node is treated as a variable reference and shown by its label and tooltip. Its
 * conversions match the ones in the general variable handle. Clicking opens the shared variable
 * overlay straight away, and applying it fires onVariableSelected.
 */
using UnityEngine;
using System.Collections.Generic;

public class VariableHandleFixed : SyntaxHandle
{
	public enum VariableMode { Literal, Random, Variable }

	[SerializeField]
	protected UILabelAutotranslate label;
	[SerializeField]
	protected TooltipObject tooltip;

	private VariableSelectOverlay variableOverlay;

	public ExpressionMenu.Scope Scope { get; set; }
	public bool AllowNonNumeric { get; set; }
	public List<EventDelegate> onVariableSelected = new List<EventDelegate>();

    public override EventNode SyntaxTree
    {
		get
		{
			return base.SyntaxTree;
		}
		set
		{
            base.SyntaxTree = value;
            // An empty node shows the prompt and hides the tooltip.
            if (value.IsNull)
			{
				label.SetInitialText("UI_Choose_An_Option");
				if (tooltip != null)
				{
					tooltip.gameObject.SetActive(false);
					tooltip.localisationTag = string.Empty;
				}
			}
			else
			{
				// Any non-empty node is looked up as a variable whatever its Type, and an unknown
				// one restores the original label.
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
			}
		}
	}

	public static EventNode TreeFromXML(ParameterCondition condition)
	{
		return new EventNode("variable", condition.field.fieldName, null, condition.target.ToString());
    }

    static public ParameterCondition XMLFromTree(EventNode tree)
    {
        EventVariable var = ScenarioCreatorAPI.Instance.GetEventVariable(tree.Data, tree.Label);
        if (var == null)
        {
            return null;
        }

        ParameterCondition condition = new ParameterCondition();
        FieldVal arg = new FieldVal();

        arg.fieldName = tree.Data;
        condition.target = var.ReflectionTarget;
        condition.arguments = new BaseArgument[1] { arg };
        return condition;
    }

    public override void Initialise()
	{
		base.Initialise();
        SyntaxTree = EventNode.Null;

        variableOverlay = CUIManager.instance.GetOverlay<VariableSelectOverlay>();
	}
	public void ClickedDropdown()
	{
		// Gives the overlay this slot's scope and numeric rule, which IsInScope uses to filter
		// rows.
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
		// Invoked from VariableSelectOverlay.ClickedApply.
		EventDelegate.Execute(onVariableSelected);
	}
}
