/*
 * Converts an unconditional outcome between its event-outcome record and an editor syntax tree,
 * and builds the block's own tree from its effects container. XMLFromTree reads only the "effects"
 * subtree into local effects. TreeFromXML merges disease, country and local effects into one list,
 * so after a round trip every effect comes back as a local effect.
 */
using System.Collections.Generic;

public class AlwaysBlock : OutcomeBlock
{
	public static EventOutcome XMLFromTree(EventNode tree)
	{
		EventOutcome eventOutcome = new EventOutcome();
		eventOutcome.logicalOp = EventOutcome.ELogicalOp.ALWAYS;
		eventOutcome.localEffect = new LocalEffect();
		eventOutcome.localEffect.parameterEffects = EffectBlockContainer.XMLFromTree(tree.Find("effects", true), eventOutcome).ToArray();
		return eventOutcome;
	}

	public static EventNode TreeFromXML(EventOutcome outcome)
	{
		EventNode eventNode = new EventNode("conditional", "always");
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
		eventNode.Children.Add(EffectBlockContainer.TreeFromXML(list, outcome));
		return eventNode;
	}

	public override EventNode SyntaxTree
	{
		get
		{
			// The node holds only the effects subtree, and the setter reads just that part of
			// whatever tree it is given.
			return new EventNode("conditional", "always")
			{
				Children = 
				{
					effects.SyntaxTree
				}
			};
		}
		set
		{
			effects.SyntaxTree = value.Find("effects", true);
		}
	}
}
