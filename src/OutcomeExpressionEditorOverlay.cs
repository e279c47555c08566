/*
 * Edits a single parameter effect, made of a variable, an assignment operator and a right-hand
 * side that is either a numeric expression or a non-numeric value. The static XMLFromTree and
 * TreeFromXML convert between ParameterEffect and an "operator" EventNode whose two children are
 * [variable, right side]. EditState decides which subpanel the SyntaxTree property reads and
 * writes, and the two mode setters switch it while toggling the matching containers. Selecting a
 * variable looks it up through ScenarioCreatorAPI, filters the operator dropdown, seeds the right
 * side and switches mode. Initialise wires the subpanels and callbacks and must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

// A specialisation of HandleEditorOverlay for editing parameter effects
public class OutcomeExpressionEditorOverlay : HandleEditorOverlay
{
    [Header("Outcome")]
    [SerializeField]
    protected VariableHandleFixed variable;
    [SerializeField]
    protected ExpressionEditorSubpanel expression;
    [SerializeField]
    protected NonNumericExpressionEditorSubpanel nonNumericExpression;
    [SerializeField]
    protected TooltipObject[] tooltips;
    [Header("Preview")]
    [SerializeField]
    protected UILabel preview;
    [Header("Expression")]
    [SerializeField]
    protected GameObject expressionEqn;
    [SerializeField]
    protected UILabel comparatorLabel;
    [Header("Numeric / Non-Numeric")]
    [SerializeField]
    protected GameObject expressionContainer;
    [SerializeField]
    protected GameObject nonNumericContainer;
    [SerializeField]
    protected TabMenu outcomeDropdown;
    // operator data
    public static Dictionary<string, ParameterEffect.EOperator> operator_to_enum = new Dictionary<string, ParameterEffect.EOperator>{
        {"=", ParameterEffect.EOperator.SET},
        {"+=", ParameterEffect.EOperator.PLUS},
        {"-=", ParameterEffect.EOperator.MINUS},
        {"*=", ParameterEffect.EOperator.TIMES},
        {"/=", ParameterEffect.EOperator.DIVIDED_BY}
    };
    /// <summary>
    /// Inverse of operator_to_enum. TreeFromXML indexes it with effect.op, so an operator missing
    /// from either map throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<ParameterEffect.EOperator,string> enum_to_operator = new Dictionary<ParameterEffect.EOperator,string>{
        {ParameterEffect.EOperator.SET,"="},
        {ParameterEffect.EOperator.PLUS,"+="},
        {ParameterEffect.EOperator.MINUS,"-="},
        {ParameterEffect.EOperator.TIMES,"*="} ,
        {ParameterEffect.EOperator.DIVIDED_BY,"/="}
    };

    /// <summary>
    /// Expression sends SyntaxTree through the variable handle and expression subpanel; NonNumeric
    /// hands the whole tree to nonNumericExpression.
    /// </summary>
    public ExpressionEditorOverlay.State EditState { get; set; }

    /// <summary>
    /// Set from the selected variable's Type in OnSelectVariable and compared with typeof(bool)
    /// there.
    /// </summary>
    protected System.Type propType;

    protected EventVariable eventVariable;

    private string _comparator;

    /// <summary>
    /// The setter also updates comparatorLabel, so the label always shows the operator string (for
    /// example "+=") that becomes the node's Data.
    /// </summary>
    private string Comparator
    {
        get
        {
            return _comparator;
        }
        set
        {
            _comparator = value;
            comparatorLabel.text = _comparator;
        }
    }

    // XML I/O
    public static ParameterEffect XMLFromTree(EventNode tree)
    {
        ParameterEffect retval = new ParameterEffect();
        List<ParameterCondition> wrapparams = new List<ParameterCondition>();
        // Left side is a variable.
        retval.fieldName = tree.Children[0].Data;
        // Label holds the target's enum name; Enum.Parse throws if it is not an EReflectionTarget
        // name.
        retval.target = (EReflectionTarget)Enum.Parse(typeof(EReflectionTarget),tree.Children[0].Label);

        EventVariable variable = ScenarioCreatorAPI.Instance.GetEventVariable(retval.fieldName,retval.target.ToString());

        // An unknown variable returns an effect with only fieldName and target filled in, and no
        // op or parameters assigned.
        if(variable == null)
        {
            return retval;
        }
        // The looked-up variable's own target replaces the parsed one.
        retval.target = variable.ReflectionTarget;
        // tree.Data must be one of the five operator strings, otherwise this throws
        // KeyNotFoundException.
        retval.op = operator_to_enum[tree.Data];
        // A non-numeric variable stores the right child's Data as a literal in val. A numeric one
        // wraps the right subtree as a single ParameterCondition.
        if(!variable.NumberType)
        {
            // Right is literal.
            retval.val = tree.Children[1].Data;
        }
        else
        {
            // Right is a valid expression.
            wrapparams.Add(ExpressionEditorSubpanel.XMLFromTree(tree.Children[1]));
        }
        // For a non-numeric variable this is an empty array, which TreeFromXML reads as "use val".
        retval.parameters = wrapparams.ToArray();

        return retval;
    }

    public static EventNode TreeFromXML(ParameterEffect effect)
    {
        // An empty fieldName with no parameters becomes EventNode.Null; an empty fieldName that
        // has parameters still produces a full operator node.
        if(string.IsNullOrEmpty(effect.fieldName))
        {
            if(effect.parameters == null ||
               effect.parameters.Length < 1)
            {
                return EventNode.Null;
            }
        }
        EventNode retval = new EventNode("operator",enum_to_operator[effect.op]);
        // With no parameters the right child is a literal built from val; otherwise only
        // parameters[0] is converted and any later entries are ignored.
        if(effect.parameters == null ||
           effect.parameters.Length < 1)
        {
            retval.Children.Add(new EventNode("variable",effect.fieldName,null,effect.target.ToString()));
            retval.Children.Add(new EventNode("literal",effect.val));
        }
        else
        {
            retval.Children.Add(new EventNode("variable",effect.fieldName,null,effect.target.ToString()));
            retval.Children.Add(ExpressionEditorSubpanel.TreeFromXML(effect.parameters[0]));                    
        }

        return retval;
    }

    public static EventNode BlankTree
    {
        get
        {
            // An "=" operator with Null on both sides; the SyntaxTree setter substitutes it for a
            // Null input.
            return new EventNode("operator","=",new List<EventNode>{EventNode.Null,EventNode.Null});
        }
    }

    public EventNode GetNonNumericNode(EventVariable var)
    {
        // Names the variable by CamelCaseID and target, with a Null right side for the non-numeric
        // subpanel to fill in.
        return new EventNode("operator","=",new List<EventNode>{new EventNode("variable",var.CamelCaseID,null,var.ReflectionTarget.ToString()),EventNode.Null});
    }

    public override EventNode SyntaxTree
    {
        get
        {
            if(EditState == ExpressionEditorOverlay.State.Expression)
            {
                EventNode variableName = variable.SyntaxTree;
                EventNode right = expression.SyntaxTree;
                EventNode retval = new EventNode("operator",Comparator,new List<EventNode>{variableName,right});
                return retval;
            }
            else
            {
                return nonNumericExpression.SyntaxTree;
            }
        }
        set
        {
            // A Null tree is replaced by BlankTree, and the setter is re-entered once with it.
            if(value.IsNull)
            {
                SyntaxTree = BlankTree;
                return;
            }
            EventNode variableName = value.Children[0];
            // The lookup uses the same name (Data) and target (Label) pair that XMLFromTree reads.
            EventVariable var = ScenarioCreatorAPI.Instance.GetEventVariable(variableName.Data,variableName.Label);

            // Only a variable that is found and non-numeric takes the non-numeric path; unknown
            // variables fall through to expression mode.
            if(var != null &&
               !var.NumberType)
            {
                SetNonNumericMode();

                // Hack to force update when toggle changes.
                Comparator = "=";
                nonNumericExpression.SyntaxTree = value;

                return;
            }
            SetExpressionMode();

            // Assignments happen in the same order on both branches: Comparator, then the
            // variable, then the right side. When the object is active they run inside
            // RunWithoutEvents.
            if(gameObject.activeInHierarchy)
            {
                RunWithoutEvents(() =>
                    {
                        Comparator = value.Data;

                        variable.SyntaxTree = value.Children[0];
                        expression.SyntaxTree = value.Children[1];
                    });
            }
            else
            {
                Comparator = value.Data;

                variable.SyntaxTree = value.Children[0];
                expression.SyntaxTree = value.Children[1];   
            }
        }
    }

    /// <summary>
    /// Comparator is forced to "=" in this mode. When var is given, the subpanel is seeded with
    /// that variable and an empty right side.
    /// </summary>
    public override void SetNonNumericMode(EventVariable var = null)
    {
        EditState = ExpressionEditorOverlay.State.NonNumeric;

        Comparator = "=";
        expressionContainer.SetActive(false);
        nonNumericContainer.SetActive(true);

        if(var != null)
        {
            nonNumericExpression.SyntaxTree = GetNonNumericNode(var);
        }
    }
    public override void SetExpressionMode()
    {
        EditState = ExpressionEditorOverlay.State.Expression;

        expressionContainer.SetActive(true);
        nonNumericContainer.SetActive(false);
    }

    /// <summary>
    /// Loads the variable handle from the given node and clears the right side to Null.
    /// </summary>
    public override void SetExpressionMode(EventNode syntaxTree)
    {
        SetExpressionMode();
        variable.SyntaxTree = syntaxTree; 
        if(syntaxTree != null)
        {
            expression.SyntaxTree = EventNode.Null;
        }
        else
        {
            Debug.LogError("Why is this null?");
        }
    }

    public override void Initialise()
    {
        base.Initialise();

        // The expression subpanel uses the inherited expressionDropdown, while the non-numeric one
        // uses outcomeDropdown.
        expression.Scope = ExpressionMenu.Scope.Expression;
        expression.ExpressionMenu = expressionDropdown;
        expression.Initialise();
        expression.Overlay = this;

        nonNumericExpression.Overlay = this;
        nonNumericExpression.Scope = ExpressionMenu.Scope.Expression;
        nonNumericExpression.ExpressionMenu = outcomeDropdown;
        nonNumericExpression.comparator = "=";
        nonNumericExpression.Initialise();

        variable.AllowNonNumeric = true;
        variable.Scope = ExpressionMenu.Scope.Outcome;
        // Choosing a variable in the handle calls OnSelectVariable.
        EventDelegate.Set(variable.onVariableSelected,OnSelectVariable);
        variable.Initialise();

        // Bind checkbox callbacks.
        comparatorDropdown.SetFunctionObject(this);
    }

    public override void Refresh()
    {
        base.Refresh();

        // The format string uses only argument {1}, so the preview shows just the tree summary and
        // the localised text is not displayed.
        preview.text = string.Format("{1}", CLocalisationManager.GetText("UI_XML_Output", false, string.Empty), SyntaxTree.Summary());
    }

    public void OnSelectVariable()
    {
        Refresh();
        EventNode name = variable.SyntaxTree;
        EventVariable var = null;
        // A lookup happens only for a node of type "variable"; anything else leaves var null,
        // which hides every tooltip and reverts to expression mode.
        if(name != null && name.Type == "variable")
        {
            var = ScenarioCreatorAPI.Instance.GetEventVariable(name.Data,name.Label);
        }
        foreach(TooltipObject tooltip in tooltips)
        {
            tooltip.gameObject.SetActive(var != null);
        }

        if(var != null)
        {
            foreach(TooltipObject tooltip in tooltips)
            {
                tooltip.localisationTag = var.tooltip;
            }
            propType = var.Type;
            string[] ops;
            // A comma-separated outcomeOperations limits the allowed operators, e.g. "SET,PLUS"
            // gives two; otherwise all EOperator names are used. The comparator dropdown shows
            // only the items of those operators.
            ops = !string.IsNullOrEmpty(var.outcomeOperations) ? var.outcomeOperations.Split(',') : Enum.GetNames(typeof(ParameterEffect.EOperator));
            foreach(TabItem item in comparatorDropdown.items)
            {
                // dataParams[0] holds the operator symbol, and GetEnumMapping turns it into an
                // enum name that is matched against ops. The split does not trim, so "SET, PLUS"
                // yields " PLUS" and hides the "+=" item.
                item.gameObject.SetActive(Array.IndexOf(ops, GetEnumMapping(item.dataParams[0])) >= 0);
            }
            // The right side is seeded from the first matching case: outcomeNoExpression "1", then
            // a bool type or appearance, then outcomeListData, and otherwise a node of type
            // "null".
            if(var.outcomeNoExpression == "1")
            {
                expression.SyntaxTree = new EventNode(var.CamelCaseID,"null",null,var.ReflectionTarget.ToString());

            }else if(propType == typeof(bool) || var.appearance == "bool")
            {
                expression.SyntaxTree = new EventNode(var.CamelCaseID,var.ToggleLabels[0],null,var.ReflectionTarget.ToString());
            }else if(!string.IsNullOrEmpty(var.outcomeListData))
            {
                // If the full name does not resolve, each dotted part is tried in turn. Example
                // "A.B": Type.GetType("A"), then B as a public nested type. If a lookup returns
                // null, the next part starts again with Type.GetType.
                Type dataType = Type.GetType(var.outcomeListData);
                // this, but nested types
                if(dataType == null)
                {
                    var dataTypeParts = var.outcomeListData.Split('.');
                    foreach(var part in dataTypeParts)
                    {
                        if(dataType == null)
                        {
                            dataType = Type.GetType(part);
                        }
                        else
                        {
                            dataType = dataType.GetNestedType(part,BindingFlags.Public);
                        }
                    }
                }
                // If the type cannot be resolved, the right side keeps its previous tree.
                if(dataType != null)
                {
                    if(dataType.IsEnum)
                    {
                        // Enum types start with "null" data; other types start with the first
                        // toggle label.
                        expression.SyntaxTree = new EventNode(var.CamelCaseID,"null",null,var.ReflectionTarget.ToString());
                    }else
                    {
                        expression.SyntaxTree = new EventNode(var.CamelCaseID,var.ToggleLabels[0],null,var.ReflectionTarget.ToString());
                    }   
                }

            }else
            {
                expression.SyntaxTree = new EventNode("null",null,null,null);
            }

            // The mode changes only when it differs from the current one. Entering expression mode
            // through SetExpressionMode(name) resets the right side to Null, replacing the value
            // seeded above.
            if(var.NumberType)
            {
               if(EditState != ExpressionEditorOverlay.State.Expression)
               {
                    SetExpressionMode(name);
               }
            }
            else
            {
                if(EditState != ExpressionEditorOverlay.State.NonNumeric)
                {
                    SetNonNumericMode(var);
                }
            }
        }
        else
        {
            if(EditState != ExpressionEditorOverlay.State.Expression)
            {
                SetExpressionMode();
            }
        }
    }

    public void SelectedComparator(string comp)
    {
        // The Comparator setter updates the label, and Refresh rebuilds the preview from the new
        // operator.
        Comparator = comp;
        Refresh();
    }

    /// <summary>
    /// Turns an enum name into its operator symbol, using the same pairs as enum_to_operator;
    /// unknown names give "=".
    /// </summary>
    private string GetDisplayMapping(string str)
    {
        switch(str)
        {
            case "SET": return "=";
            case "PLUS": return "+=";
            case "MINUS": return "-=";
            case "TIMES": return "*=";
            case "DIVIDED_BY": return "/=";
        }
        return "=";
    }

    /// <summary>
    /// Turns an operator symbol back into its enum name. An unknown symbol maps to "SET", so that
    /// item is shown whenever SET is allowed.
    /// </summary>
    private string GetEnumMapping(string str)
    {
        switch(str)
        {
            case "=": return "SET";
            case "+=": return "PLUS";
            case "-=": return "MINUS";
            case "*=": return "TIMES";
            case "/=": return "DIVIDED_BY";
        }
        return "SET";
    }
}
