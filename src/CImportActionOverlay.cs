/*
 * Lists the government actions of one action type as toggle buttons and hands the ticked ones to a
 * caller. On opening, InitialiseUIFromData fills the dropdown with each distinct action type of
 * the scenario's diseases and builds buttons for editingActionType, which SetDefaultType sets
 * beforehand. Each button reports its toggles to ActionSelected, which keeps selectedActions and
 * refreshes the dash and tick indicators. ImportAction passes each selected action to
 * onActionSelected, clears that delegate and closes the overlay, notifying the screen underneath.
 */
using UnityEngine;
using System.Collections.Generic;

public class CImportActionOverlay : CGameScreen
{
    //MEMBERS #########################################
    public GameObject dashObject;
    public GameObject tickObject;
    public UIButton selectionButton;
    public UIButton importButton;
    public UIButton[] cancelButton;
    public UIDropdownPopupList actionDiseaseList;

    public ImportActionButton actionPrefab;
    public UITable actionTable;

    public delegate void OnActionSelected(GovernmentAction action);
    /// <summary>
    /// Called once per selected action on import and then cleared, so a caller must subscribe again
    /// each time the overlay is used.
    /// </summary>
    public OnActionSelected onActionSelected;

	/// <summary>
	/// actionType is the type whose buttons are shown. editingActionType is the type given to
	/// SetDefaultType; its list comes from the defaults and its dropdown entry uses the archive
	/// title.
	/// </summary>
	private GovernmentAction.EActionDiseaseType actionType;
	private GovernmentAction.EActionDiseaseType editingActionType;

	private List<ImportActionButton> buttons = new List<ImportActionButton>();
	private HashSet<GovernmentAction> selectedActions = new HashSet<GovernmentAction>();

    /// <summary>
    /// Selection count as of the last SetCheckValues; SelectActions compares it with the button
    /// count to choose between selecting all and clearing all.
    /// </summary>
    private int clickState;

    //INITIALISE ######################################
    public override void Initialise()
    {
        base.Initialise();

        actionType = GovernmentAction.EActionDiseaseType.ALL;
    }

    protected override void AddEventDelegates()
    {
        //game screen things
        base.AddEventDelegates();

        //panel specific
        EventDelegate.Add(selectionButton.onClick, SelectActions);
        EventDelegate.Add(importButton.onClick, ImportAction);

        for(int i = 0; i < cancelButton.Length; i++)
        {
            EventDelegate.Add(cancelButton[i].onClick, CloseOverlay);
        }

        EventDelegate.Add(actionDiseaseList.onSelect, SelectActionList);
    }

    protected override void RemoveEventDelegates()
    {
        //game screen things
        base.RemoveEventDelegates();

        //panel specific
        EventDelegate.Remove(selectionButton.onClick, SelectActions);
        EventDelegate.Remove(importButton.onClick, ImportAction);

        for (int i = 0; i < cancelButton.Length; i++)
        {
            EventDelegate.Remove(cancelButton[i].onClick, CloseOverlay);
        }

        EventDelegate.Remove(actionDiseaseList.onSelect, SelectActionList);
    }

	protected override void InitialiseUIFromData()
	{
        base.InitialiseUIFromData();

		selectedActions.Clear();

		actionDiseaseList.Clear();

		// Several disease types can map to one action type, so the set keeps a single dropdown
		// entry per action type.
		HashSet<GovernmentAction.EActionDiseaseType> typeHash = new HashSet<GovernmentAction.EActionDiseaseType>();

		foreach (var d in ScenarioCreatorAPI.Instance.ScenarioData.GetDiseaseTypes())
		{
			var t = CGameManager.GetGovActionType(d);

			if(!typeHash.Contains(t))
			{
				typeHash.Add(t);
			}
		}

		foreach (var t in typeHash)
		{
			string title = t == editingActionType ? GetArchiveDiseaseTitle(t) : GetActionDiseaseTitle(t);
			actionDiseaseList.AddElement(title, true, t.ToString(), false, true);
		}

		actionDiseaseList.SetByValue(editingActionType.ToString());

		// Opening always shows the editing type's default actions, whatever type was shown before.
		SelectActionListFromType(editingActionType, true);

        SetCheckValues();

        // The table's parent is expected to hold a UIScrollView, whose scrollbars are refreshed
        // for the rebuilt list.
        UIScrollView scrollView = actionTable.transform.parent.GetComponent<UIScrollView>();
        scrollView.Press(false);
        scrollView.UpdateScrollbars(false);
	}

	public void SetDefaultType(GovernmentAction.EActionDiseaseType type)
	{
		editingActionType = type;
	}

