/*
 * Converts an elseif outcome to and from a syntax tree with a "condition" child and an "effects"
 * child. XMLFromTree lets the condition overlay build the outcome, then sets the ELSEIF op and
 * fills local effects from the effects subtree. TreeFromXML merges disease, country and local
 * effects into the effects node. The block's tree adds its condition handle's tree to the base
 * tree, and Initialise hands the panel to that handle.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElseIfBlock : OutcomeBlock
{
	[Header("UI Elements")]
	[SerializeField]
	protected ConditionHandle condition;

	public static EventOutcome XMLFromTree(EventNode tree)
	{
		EventOutcome eventOutcome = ConditionEditorOverlay.XMLFromTree(tree.Find("condition", true));
		eventOutcome.logicalOp = EventOutcome.ELogicalOp.ELSEIF;
		eventOutcome.localEffect = new LocalEffect();
		// Local effects are set after the condition overlay builds the outcome, so they replace
		// any local effect already set on it.
		eventOutcome.localEffect.parameterEffects = EffectBlockContainer.XMLFromTree(tree.Find("effects", true), eventOutcome).ToArray();
		return eventOutcome;
	}

	public static EventNode TreeFromXML(EventOutcome outcome)
	{
		EventNode eventNode = ConditionEditorOverlay.TreeFromXML(outcome);
		eventNode.Label = "condition";
		List<ParameterEffect> list = new List<ParameterEffect>();
		if (outcome.diseaseEffect != null)
		{
			list.AddRange(outcome.diseaseEffect.parameterEffects);
		}
		if (outcome.countryEffect != null)
		{
			list.AddRange(outcome.countryEffect.parameterEffects);
		}
		if (outcome.localEffect != null)
		{
			list.AddRange(outcome.localEffect.parameterEffects);
		}
		EventNode eventNode2 = EffectBlockContainer.TreeFromXML(list, outcome);
		List<EventNode> children = new List<EventNode>
		{
			eventNode,
			eventNode2
		};
		return new EventNode("conditional", "elseif", children);
	}

	public override EventNode SyntaxTree
	{
		get
		{
			EventNode syntaxTree = base.SyntaxTree;
			syntaxTree.Data = "elseif";
			syntaxTree.Children.Add(condition.SyntaxTree);
			return syntaxTree;
		}
		set
		{
			effects.SyntaxTree = value.Find("effects", true);
			condition.SyntaxTree = value.Find("condition", true);
		}
	}

	public override void Initialise()
	{
		base.Initialise();
		condition.Panel = Panel;
		condition.Initialise();
	}
}
