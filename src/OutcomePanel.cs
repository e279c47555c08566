using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The container which holds all of the UI elements for outcomes
/// </summary>
public class OutcomePanel : BlockPanel
{
    /// <summary>
    /// Return whether all of the 'else' blocks are valid
    /// </summary>
    public bool ElsesValid
    {
        get
        {
            return (container as ConditionalBlockContainer).ElsesValid;
        }
    }

    /// <summary>
    /// Return the class that corresponds to the associated serialisable object
    /// </summary>
    public static List<EventOutcome> XMLFromTree(EventNode tree)
    {
        List<EventOutcome> retVal = new List<EventOutcome>();
        foreach(EventNode b in tree.Children)
        {
            retVal.AddRange(OutcomeBlock.XMLFromTree(b));
        }
        return retVal;
    }

    /// <summary>
    /// Concatenate outcomes into blocks, trees, and then, whole trees into event trees
    /// </summary>
    public static EventNode TreeFromXML(IEnumerable<EventOutcome> outcomes)
    {

        // Outcomes are grouped by scanning: each ALWAYS or IF starts a new group and anything else
        // joins the current group. For example, IF, ELSEIF, ALWAYS, IF gives three groups.
        EventNode retVal = new EventNode("do",null,null,"outcomes");
        List<EventOutcome> stack = new List<EventOutcome>();
        foreach(EventOutcome outcome in outcomes)
        {
            if(outcome.logicalOp == EventOutcome.ELogicalOp.ALWAYS ||
               outcome.logicalOp == EventOutcome.ELogicalOp.IF)
            {
                // A leading else-type outcome forms a group on its own, and
                // OutcomeBlock.TreeFromXML then returns null for it.
                if(stack.Count > 0)
                {
                    retVal.Children.Add(OutcomeBlock.TreeFromXML(stack));
                }
                stack.Clear();
            }
            stack.Add(outcome);
        }
        if(stack.Count > 0)
        {
            retVal.Children.Add(OutcomeBlock.TreeFromXML(stack));
        }
        return retVal;
    }

    /// <summary>
    /// Add an 'always' block to the interface
    /// </summary>
    public void ClickedAddAlways()
    {
        AlwaysBlock baseBlock = container.InstantiateBlock<AlwaysBlock>();
        if (baseBlock != null)
        {
            // New blocks start with one effect so the user has something to edit right away.
            baseBlock.Effects.InstantiateBlock<EffectBlock>(true);
        }
    }

    /// <summary>
    /// Add an 'if' block to the interface
    /// </summary>
    public void ClickedAddIf()
    {
        IfBlock baseBlock = container.InstantiateBlock<IfBlock>();
        if (baseBlock != null)
        {
            baseBlock.Effects.InstantiateBlock<EffectBlock>(true);
        }
    }

    /// <summary>
    /// Add an 'else if' block to the interface
    /// </summary>
    public void ClickedAddElseIf()
    {
        CEventScreen.instance.DisableAdvancedModeToggle();
        IfBlock BaseBlock = CEventScreen.instance.SelectedBlock as IfBlock;
        // Without a selected if on this panel, the last block is used, but only if it is an
        // IfBlock.
        if (BaseBlock == null || BaseBlock.Panel != this)
        {
            if(container.Last != null)
            {
                BaseBlock = container.Last as IfBlock;
            }
        }
        if (BaseBlock != null)
        {
            ElseIfBlock block = BaseBlock.AddElseIfBlock();
            if (block != null)
            {
                block.Effects.InstantiateBlock<EffectBlock>(true);
            }
        }
    }

    /// <summary>
    /// Add an 'else' block to the interface
    /// </summary>
    public void ClickedAddElse()
    {
        CEventScreen.instance.DisableAdvancedModeToggle();
        IfBlock BaseBlock = CEventScreen.instance.SelectedBlock as IfBlock;
        if (BaseBlock == null || BaseBlock.Panel != this)
        {
            if(container.Last != null)
            {
                BaseBlock = container.Last as IfBlock;
            }
        }
        // An else is added only when there is none yet, so the Else.ClickedDelete path in
        // AddElseBlock is not reached from here.
        if (BaseBlock != null && BaseBlock.Else == null)
        {
            ElseBlock block = BaseBlock.AddElseBlock();
            if (block != null)
            {
                block.Effects.InstantiateBlock<EffectBlock>(true);
            }
        }
    }

    /// <summary>
    /// Add an effect block to the interface, typically reserved for pre-existing blocks
    /// </summary>
    public void ClickedAddEffect()
    {
        OutcomeBlock block = CEventScreen.instance.SelectedBlock as OutcomeBlock;
        if(block == null || block.Panel != this)
        {
            if(container.Last != null)
            {
                block = container.Last as OutcomeBlock;
            }
        }
        if(block != null)
        {
            block.Effects.InstantiateBlock<EffectBlock>();
        }
    }
}
