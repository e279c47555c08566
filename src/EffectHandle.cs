/*
 * Handle for one effect row: it shows the add button only on the last row of a non-singleton
 * container, and opens either the assignment editor or the news editor. The dropdown button edits
 * an existing effect or otherwise opens the panel menu, whose second item is enabled only while
 * news is allowed. Setting Singleton or Last refreshes the handle at once, so the button state
 * follows the container.
 */
using UnityEngine;

public class EffectHandle : BlockHandle
{
	[Header("Effect Handle Elements")]
	[SerializeField]
	protected UIToggle selectionHandle;

	[SerializeField]
	protected UIButton addButton;

	[Header("Effect Handle Menu")]
	[SerializeField]
	protected UIButton menuButton;

	[SerializeField]
	protected Transform menuAnchor;

	[SerializeField]
	protected UIButton editButton;

	private bool _singleton;

	private bool _last;

	private HandleEditorOverlay assignmentOverlay;

	private HandleEditorOverlay newsOverlay;

	public bool Singleton
	{
		get
		{
			return _singleton;
		}
		set
		{
			_singleton = value;
			Refresh();
		}
	}

	public bool Last
	{
		get
		{
			return _last;
		}
		set
		{
			_last = value;
			Refresh();
		}
	}

	private bool NewsValid
	{
		get
		{
			// News is allowed when the container holds none yet, or when this row is itself the
			// news function, so that it can be reopened.
			return (block.Container as EffectBlockContainer).NewsValid || (SyntaxTree.Type == "function" && SyntaxTree.Data == "news");
		}
	}

	public static ParameterEffect XMLFromTree(EventNode tree)
	{
		// A null tree gives an empty ParameterEffect instead of going through the expression
		// overlay.
		if (tree.IsNull)
		{
			return new ParameterEffect();
		}
		return OutcomeExpressionEditorOverlay.XMLFromTree(tree);
	}

	public static EventNode TreeFromXML(ParameterEffect effect)
	{
		return OutcomeExpressionEditorOverlay.TreeFromXML(effect);
	}

	public override void Initialise()
	{
		base.Initialise();
		assignmentOverlay = CUIManager.instance.GetOverlay<OutcomeExpressionEditorOverlay>();
		newsOverlay = CUIManager.instance.GetOverlay<CNewsOverlay>();
		SyntaxTree = EventNode.Null;
		EventDelegate.Add(menuButton.onClick, ClickedDropdown);
		EventDelegate.Add(addButton.onClick, ClickedAddEffect);
	}

	public override void Refresh()
	{
		base.Refresh();
		addButton.gameObject.SetActive(Last && !Singleton);
	}

	private void ClickedDropdown()
	{
		// Right click (touch ID -2) selects the block instead of opening the menu.
		if (UICamera.currentTouchID == -2)
		{
			block.ClickedSelected();
			return;
		}
		if (HasCurrent)
		{
			ClickedEditCurrent();
			return;
		}
		if ((bool)Panel.RightClickMenu)
		{
			TabManager.instance.CloseTabMenu(Panel.RightClickMenu);
		}
		Panel.Menu.ToggleAt(this, menuAnchor, false);
		Panel.Menu.items[1].SetEnabled(NewsValid);
	}

	public void ClickedEditCurrent()
	{
		Save();
		if (HasCurrent)
		{
			// Operator trees open the assignment overlay and news trees the news overlay; any
			// other current tree opens nothing.
			if (SyntaxTree.Type == "operator")
			{
				OpenEditor(assignmentOverlay);
			}
			else if (SyntaxTree.Data == "news")
			{
				OpenEditor(newsOverlay);
			}
		}
	}

	public void ClickedAssignment()
	{
		Save();
		SyntaxTree = EventNode.Null;
		OpenEditor(assignmentOverlay);
	}

	public void ClickedSetNews()
	{
		if (NewsValid)
		{
			Save();
			SyntaxTree = EventNode.Null;
			OpenEditor(newsOverlay);
		}
	}

	public void ClickedAddEffect()
	{
		block.Container.InstantiateBlock<EffectBlock>(false);
	}
}
