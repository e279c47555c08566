/*
 * Shows a scenario's GovernmentAction objects as rows in a selectable list and keeps them in step
 * with the owning panel's actions list. Each row wraps one action. Selecting a row raises
 * ElementSelected, and CGovActionsBase.ActionSelected then adds that action to Panel.actions if it
 * is missing. Deleting removes the action from Panel.actions before the base list discards the
 * row. Panel is set by CGovActionsBase after Initialise and must be in place before any create,
 * duplicate or delete path runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ActionsList : GameItemList
{
	#region In Spector
	#endregion
	public TabItem[] items;
	public override void Initialise()
	{
		base.Initialise();

		createNewOverlay = CUIManager.instance.GetOverlay("Create_New_Action_Modal") as GameItemCreateNewOverlay;

		foreach(TabItem item in items)
		{
			item.SetFunctionObject(this);
		}
	}

	#region Properties
	public CGovActionsBase Panel { get; set; }
	#endregion

	#region Methods
	/// <summary>
	/// Wraps an action that is already loaded, keeping its id and name. Bulk loads pass select
	/// false so ElementSelected is not raised once per action.
	/// </summary>
	public ActionsListElement AddExistingAction(GovernmentAction action, bool select = true)
	{
		ActionsListElement element = NewElement(action.actionName) as ActionsListElement;
		element.Action = action;
		element.ParentList = this;
		AddElement(element);

		if (select)
		{
			Select(element);
		}

		return element;
	}

    IEnumerator TurnOff(UIToggle toggle)
    {
        yield return null;
        toggle.value = false;
    }
    /// <summary>
    /// The duplicate keeps its source's id here. Its name comes from RenameDuplicate, so "Flu"
    /// becomes "Flu - Copy". Adding it also selects it, which puts it into Panel.actions.
    /// </summary>
    public GovernmentAction DuplicateExistingAction(GovernmentAction action)
	{
		GovernmentAction newAction = action.Duplicate();
		newAction.actionName = RenameDuplicate(action.actionName);
		AddExistingAction(newAction);
		Refresh();
		return newAction;
	}

	public void RenameSelected(string newname)
	{
		if (Selected != null)
		{
			Selected.Name = newname;
			// Resets the GameObject name to the "{base}: {name}" form that NewElement uses,
			// replacing the "z:" form set by ClickedCreate.
			Selected.name = string.Format("{0}: {1}", baseItemName, newname);
		}
	}

	public override void DeleteElements()
	{
		// Runs only after the delete-all confirmation. The panel list is emptied here because the
		// base Clear only discards UI rows.
		Panel.actions.Clear();
		base.DeleteElements();
	}
	#endregion

	#region Event Handling Methods
	public override void ClickedCreate()
	{
        GovernmentAction action = new GovernmentAction();
        // A fresh GUID keeps the new action apart from every other action in ActionSelected's id
        // check.
        action.id = System.Guid.NewGuid().ToString();
        // Gives a numbered blank name; with baseItemName "Action" and blankCount 2 this is "New
        // Action: 03".
        action.actionName = RenameBlank();

		ActionsListElement element = NewElement(action.actionName) as ActionsListElement;
		element.name = string.Format("z: {0}", action.actionName);
		element.Action = action;
		element.ParentList = this;
		AddElement(element);

		Select(element);
        // The base call ignores its argument and only scrolls the view to the end of its vertical
        // range, so the new row is visible.
        base.CreateNew(null);
	}

	public override void ClickedDuplicate()
	{
		if (Selected == null)
		{
			return;
		}

		ActionsListElement element = Selected as ActionsListElement;

		GovernmentAction newAction = element.Action.Duplicate();
		newAction.actionName = RenameDuplicate(element.Action.actionName);
        // Without a new id the copy would match its source in ActionSelected, and both would be
        // left out of the other action's dropdowns.
        newAction.id = System.Guid.NewGuid().ToString();

		ActionsListElement dup = NewElement(newAction.actionName) as ActionsListElement;
		dup.Action = newAction;
		dup.ParentList = this;
		AddElement(dup);

		// Select adds the copy to the panel's action list, through CGovActionsBase.ActionSelected.
		Select(dup);
	}

	public override void ClickedDelete()
	{
		// Hard coded here because the generic list does not know about actions.

		if (Selected != null)
		{
			// The action has to leave the panel's list before base.ClickedDelete discards the row
			// and deselects it.
			Panel.actions.Remove((Selected as ActionsListElement).Action);
		}

		base.ClickedDelete();
	}
	#endregion
}
