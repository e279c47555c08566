/*
 * Base overlay for editing one SyntaxHandle's tree. Assigning Handle copies the handle's tree into
 * the overlay and builds the title. OK hides the overlay, writes its tree back to the handle and
 * saves the current event on the "Event_Standard" screen. Cancel and exit undo the handle and
 * hide. The base SyntaxTree property only logs errors, so a working editor overrides it. Update
 * re-evaluates the OK button every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandleEditorOverlay : CGameScreen
{
	[Header("Handle Editor Exit Buttons")]
	[SerializeField]
	protected UIButton okButton;

	[SerializeField]
	protected UIButton cancelButton;

	[SerializeField]
	protected UIButton exitButton;

	[SerializeField]
	protected TabMenu comparatorDropdown;

	[SerializeField]
	protected TabMenu comparatorDropdownNonNumeric;

	[SerializeField]
	protected TabMenu expressionDropdown;

	[Header("Handle Editor Title")]
	[SerializeField]
	protected UILabel title;

	[SerializeField]
	protected string titleTypeTag = string.Empty;

	[SerializeField]
	protected string titleActionTag = string.Empty;

	private SyntaxHandle _handle;

	public SyntaxHandle Handle
	{
		get
		{
			return _handle;
		}
		set
		{
			_handle = value;
			// This goes through the virtual SyntaxTree setter, so the subclass loads the handle's
			// tree before the title is built.
			SyntaxTree = value.SyntaxTree;
			// With both tags present the title reads "<type> <label> - <action>", e.g. label "2"
			// gives "Type 2 - Action"; an empty action tag or label leaves just the type text.
			if (titleActionTag == string.Empty || value.Label == string.Empty)
			{
				title.text = CLocalisationManager.GetText(titleTypeTag);
			}
			else
			{
				title.text = string.Format("{0} {1} - {2}", CLocalisationManager.GetText(titleTypeTag), value.Label, CLocalisationManager.GetText(titleActionTag));
			}
		}
	}

	public virtual EventNode SyntaxTree
	{
		get
		{
			Debug.LogError("HandleEditorOverlay.SyntaxTree can't be get.");
			return new EventNode("null");
		}
		set
		{
			Debug.LogError("HandleEditorOverlay.SyntaxTree can't be set.");
		}
	}

	protected override void AddEventDelegates()
	{
		base.AddEventDelegates();
		EventDelegate.Add(okButton.onClick, ClickedApply);
		EventDelegate.Add(cancelButton.onClick, ClickedClose);
		EventDelegate.Add(exitButton.onClick, ClickedClose);
	}

	protected override void RemoveEventDelegates()
	{
		base.RemoveEventDelegates();
		EventDelegate.Remove(okButton.onClick, ClickedApply);
		EventDelegate.Remove(cancelButton.onClick, ClickedClose);
		EventDelegate.Remove(exitButton.onClick, ClickedClose);
	}

	public void Update()
	{
		Refresh();
	}

	public virtual void Refresh()
	{
		// Called every frame from Update, so OK is only clickable while the edited tree is valid.
		okButton.isEnabled = SyntaxTree.Valid;
	}

	public virtual void ClickedClose()
	{
		// Undo restores the handle's last saved tree, if any, before the overlay closes.
		Handle.Undo();
		CUIManager.instance.HideOverlay(this);
	}

	public virtual void ClickedApply()
	{
		CUIManager.instance.HideOverlay(this);
		// Setting the handle's tree also refreshes its summary label; the event screen then saves
		// the result into the current event.
		Handle.SyntaxTree = SyntaxTree;
		// The cast throws if the "Event_Standard" screen is not a CEventScreen.
		CEventScreen cEventScreen = (CEventScreen)CUIManager.instance.GetScreen("Event_Standard");
		cEventScreen.SaveCurrentEvent();
	}

	public virtual void SetNonNumericMode(EventVariable var = null)
	{
	}

	public virtual void SetExpressionMode()
	{
	}

	public virtual void SetExpressionMode(EventNode syntaxTree)
	{
	}
}
