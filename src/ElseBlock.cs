/*
 * Converts an else outcome to and from a syntax tree. XMLFromTree sets the ELSE op and keeps only
 * the effects subtree as local effects. TreeFromXML merges disease, country and local effects into
 * one effects node under an "else" conditional, so after a round trip every effect is local. The
 * tree getter marks the base tree's data as "else".
 */
using System.Collections.Generic;

public class ElseBlock : OutcomeBlock
{
	public static EventOutcome XMLFromTree(EventNode tree)
	{
		EventOutcome eventOutcome = new EventOutcome();
		eventOutcome.logicalOp = EventOutcome.ELogicalOp.ELSE;
		eventOutcome.localEffect = new LocalEffect();
		eventOutcome.localEffect.parameterEffects = EffectBlockContainer.XMLFromTree(tree.Find("effects", true), eventOutcome).ToArray();
		return eventOutcome;
	}

	public static EventNode TreeFromXML(EventOutcome outcome)
	{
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
		EventNode eventNode = EffectBlockContainer.TreeFromXML(list, outcome);
		eventNode.Label = "effects";
		List<EventNode> children = new List<EventNode>
		{
			eventNode
		};
		return new EventNode("conditional", "else", children);
	}

	public override EventNode SyntaxTree
	{
		get
		{
			EventNode syntaxTree = base.SyntaxTree;
			syntaxTree.Data = "else";
			return syntaxTree;
		}
		set
		{
			base.SyntaxTree = value;
		}
	}
}
