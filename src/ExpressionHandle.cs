/*
 * Edits one condition expression and chooses its editor overlay from the tree. A tree whose data
 * is "triggers.event" or "triggers.tech" gets the matching trigger overlay, and any other tree
 * gets the general expression editor. The menu button opens the editor for existing content or a
 * preset menu when empty. Each preset first saves, then replaces the tree and opens the matching
 * editor.
 */
using UnityEngine;

public class ExpressionHandle : BlockHandle {

	[Header("Expression Handle Elements")]
	[SerializeField] protected UIButton menuButton;
	[SerializeField] protected Transform menuAnchor;
	private ExpressionEditorOverlay expressionOverlay;
	private HandleEditorOverlay techTriggerOverlay;
	private HandleEditorOverlay eventTriggerOverlay;
	private ErrorModal triggerErrorModal;

	public static ParameterCondition XMLFromTree(EventNode tree) {
		// Trigger functions are checked first. A null tree becomes an empty ParameterCondition,
		// and everything else goes to the expression editor.
		if (tree.Type == "function" && tree.Data == "triggers.event") {
			return CEventTriggerOverlay.XMLFromTree(tree);
		}
		else if (tree.Type == "function" && tree.Data == "triggers.tech") {
			return CTechTriggerOverlay.XMLFromTree(tree);
		}
		else if (tree.IsNull) {
			return new ParameterCondition();
		}
		else {
			return ExpressionEditorOverlay.XMLFromTree(tree);
		}
	}

	public static EventNode TreeFromXML(ParameterCondition condition) {
		bool eventTrigger = false;
		bool techTrigger = false;
		if (condition.parameterConditions != null) {
			foreach (ParameterCondition con in condition.parameterConditions) {
				// The scan stops at the first sub-condition that has an event or tech trigger, so
				// that one alone decides the editor type.
				if (con.eventTrigger != null) { eventTrigger = true; break; }
				else if (con.techTrigger != null) { techTrigger = true; break; }
			}
		}

		if (eventTrigger) { 
			return CEventTriggerOverlay.TreeFromXML(condition);
		}
		else if (techTrigger) {	return CTechTriggerOverlay.TreeFromXML(condition); }
		return ExpressionEditorOverlay.TreeFromXML(condition);
	}

	public override void Initialise() {
		base.Initialise();
		expressionOverlay = CUIManager.instance.GetOverlay<ExpressionEditorOverlay>();
		eventTriggerOverlay = CUIManager.instance.GetOverlay<CEventTriggerOverlay>();
		techTriggerOverlay = CUIManager.instance.GetOverlay<CTechTriggerOverlay>();
		triggerErrorModal = CUIManager.instance.GetOverlay<ErrorModal>();
		EventDelegate.Add(menuButton.onClick, ClickedDropdown);
	}
		
	private void OpenExpressionEditor() {
		expressionOverlay.Scope = Panel.Menu.scope;
		OpenEditor(expressionOverlay);
	}
		
	public void ClickedDropdown() {
		// A touch ID of -2 is NGUI's right mouse button, which selects the block instead of
		// opening anything.
		if (UICamera.currentTouchID == -2) { block.ClickedSelected(); }
		else if (HasCurrent) {
			ClickedEditCurrent();
		}
		else {
			Panel.Menu.ToggleAt(this, menuAnchor, false);
		}
	}
		
	public void ClickedEditCurrent() {
		Save();
		// A null tree has nothing to edit, so no overlay opens.
		if (SyntaxTree.IsNull) { return; }
		else if (SyntaxTree.Data == "triggers.tech") {
			OpenEditor(techTriggerOverlay);
		}
		else if (SyntaxTree.Data == "triggers.event") {
			OpenEditor(eventTriggerOverlay);
		}
		else {
			OpenExpressionEditor();
		}
	}
	
	public void ClickedExpressionPreset() {
		Save();
		SyntaxTree = ExpressionEditorOverlay.BlankTree;
		OpenExpressionEditor();
	}

	public void ClickedRandomChancePreset() {
		Save();
		SyntaxTree = ExpressionEditorOverlay.RandomTree;
		OpenExpressionEditor();
	}

	public void ClickedEventTrigger() {
		Save();
		// An event trigger needs at least two events. With fewer, or no list at all, a warning is
		// shown and the tree is left unchanged.
		if (ScenarioCreatorAPI.Instance.GameEvents == null || ScenarioCreatorAPI.Instance.GameEvents.Count < 2) {
			triggerErrorModal.ForceShow("UI_Add_Event_Trigger_Warning_Title", "UI_Add_Event_Trigger_Warning_Text", "UI_OK");
			CUIManager.instance.ShowOverlay(triggerErrorModal);
		}
		else {
			SyntaxTree = CEventTriggerOverlay.BlankTree;
			OpenEditor(eventTriggerOverlay);
		}
	}

	public void ClickedTechTrigger() {
		Save();
		// The warning only appears when a disease is loaded and has no technologies. With no
		// current disease, the blank tech trigger is still created.
		if (ScenarioCreatorAPI.Instance.CurrentDisease != null && ScenarioCreatorAPI.Instance.CurrentDisease.technologies.Count == 0) {
			triggerErrorModal.ForceShow("UI_Add_Tech_Trigger_Warning_Title", "UI_Add_Tech_Trigger_Warning_Text", "UI_OK");
			CUIManager.instance.ShowOverlay(triggerErrorModal);
		}
		else {
			SyntaxTree = CTechTriggerOverlay.BlankTree;
			OpenEditor(techTriggerOverlay);
		}
	}
}
