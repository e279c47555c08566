/*
 * Converts between EventNode syntax trees and the global or local condition data, delegating the
 * structure to OrBlockContainer. It also handles the panel's two add buttons. The And button
 * appends a new clause seeded with one expression. The Or button adds an expression to an existing
 * clause.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionPanel : BlockPanel {

	[Header("Menu buttons")]
	[SerializeField] protected UIButton addAndButton;
	[SerializeField] protected UIButton addOrButton;

	public bool ElsesValid { get { return (container as OrBlockContainer).ElsesValid; } }

	public static DiseaseCondition XMLFromTreeGlobal(EventNode tree) {
		DiseaseCondition diseaseCondition = new DiseaseCondition();
		diseaseCondition.parameterConditions = XMLFromTree(tree).ToArray();
		// If there are no clauses, the result is null rather than an empty condition. The
		// TreeFromXML methods turn a null back into an empty "and" tree.
		if (diseaseCondition.parameterConditions.Length == 0) { return null; }
		return diseaseCondition;
	}

	public static LocalCondition XMLFromTreeLocal(EventNode tree) {
		LocalCondition localCondition = new LocalCondition();
		localCondition.parameterConditions = XMLFromTree(tree).ToArray();
		if (localCondition.parameterConditions.Length == 0) { return null; }
		return localCondition;
	}

	public static List<ParameterCondition> XMLFromTree(EventNode tree) {
		return OrBlockContainer.XMLFromTree(tree);
	}

	public static EventNode TreeFromXMLGlobal(DiseaseCondition diseaseCondition) {
		// A missing condition becomes a tree with no clauses, so callers always get a root node.
		if (diseaseCondition == null) { return OrBlockContainer.TreeFromXML(new List<ParameterCondition>()); }
		return OrBlockContainer.TreeFromXML(diseaseCondition.parameterConditions);
	}

	public static EventNode TreeFromXMLLocal(LocalCondition localCondition) {
		if (localCondition == null) { return OrBlockContainer.TreeFromXML(new List<ParameterCondition>()); }
		return OrBlockContainer.TreeFromXML(localCondition.parameterConditions);
	}
		
	public override void Initialise() {
		base.Initialise();
		EventDelegate.Add(addAndButton.onClick, ClickedAddAnd);
		EventDelegate.Add(addOrButton.onClick, ClickedAddOr);
	}

	public void ClickedAddAnd() {
		// With force false, the container may return null. In that case no expression is seeded.
		OrBlock child = container.InstantiateBlock<OrBlock>(force: false);
		if (child != null) {
			child.Expressions.InstantiateBlock<ExpressionBlock>(force: false);
		}
		ResetPosition();
	}
	
	public void ClickedAddOr() {
		CEventScreen.instance.DisableAdvancedModeToggle();
		OrBlock selfOr = CEventScreen.instance.SelectedBlock as OrBlock;
		// The selected block is only used if it is a clause on this panel. Otherwise the
		// expression goes into the panel's last clause, and nothing happens if there are no
		// clauses.
		if (selfOr == null || selfOr.Panel != this) {
			selfOr = container.Last as OrBlock;
		}
		if (selfOr != null) {
			selfOr.Expressions.InstantiateBlock<ExpressionBlock>(force: false);
		}
	}
}
