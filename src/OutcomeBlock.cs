/*
 * Base class for outcome blocks that own an effects container. It converts between EventNode
 * syntax trees and EventOutcome lists by dispatching to AlwaysBlock, IfBlock, ElseIfBlock or
 * ElseBlock, using the node's Data or the first outcome's logicalOp. Subclasses extend the
 * SyntaxTree getter and setter around the effects child. Initialise passes this block and its
 * Panel to the effects container before initialising that container.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutcomeBlock : Block
{

    [Header("OutcomeBlock UI Elements")]
    [SerializeField]
    protected EffectBlockContainer effects;

    /// <summary>
    /// Return the EffectsContainer object, as user's typically wish to add EffectBlocks to it
    /// </summary>
    public EffectBlockContainer Effects
    {
        get
        {
            return effects;
        }
    }

    public static List<EventOutcome> XMLFromTree(EventNode tree)
    {
        // Data selects the converter, and any Data value other than the four handled here yields
        // null.
        if(tree.Data == "always")
        {
            return new List<EventOutcome>{AlwaysBlock.XMLFromTree(tree)};
        }
        else if(tree.Data == "if")
        {
            // An "if" node expands to a list: the if outcome first, followed by the outcomes of
            // its else chain.
            return IfBlock.XMLFromTree(tree);
        }
        else if(tree.Data == "elseif")
        {
            return new List<EventOutcome>{ElseIfBlock.XMLFromTree(tree)};
        }
        else if(tree.Data == "else")
        {
            return new List<EventOutcome>{ElseBlock.XMLFromTree(tree)};
        }
        return null;
    }
    public static EventNode TreeFromXML(List<EventOutcome> outcomes)
    {
        // Only the first outcome's logicalOp decides the block type, and an empty list throws
        // here. For an IF, the whole list goes to IfBlock so the remaining entries become its else
        // chain. Any other op returns null.
        if(outcomes[0].logicalOp == EventOutcome.ELogicalOp.ALWAYS)
        {
            return AlwaysBlock.TreeFromXML(outcomes[0]);
        }
        else if(outcomes[0].logicalOp == EventOutcome.ELogicalOp.IF)
        {
            return IfBlock.TreeFromXML(outcomes);
        }
        return null;
    }
    /// <summary>
    /// Put EffectsContainer into the conditionals and build 'if'-markers
    /// </summary>
    public override EventNode SyntaxTree
    {
        get
        {
            // "unspecified" is a placeholder; IfBlock, for example, overwrites Data with "if" and
            // appends its own children.
            EventNode retval = new EventNode("conditional","unspecified");
            retval.Children.Add(effects.SyntaxTree);
            return retval;
        }
        set
        {
            // Only the "effects" child of the incoming tree is read here.
            effects.SyntaxTree = value.Find("effects");
        }
    }

    /// <summary>
    /// Prepare the OutcomeBlock and its children for use
    /// </summary>
    public override void Initialise()
    {
        base.Initialise();
        // Parent and Panel are assigned before effects.Initialise so the container has both when
        // it sets itself up.
        effects.Parent = this;
        effects.Panel = Panel;
        effects.Initialise();
    }
}