    protected void SelectActionList()
	{
		// The dropdown value is the enum name stored by AddElement, so Enum.Parse recovers the
		// type. Picking the type already shown returns early and keeps the current selection.
		GovernmentAction.EActionDiseaseType t = (GovernmentAction.EActionDiseaseType)System.Enum.Parse(typeof(GovernmentAction.EActionDiseaseType), UIDropdownPopupList.current.Value);

		if (actionType == t)
		{
            return;
		}

		// Switching type empties the selection because the old buttons are destroyed.
		SelectActionListFromType(t, t == editingActionType);
		selectedActions.Clear();
		SetCheckValues();
	}

	protected void SelectActionListFromType(GovernmentAction.EActionDiseaseType type, bool useDefault)
	{
		actionType = type;

		ClearActionList();

		List<GovernmentAction> actions;

		if (useDefault)
		{
			actions = ScenarioCreatorAPI.Instance.GetDefaultGovActionsList(actionType);
		}
		else
		{
			actions = ScenarioCreatorAPI.Instance.GetGovActionsList(actionType);
		}

		foreach (var a in actions)
		{
            Debug.Log("GOV : " + useDefault + " ACTION: " + a.actionName + " ID: "+a.id);
			var btn = Instantiate(actionPrefab) as ImportActionButton;
			btn.SetAction(a, ActionSelected);
			btn.name = a.actionName;
			btn.transform.parent = actionTable.transform;
			btn.transform.localPosition = Vector3.zero;
			btn.transform.localScale = Vector3.one;
			buttons.Add(btn);
		}

		actionTable.Reposition();
	}

	protected void ClearActionList()
	{
		foreach (var b in buttons)
		{
			// Destroy is deferred to the end of the frame, so unparenting takes the button out of
			// the table at once.
			b.transform.parent = null;
			Destroy(b.gameObject);
		}

		buttons.Clear();
	}

	protected void ImportAction()
	{
		foreach (var a in selectedActions)
		{
			if (onActionSelected != null)
			{
                onActionSelected(a);
			}
		}

        onActionSelected = null;

		CloseOverlay();
	}

    protected void SelectActions()
    {
        // If every button is selected, a click clears all; otherwise it selects all. With no
        // buttons, 0 equals 0, so the clear branch runs.
        if (clickState == buttons.Count)
        {
            foreach (var b in buttons)
            {
                b.toggle.value = false;
            }
            SetCheckValues();
        }
        else
        {
            foreach (var b in buttons)
            {
                b.toggle.value = true;
            }
            SetCheckValues();
        }
    }

    //ON CLICK ########################################
    protected void CloseOverlay()
    {
        CUIManager.instance.GetCurrentScreen().SendMessage("OnOverlayClosed");//Send the message to the screen below so it can then unblock the ui. 
        CUIManager.instance.HideOverlay(this);
    }

    protected void ActionSelected(GovernmentAction action, bool isSelected)
    {
        if (isSelected && !selectedActions.Contains(action))
		{
			selectedActions.Add(action);
        }

        if (!isSelected && selectedActions.Contains(action))
		{
			selectedActions.Remove(action);
        }

        SetCheckValues();
    }

    //HELPERS #########################################
    private string GetActionDiseaseTitle(GovernmentAction.EActionDiseaseType actionType)
    {
        // Returns localisation keys for the dropdown titles. Types not listed fall back to
        // "Standard".
        switch (actionType)
        {
            case GovernmentAction.EActionDiseaseType.NEURAX:
                return "UI_Disease_Neurax_Title";
            case GovernmentAction.EActionDiseaseType.NECROA:
                return "UI_Disease_Necroa_Title";
            case GovernmentAction.EActionDiseaseType.SIMIAN_FLU:
                return "UI_Disease_Simian_Title";
            case GovernmentAction.EActionDiseaseType.VAMPIRE:
                return "UI_Disease_Vampire_Title";
            default:
                return "Standard";
        }
    }

    private string GetArchiveDiseaseTitle(GovernmentAction.EActionDiseaseType actionType)
    {
        switch (actionType)
        {
            case GovernmentAction.EActionDiseaseType.NEURAX:
                return "UI_GA_Import_Neurax_Archive";
            case GovernmentAction.EActionDiseaseType.NECROA:
                return "UI_GA_Import_Necroa_Archive";
            case GovernmentAction.EActionDiseaseType.SIMIAN_FLU:
                return "UI_GA_Import_Simian_Archive";
            case GovernmentAction.EActionDiseaseType.VAMPIRE:
                return "UI_GA_Import_Vampire_Archive";
            default:
                return "UI_GA_Import_Standard_Archive";
        }
    }

    private void SetCheckValues()
    {
        clickState = selectedActions.Count;
        // The dash marks a partial selection and the tick a full one. For example, 2 of 5 shows
        // the dash, 5 of 5 the tick and 0 of 5 neither; with no buttons at all the tick shows.
        dashObject.SetActive(clickState > 0 && clickState < buttons.Count);
        tickObject.SetActive(clickState == buttons.Count);
    }
}
