/*
 * One effect row that passes its tree and XML conversions straight to its handle; each refresh,
 * run every frame by Update, tells the handle whether it is the last row and whether the container
 * is singleton.
 */
using UnityEngine;

public class EffectBlock : Block
{
	[Header("EffectBlock UI Elements")]
	[SerializeField]
	protected EffectHandle effect;

	public void Update()
	{
		Refresh();
	}

	public override EventNode SyntaxTree
	{
		get
		{
			return effect.SyntaxTree;
		}
		set
		{
			effect.SyntaxTree = value;
		}
	}

	public static ParameterEffect XMLFromTree(EventNode child)
	{
		return EffectHandle.XMLFromTree(child);
	}

	public static EventNode TreeFromXML(ParameterEffect effect)
	{
		return EffectHandle.TreeFromXML(effect);
	}

	public override void Initialise()
	{
		base.Initialise();
		effect.Panel = Panel;
		effect.Initialise();
	}

	public override void Refresh()
	{
		base.Refresh();
		effect.Last = Container.Last == this;
		effect.Singleton = (Container as EffectBlockContainer).Singleton;
	}
}
