/*
 * Handle for a condition block's editor: Initialise starts it from the condition overlay's blank
 * tree and wires the edit button, and its tree is relabelled "condition" so parent blocks can find
 * it by that label.
 */
using UnityEngine;

public class ConditionHandle : BlockHandle
{
	[Header("ConditionHandle UI Elements")]
	[SerializeField]
	protected UIButton editButton;

	private HandleEditorOverlay conditionOverlay;

	public override EventNode SyntaxTree
	{
		get
		{
			EventNode syntaxTree = base.SyntaxTree;
			syntaxTree.Label = "condition";
			return syntaxTree;
		}
		set
		{
			base.SyntaxTree = value;
		}
	}

	public override void Initialise()
	{
		base.Initialise();
		conditionOverlay = CUIManager.instance.GetOverlay<ConditionEditorOverlay>();
		SyntaxTree = ConditionEditorOverlay.BlankTree;
		EventDelegate.Add(editButton.onClick, ClickedEdit);
	}

	private void ClickedEdit()
	{
		// Touch ID -2 is NGUI's right mouse button: it selects the block when a right-click menu
		// exists, instead of opening the editor.
		if (UICamera.currentTouchID == -2)
		{
			if ((bool)Panel.RightClickMenu)
			{
				block.ClickedSelected();
			}
		}
		else
		{
			Save();
			OpenEditor(conditionOverlay);
		}
	}
}
