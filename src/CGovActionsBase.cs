/*
 * Edits the government actions of one screenActionType for the current scenario. Initialise links
 * the ActionsList to this screen. Enter and language changes then reload the actions from
 * ScenarioCreatorAPI into the list. Selecting a row makes ActionSelected add the action to actions
 * if needed, fill the action-taken and not-taken dropdowns with every other action, and load the
 * active variable setters and news fields. Reset reloads the defaults after a confirmation, clear
 * deletes all rows through the list, and import copies an action picked in an overlay.
 * InitialiseUIFromData rebuilds the technology dropdowns from the current disease or from the
 * scenario's plague types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGovActionsBase : CSimpleBindingScreen
{
    public UIInput actionNameInput;
    public UIButton addActionButton;
    public UIButton copyActionButton;
    public UIButton deleteActionButton;

    public UIButton resetAllButton;
    public UIButton clearAllButton;
    public UIButton importActionButton;
    public UIButton moreActionsButton;

    public GameObject notSelectedObject;
    public UITable actionTable;
    public UILabelAutotranslate actionNameAutotranslate;

    public ActionsList actionsList;

    /// <summary>
    /// Replaced wholesale by SetActions and ResetActionCallBack, and changed in place by
    /// ActionsList and ActionSelected. It must be non-null before any row is selected or deleted.
    /// </summary>
    public List<GovernmentAction> actions;

    public UIDropdownPopupList actionTaken;
    public UIDropdownPopupList actionNotTaken;
    public UIDropdownPopupList techResearched;
    public UIDropdownPopupList techNotResearched;
    public UIDropdownPopupList airBorders;
    public UIDropdownPopupList seaBorders;
    public UIDropdownPopupList landBorders;
    public UIDropdownPopupList allowGovActions;
    /// <summary>
    /// Each of these buttons must sit two levels below a StringListSetter, because ResetDropDown
    /// looks at parent.parent.
    /// </summary>
    public List<UIButton> dropDownResetButtons = new List<UIButton>();
    /// <summary>
    /// As above, but each must sit two levels below an IntListSetter.
    /// </summary>
    public List<UIButton> dropDownIntResetButtons = new List<UIButton>();

    public UIDropdownPopupList newsHelperList;
    public UIInput newsContentInput;
    public List<GameObject> newsObjects = new List<GameObject>();
    public ToggleSelector newsToggle;

    protected List<Technology> allTechs = new List<Technology>();
    /// <summary>
    /// A set, so a plague type named twice in scenPlagueType is only counted once.
    /// </summary>
    private HashSet<Disease.EDiseaseType> unlockedDiseaseTypes = new HashSet<Disease.EDiseaseType>();

    /// <summary>
    /// Chooses which actions SetActions and ResetActionCallBack load, and which type the import
    /// overlay starts on.
    /// </summary>
    public GovernmentAction.EActionDiseaseType screenActionType;

    /// <summary>
    /// Lets SetNewsObjects read the selected action's news text when the news toggle changes later.
    /// </summary>
    private GovernmentAction lastActionSelected = null;

    public override void Initialise()
    {
        base.Initialise();

        // The list must be initialised before use because its Initialise creates its element set
        // and pool. Panel is set afterwards, before any delete can reach Panel.actions.
        actionsList.Initialise();
        actionsList.Panel = this;
        actionsList.ElementSelected += Selected;

		// Each helper entry pairs a visible label with a placeholder code. NewsHelperSelected
		// appends the picked entry's value to the news text.
		newsHelperList.AddElement("Country Name", true, "%C", false, false);
		newsHelperList.AddElement("Disease Name", true, "%D", false, false);
        newsHelperList.AddElement("UI_Evolution_Name", true, "%E", false, false);
    }

	/// <summary>
	/// A null element means nothing is selected. The placeholder object is then shown and the
	/// variable table hidden. Any other element is cast to ActionsListElement.
	/// </summary>
	private void Selected(UIDropdownPopupElement element)
	{
		if (element != null)
		{
			ActionSelected((element as ActionsListElement).Action);
		}
		notSelectedObject.SetActive(element == null);
		variableTable.gameObject.SetActive(element != null);
	}

    protected override void AddEventDelegates()
    {
        base.AddEventDelegates();

        foreach(UIButton button in dropDownResetButtons)
        {
            EventDelegate.Add(button.onClick, ResetDropDown);
        }

        foreach (UIButton button in dropDownIntResetButtons)
        {
            EventDelegate.Add(button.onClick, ResetIntDropDown);
        }

        EventDelegate.Add(resetAllButton.onClick, ResetActions);
        EventDelegate.Add(clearAllButton.onClick, ClearActions);
        EventDelegate.Add(importActionButton.onClick, StartImportAction);

        EventDelegate.Add(actionNameInput.onChange, RenameSelected);

        EventDelegate.Add(newsHelperList.onSelect, NewsHelperSelected);
        newsToggle.selectionCallback += SetNewsObjects;
        // A language change reloads the whole list, which also drops the current selection.
        CLocalisationManager.languageChangeEvent += HandleLanguageChangeEvent;
    }

    protected override void RemoveEventDelegates()
    {
        base.RemoveEventDelegates();

        EventDelegate.Remove(resetAllButton.onClick, ResetActions);
        EventDelegate.Remove(clearAllButton.onClick, ClearActions);
        EventDelegate.Remove(importActionButton.onClick, StartImportAction);

        EventDelegate.Remove(actionNameInput.onChange, RenameSelected);

        EventDelegate.Remove(newsHelperList.onSelect, NewsHelperSelected);

        newsToggle.selectionCallback -= SetNewsObjects;
        CLocalisationManager.languageChangeEvent -= HandleLanguageChangeEvent;
    }

    protected override void InitialiseUIFromData()
    {
        base.InitialiseUIFromData();

        // SetUpTechList only appends to these dropdowns and collections, so they are cleared
        // first. Otherwise each pass would add the technologies again.
        allowGovActions.Clear();
        allTechs.Clear();
        unlockedDiseaseTypes.Clear();
        seaBorders.Clear();
        airBorders.Clear();
        landBorders.Clear();
        techResearched.Clear();
        techNotResearched.Clear();

        SetUpTechList();
    }




    public override void Enter()
    {
        base.Enter();
        // Reloads the list on every entry, so no row is selected afterwards.
        SetActions();
    }

    private void HandleLanguageChangeEvent(string language, string code)
    {
        SetActions();
    }

    public void SetActions()
    {
        // Clear deselects, which raises ElementSelected with null before the new list is loaded.
        actionsList.Clear();
        actions = ScenarioCreatorAPI.Instance.GetGovActionsList(screenActionType);

		foreach (GovernmentAction action in actions)
		{
			// Rows are added without selecting them, so ActionSelected does not run for each one.
			actionsList.AddExistingAction(action, false);
		}

		notSelectedObject.SetActive(true);
		variableTable.gameObject.SetActive(false);

      
    }

    public void ResetActions()
    {
        Debug.Log("Reset Actions Called");


        // ResetActionCallBack acts only when the user answers yes.
        ConfirmationModal.Instance.ForceShow("UI_Confirm_Title", "UI_Confirm_Clear_Actions",
             ResetActionCallBack, "UI_Yes", "UI_No");
        
    }

    private void ResetActionCallBack(bool didConfirm)
    {
        if (!didConfirm) return;
        actionsList.Clear();
        // Replaces actions with the default list for this screen type. Existing edits to the old
        // list are no longer shown.
        actions = ScenarioCreatorAPI.Instance.LoadDefaultGovActions(screenActionType);

        foreach (GovernmentAction action in actions)
        {
            actionsList.AddExistingAction(action, false);
        }

        notSelectedObject.SetActive(true);
        variableTable.gameObject.SetActive(false);
    }

    public void ClearActions()
    {
        // Both lists are emptied only if the user confirms, in ActionsList.DeleteElements.
        actionsList.ClickedDeleteAll();
    }

    public void ActionSelected(GovernmentAction action)
    {
        
        actionTaken.Clear();
        actionNotTaken.Clear();
        
        // New and duplicated actions enter actions here, because ActionsList only adds them to the
        // UI.
        if(!actions.Exists((a)=>a ==action)){
            actions.Add(action);
        }

        foreach (GovernmentAction act in actions)
        {
            // Skips by id, not by reference. With A(id 1), B(id 2) and C(id 1), selecting A lists
            // only B in both dropdowns.
            if (action.id == act.id)
            {
                continue;
            }

            actionTaken.AddElement(CLocalisationManager.GetText(act.actionName, true, string.Empty), true, act.id, true, false);
            actionNotTaken.AddElement(CLocalisationManager.GetText(act.actionName, true, string.Empty), true, act.id, true, false);
        }


        RunWithoutEvents(()=>
        {
            notSelectedObject.SetActive(false);
            variableTable.gameObject.SetActive(true);
            foreach (VariableSetter setter in variableSetters)
            {
                // Only setters whose GameObject is active are loaded, so hidden fields keep what
                // they last showed.
                if (setter.gameObject.activeSelf)
                {
                    setter.Initialise(action);
                }
            }

            actionNameAutotranslate.CaptureInitialText();
        });

        #region news stuff
        // Set before SetNewsObjects because that method reads the news content from this field.
        lastActionSelected = action;

        SetNewsObjects(action.newsFlag, string.Empty);
        #endregion
    }

    public void CopyAction(GovernmentAction action)
    {
        // Called by the import overlay with the action that was picked. The copy is renamed, added
        // and selected by the list.
        action = actionsList.DuplicateExistingAction(action);
        // The action is already in the UI list and in actions (selecting it added it) under its new
        // name, and it gets a new id so it does not match its source.
        action.id = Guid.NewGuid().ToString();
    }

    public void OnOverlayClosed()
    {
        moreActionsButton.gameObject.SetActive(true);
    }

    public void StartImportAction()
    {
        CImportActionOverlay overlay = (CImportActionOverlay)CUIManager.instance.GetOverlay("Import_Actions_Overlay");
        // The overlay hands its choice to CopyAction. The more-actions button stays hidden until
        // OnOverlayClosed shows it again.
        overlay.onActionSelected = CopyAction;
        overlay.SetDefaultType(screenActionType);
        CUIManager.instance.ShowOverlay(overlay);
        moreActionsButton.gameObject.SetActive(false);
    }

    protected void RenameSelected()
    {
        // UIInput.current is the input that raised onChange. The table is repositioned because the
        // row's name changed.
        actionsList.RenameSelected(UIInput.current.value);
        actionTable.Reposition();
        Debug.Log("RENAMED!");
    }

	protected void SetNewsObjects(bool b, string v)
	{
		foreach(GameObject go in newsObjects)
		{
			go.SetActive(b);
		}

		if(b)
		{

            if(lastActionSelected != null)
            {
                // A stored "0" is treated as empty and written back to the action as empty, so the
                // field shows blank.
                if(lastActionSelected.newsContent == "0")
                {
                    lastActionSelected.newsContent = string.Empty;
                }

                newsContentInput.value = lastActionSelected.newsContent;
            }
            else
            {
                newsContentInput.value = string.Empty;
            }
            
		}
	}

    protected void SetUpTechList()
    {
        // With a current disease its own technologies are listed. Otherwise they are gathered from
        // every plague type the scenario names.
        if (ScenarioCreatorAPI.Instance.CurrentDisease != null)
        {
            foreach (Technology techs in ScenarioCreatorAPI.Instance.CurrentDisease.technologies)
            {
                techResearched.AddElement(CLocalisationManager.GetText(techs.name, true, string.Empty), true, techs.id);
                techNotResearched.AddElement(CLocalisationManager.GetText(techs.name, true, string.Empty), true, techs.id);
            }
        }
        else // custom scenario
        {
            ScenarioInformation info = ScenarioCreatorAPI.Instance.ScenarioData;
            HashSet<string> usedTechs = new HashSet<string>();

			if (!string.IsNullOrEmpty(info.scenPlagueType))
			{
				// scenPlagueType is a comma-separated list of Disease.EDiseaseType names.
				// Enum.Parse throws on any name that is not a member.
				string[] diseaseTypes = info.scenPlagueType.Split(',');

				for (int i = 0; i < diseaseTypes.Length; i++)
				{
                    // InitialiseUIFromData clears the set first, so only this scenario's types are in it.
                    unlockedDiseaseTypes.Add((Disease.EDiseaseType)Enum.Parse(typeof(Disease.EDiseaseType), diseaseTypes[i]));
				}
			}

            foreach (Disease.EDiseaseType diseaseType in unlockedDiseaseTypes)
            {
                foreach (Technology tech in ScenarioCreatorAPI.Instance.GetDiseaseTechs(diseaseType))
                {
                    // Types can share technologies, so ids are deduplicated. Only the first
                    // occurrence, in set enumeration order, is kept.
                    if (!usedTechs.Contains(tech.id))
                    {
                        allTechs.Add(tech);
                        usedTechs.Add(tech.id);
                    }
                }
            }

            foreach (Technology techs in allTechs)
            {
                techResearched.AddElement(CLocalisationManager.GetText(techs.name, true, string.Empty), true, techs.id);
                techNotResearched.AddElement(CLocalisationManager.GetText(techs.name, true, string.Empty), true, techs.id);
            }

        }
    }

    protected void ResetDropDown()
    {
        // GetComponent returns null if the button is not two levels below a StringListSetter.
        StringListSetter setter = UIButton.current.transform.parent.parent.GetComponent<StringListSetter>();
        setter.SetState(string.Empty);
    }

    protected void ResetIntDropDown()
    {
        IntListSetter setter = UIButton.current.transform.parent.parent.GetComponent<IntListSetter>();
        setter.SetState(-1337);
    }

    protected void NewsHelperSelected()
    {
        // Always appends to the end of the text, whatever the caret position.
        newsContentInput.value = newsContentInput.value + UIDropdownPopupList.current.Value;
    }
}
