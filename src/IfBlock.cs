using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The parent class of all Conditional Blocks that contain OutcomeBlock
/// </summary>
public class IfBlock : OutcomeBlock
{
    [Header("UI Elements")]
    [SerializeField]
    protected UITable table;
    [SerializeField]
    protected ConditionHandle condition;
    [SerializeField]
    protected ElseBlockContainer elses;

    /// <summary>
    /// Return the ElsesContainer object, if the user has desired
    /// </summary>
    public ElseBlockContainer Elses
    {
        get
        {
            return elses;
        }
    }

    /// <summary>
    /// Dedicated reference to the ElseBlock, if it exists
    /// </summary>
    public ElseBlock Else { get; private set; }

    /// <summary>
    /// Flattens an if node into one IF outcome followed by the outcomes of its else-ifs and else.
    /// </summary>
    public static List<EventOutcome> XMLFromTree(EventNode tree)
    {
        List<EventOutcome> retval = new List<EventOutcome>();
        EventOutcome condition = ConditionEditorOverlay.XMLFromTree(tree.Find("condition"));
        condition.logicalOp = EventOutcome.ELogicalOp.IF;
        condition.localEffect = new LocalEffect();
        // Effects are always stored as local effects here, even if they were loaded from disease
        // or country effects.
        condition.localEffect.parameterEffects = EffectBlockContainer.XMLFromTree(tree.Find("effects"),condition).ToArray();
        retval.Add(condition);
        retval.AddRange(ElseBlockContainer.XMLFromTree(tree.Find("elses")));
        return retval;
    }
    /// <summary>
    /// outcomes must be non-empty, with outcomes[0] being the IF; every later entry is passed to
    /// the else container.
    /// </summary>
    public static EventNode TreeFromXML(List<EventOutcome> outcomes) //Implicitly concatenates outcomes that aren't 'if' or 'always,' into the if block
    {
        // Always one index for if -> remainder should be else-ifs/else.
        EventNode retval = ConditionEditorOverlay.TreeFromXML(outcomes[0]);
        retval.Label = "condition";
        List<ParameterEffect> effectsList = new List<ParameterEffect>();
        EventOutcome cur = outcomes[0];
        // Disease, country and local effects are merged into one list, so on saving they come back
        // as local effects only.
        if(cur.diseaseEffect != null)
        {
            effectsList.AddRange(cur.diseaseEffect.parameterEffects);
        }
        if(cur.countryEffect != null)
        {
            effectsList.AddRange(cur.countryEffect.parameterEffects);
        }
        if(cur.localEffect != null)
        {
            effectsList.AddRange(cur.localEffect.parameterEffects);
        }
        
        EventNode effectTree = EffectBlockContainer.TreeFromXML(effectsList,outcomes[0]);
        EventNode elseTree = ElseBlockContainer.TreeFromXML(outcomes.GetRange(1,outcomes.Count-1));
        List<EventNode> if_children = new List<EventNode>{retval,effectTree,elseTree};
        return new EventNode("conditional","if",if_children);
    }
    public override EventNode SyntaxTree
    {
        get
        {
            // The base getter gives an "unspecified" conditional holding the effects; the child
            // order is effects, condition, elses.
            EventNode retval = base.SyntaxTree;
            retval.Data = "if";
            retval.Children.Add(condition.SyntaxTree);
            retval.Children.Add(elses.SyntaxTree);
            return retval;
        }

        set
        {

            // Children are looked up by label, not position, so the order in the tree does not
            // matter here.
            effects.SyntaxTree = value.Find("effects");
            condition.SyntaxTree = value.Find("condition");
            elses.SyntaxTree = value.Find("elses");
            Else = elses.Last as ElseBlock;
        }
    }

    /// <summary>
    /// Refreshes every frame so the table keeps repositioning as child blocks change size.
    /// </summary>
    public virtual void Update()
    {
        Refresh();
    }

    public override void Initialise()
    {
        base.Initialise();
        condition.Panel = Panel;
        condition.Initialise();
        elses.Panel = Panel;
        elses.Initialise();
    }

    public override void Refresh()
    {
        table.repositionNow = true;
        base.Refresh();
    }

    /// <summary>
    /// Add an ElseIf block to the interface
    /// </summary>
    public ElseIfBlock AddElseIfBlock()
    {
        return elses.InstantiateBlock<ElseIfBlock>(false);
    }

    /// <summary>
    /// Add an Else block to the interface
    /// </summary>
    public ElseBlock AddElseBlock()
    {
        // Only one else is allowed; any existing one is deleted before the new one is created.
        if(Else != null)
        {
            Else.ClickedDelete();
        }
        Else = elses.InstantiateBlock<ElseBlock>(false);
        return Else;
    }
}
