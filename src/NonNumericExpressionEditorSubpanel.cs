/*
 * Edits a comparison whose left operand is a non-numeric variable: a variable dropdown, a
 * comparator, and a value chosen by a two-label toggle for booleans or a dropdown list for
 * enumerations. Incoming trees are checked by their left-most operand, and numeric variables or
 * other trees go back to the overlay's expression mode. The chosen variable's metadata sets the
 * edit state, which decides whether the toggle or the list is shown, and reading the tree rebuilds
 * comparator(variable, value) from the widgets. Initialise must run first so the dropdown has its
 * menu, scope and selection callback.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class NonNumericExpressionEditorSubpanel : MonoBehaviour
{
	public enum State
	{
		Nullary,
		Expression,
		Enumeration,
		Boolean
	}

	[Header("UI Elements")]
	[SerializeField]
	protected UIGrid table;

	[Header("Components")]
	[SerializeField]
	protected ToggleSelector expressionToggle;

	[SerializeField]
	protected UIDropdownPopupList expressionList;

	public VariableHandle variableDropdown;

	private ExpressionMenu.Scope _scope;

	public TabMenu ExpressionMenu;

	public string comparator;

	private State state_;

	protected EventVariable eventVariable;

	private static Dictionary<ExpressionMenu.Scope, Dictionary<string, EventVariable>> variables;

	public bool Advanced { get; set; }

	public ExpressionMenu.Scope Scope
	{
		get
		{
			return _scope;
		}
		set
		{
			_scope = value;
			variableDropdown.Scope = value;
		}
	}

	public HandleEditorOverlay Overlay { get; set; }

	public State EditState
	{
		get
		{
			return state_;
		}
		set
		{
			state_ = value;
			if (expressionToggle != null)
			{
				expressionToggle.gameObject.SetActive(value == State.Boolean);
			}
			if (expressionList != null)
			{
				expressionList.gameObject.SetActive(value == State.Enumeration);
			}
		}
	}

	public EventNode SyntaxTree
	{
		get
		{
			return GetNonNumericSyntaxTree();
		}
		set
		{
			CheckExpressionSyntaxTree(value);
		}
	}

	public void OnVariableChange()
	{
		EventNode syntaxTree = variableDropdown.SyntaxTree;
		// A numeric variable or a non-variable selection moves the overlay into expression mode
		// with the dropdown's tree; a non-numeric one rebuilds the value options and passes in the
		// value shown now.
		if (syntaxTree.Type == "variable")
		{
			eventVariable = ScenarioCreatorAPI.Instance.GetEventVariable(syntaxTree.Data, syntaxTree.Label);
			if (eventVariable.NumberType)
			{
				Overlay.SetExpressionMode(variableDropdown.SyntaxTree);
			}
			else
			{
				UpdateValueOptions(GetCurrentValue());
			}
		}
		else
		{
			Overlay.SetExpressionMode(variableDropdown.SyntaxTree);
		}
	}

	/// <summary>
	/// Walks down the first child of each operator to find the left-most operand; only a
	/// non-numeric variable found there keeps the tree in this subpanel, a numeric one hands the
	/// tree to the overlay, and anything else falls back to expression mode with no tree.
	/// </summary>
	public void CheckExpressionSyntaxTree(EventNode value)
	{
		EventNode eventNode = value;
		// For ==(+(a, b), 5) the walk stops at a; an operator with no children stops the walk on
		// itself, and since that is not a variable, expression mode follows.
		while (eventNode.Type == "operator")
		{
			if (eventNode.Children.Count > 0)
			{
				eventNode = eventNode.Children[0];
				continue;
			}
			break;
		}
		if (eventNode.Type == "variable")
		{
			EventVariable eventVariable = ScenarioCreatorAPI.Instance.GetEventVariable(eventNode.Data, eventNode.Label);
			if (eventVariable != null)
			{
				if (eventVariable.NumberType)
				{
					Overlay.SyntaxTree = value;
				}
				else
				{
					SetNonNumericSyntaxTree(value, eventVariable);
				}
				return;
			}
		}
		Overlay.SetExpressionMode(null);
	}

	/// <summary>
	/// Writes the tree in order into the queue and wraps every non-root operator in brackets, so a
	/// root * over (+(a, b), c) gives "(", a, +, b, ")", *, c; each operator needs two children.
	/// </summary>
	private void LineariseTree(EventNode tree, ref Queue<EventNode> output, bool root = false)
	{
		if (tree.Type == "operator")
		{
			if (!root)
			{
				output.Enqueue(new EventNode("open", "("));
			}
			LineariseTree(tree.Children[0], ref output);
			output.Enqueue(tree);
			LineariseTree(tree.Children[1], ref output);
			if (!root)
			{
				output.Enqueue(new EventNode("close", ")"));
			}
		}
		else
		{
			output.Enqueue(tree);
		}
	}

	protected void SetNonNumericSyntaxTree(EventNode tree, EventVariable var)
	{
		eventVariable = var;
		if (eventVariable != null)
		{
			// The tree must have a second child whose data is the value; the root's data becomes
			// the comparator.
			string data = tree.Children[1].Data;
			comparator = tree.Data;
			variableDropdown.SyntaxTree = new EventNode("variable", var.CamelCaseID, null, var.ReflectionTarget.ToString());
			UpdateValueOptions(data);
		}
	}

	private void UpdateValueOptions(string value)
	{
		// The checks run in order: the no-expression flag "1" wins, then boolean, then list data;
		// if none matches, EditState keeps its old value.
		if (eventVariable.outcomeNoExpression == "1")
		{
			EditState = State.Nullary;
		}
		else if (eventVariable.Type == typeof(bool) || eventVariable.appearance == "bool")
		{
			EditState = State.Boolean;
			if (!string.IsNullOrEmpty(eventVariable.outcomeToggleDescription))
			{
				List<string> toggleLabels = new List<string>(eventVariable.ToggleLabels);
				if (toggleLabels.Count == 2)
				{
					if (expressionToggle != null)
					{
						expressionToggle.SetToggleText(toggleLabels[0], toggleLabels[1]);
						// "True" matches bool.ToString(), which GetCurrentValue writes back.
						expressionToggle.SetState(value == "True");
					}
					else
					{
						Debug.LogError("Expression toggle is null!");
					}
				}
				else
				{
					Debug.LogError("Incorrect number of descriptions given for boolean.");
				}
			}
		}
		else if (!string.IsNullOrEmpty(eventVariable.outcomeListData))
		{
			EditState = State.Enumeration;
			// If the full name fails, the dot-separated parts are tried: the first part is
			// resolved as a type and each later part as a public nested type, so "A.B" becomes
			// GetType("A") and then nested type B.
			Type type = Type.GetType(eventVariable.outcomeListData);
			if (type == null)
			{
				string[] array = eventVariable.outcomeListData.Split(new char[1]
				{
					'.'
				});
				foreach (string typeName in array)
				{
					if (type == null)
					{
						type = Type.GetType(typeName);
					}
					else
					{
						type = type.GetNestedType(typeName, BindingFlags.Public);
					}
				}
			}
			// A name that is neither a type nor "country" is a comma-separated list of the values.
			if (type != null || eventVariable.outcomeListData != "country")
			{
				// Enum types list their names with the "UI_Enum_" prefix; a type that is not an
				// enum falls through to splitting the whole string on commas.
				if (type != null && type.IsEnum)
				{
					expressionList.Clear();
					expressionList.CreateNameListFromEnum(type, "UI_Enum_");
				}
				else
				{
					expressionList.Clear();
					string[] array2 = eventVariable.outcomeListData.Split(new char[1]
					{
						','
					});
					foreach (string text in array2)
					{
						// Empty entries are skipped, so "a,,b," gives only a and b.
						if (!string.IsNullOrEmpty(text))
						{
							expressionList.AddElement(text, true, null, false, true);
						}
					}
				}
				expressionList.SetByValue(value);
			}
			else if (eventVariable.outcomeListData == "country")
			{
				expressionList.Clear();
				foreach (Country country in ScenarioCreatorAPI.Instance.Countries)
				{
					expressionList.AddElement(country.name, true, country.id, true, false);
				}
				expressionList.SetByValue(value);
			}
		}
	}

	protected EventNode GetNonNumericSyntaxTree()
	{
		// Country lists give a "country" value node and others give a "literal", so a toggled-on
		// boolean v under "==" yields ==(v, literal "True").
		string dataType = "literal";
		if (eventVariable.outcomeListData == "country")
		{
			dataType = "country";
		}
		return new EventNode("operator", comparator, new List<EventNode>
		{
			variableDropdown.SyntaxTree,
			new EventNode(dataType, GetCurrentValue())
		});
	}

	private string GetCurrentValue()
	{
		// The placeholder text remains for the Nullary and Expression states or when there is no
		// toggle.
		string text = "unset value";
		if (EditState == State.Boolean)
		{
			if ((bool)expressionToggle)
			{
				text = expressionToggle.GetState().ToString();
			}
		}
		else if (EditState == State.Enumeration)
		{
			if (expressionList.thisCurrent != null)
			{
				text = expressionList.thisCurrent.Value;
			}
			else
			{
				text = "unset enumeration value";
			}
		}
		return text;
	}

	public void Initialise()
	{
		Advanced = true;
		variableDropdown.Menu = ExpressionMenu;
		variableDropdown.Scope = Scope;
		variableDropdown.AllowNonNumeric = true;
		variableDropdown.Initialise();
		EventDelegate.Add(variableDropdown.onVariableSelected, OnVariableChange);
	}
}
