/*
 * Edits the conditions under which an event outcome applies, using one ConditionPanel for global
 * conditions and one for local conditions. Their trees are combined under an "and" operator node
 * labelled "condition", whose children are labelled "global" and "local". Initialise wires the
 * optional move, duplicate and delete buttons to the event screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionEditorOverlay : HandleEditorOverlay
{
	public override void Initialise()
	{
		base.Initialise();
		this.globalConditionsPanel.Initialise();
		this.localConditionsPanel.Initialise();
		// A button left unassigned in the inspector is skipped, and EventDelegate.Set replaces
		// whatever handlers the button already held.
		if (this.buttonMoveUp)
		{
			EventDelegate.Set(this.buttonMoveUp.onClick, new EventDelegate.Callback(CEventScreen.instance.ClickedMoveUp));
		}
		if (this.buttonMoveDown)
		{
			EventDelegate.Set(this.buttonMoveDown.onClick, new EventDelegate.Callback(CEventScreen.instance.ClickedMoveDown));
		}
		if (this.buttonDuplicate)
		{
			EventDelegate.Set(this.buttonDuplicate.onClick, new EventDelegate.Callback(CEventScreen.instance.ClickedDuplicate));
		}
		if (this.buttonDelete)
		{
			EventDelegate.Set(this.buttonDelete.onClick, new EventDelegate.Callback(CEventScreen.instance.ClickedDelete));
		}
	}

	public override void ClickedClose()
	{
		// Hides the overlay through CUIManager without calling the base ClickedClose.
		CUIManager.instance.HideOverlay(this, -1f);
	}

	public static EventOutcome XMLFromTree(EventNode tree)
	{
		// Only localCondition and diseaseCondition are filled, and the two subtrees are found by
		// their "local" and "global" labels.
		return new EventOutcome
		{
			localCondition = ConditionPanel.XMLFromTreeLocal(tree.Find("local", true)),
			diseaseCondition = ConditionPanel.XMLFromTreeGlobal(tree.Find("global", true))
		};
	}

	public static EventNode TreeFromXML(EventOutcome outcome)
	{
		EventNode eventNode = new EventNode("operator", "and", null, "condition");
		EventNode eventNode2 = ConditionPanel.TreeFromXMLGlobal(outcome.diseaseCondition);
		EventNode eventNode3 = ConditionPanel.TreeFromXMLLocal(outcome.localCondition);
		// The panel trees are relabelled so that XMLFromTree and the SyntaxTree setter can find
		// them again by label.
		eventNode2.Label = "global";
		eventNode3.Label = "local";
		eventNode.Children.Add(eventNode2);
		eventNode.Children.Add(eventNode3);
		return eventNode;
	}

	public static EventNode BlankTree
	{
		get
		{
			// Both branches start out as "null" nodes.
			return new EventNode("operator", "and", new List<EventNode>
			{
				new EventNode("null", null, null, "global"),
				new EventNode("null", null, null, "local")
			}, "condition");
		}
	}

	public override EventNode SyntaxTree
	{
		get
		{
			EventNode eventNode = this.globalConditionsPanel.SyntaxTree;
			EventNode eventNode2 = this.localConditionsPanel.SyntaxTree;
			eventNode.Label = "global";
			eventNode2.Label = "local";
			EventNode result = new EventNode("operator", "and", new List<EventNode>
			{
				eventNode,
				eventNode2
			}, "condition");
			return result;
		}
		set
		{
			// Each panel receives the subtree found by its label, so the tree must contain the
			// "global" and "local" nodes that the getter and TreeFromXML produce.
			this.globalConditionsPanel.SyntaxTree = value.Find("global", true);
			this.localConditionsPanel.SyntaxTree = value.Find("local", true);
		}
	}

	[SerializeField]
	[Header("Condition Panels")]
	protected ConditionPanel globalConditionsPanel;

	[SerializeField]
	protected ConditionPanel localConditionsPanel;

	[SerializeField]
	protected UIButton buttonMoveUp;

	[SerializeField]
	protected UIButton buttonMoveDown;

	[SerializeField]
	protected UIButton buttonDuplicate;

	[SerializeField]
	protected UIButton buttonDelete;
}
