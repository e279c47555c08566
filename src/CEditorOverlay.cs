/*
 * Reuses the new-scenario lab toggles to switch the disease, world, government and event editors
 * on and off for a scenario already being edited. Each change is applied to ScenarioCreatorAPI,
 * the sidebar and the open screens at once. InitialiseUIFromData sets each toggle from the API's
 * useDefault flags and records which labs were in use, and those records decide whether turning a
 * lab off asks for confirmation first. When a toggle turns off, the matching ResetAndDisable
 * method either restores the defaults or, if the user declines, puts the toggle back. If a
 * disabled lab's screen is showing, the user is moved to the scenario data screen.
 */
using UnityEngine;
using System;

public class CEditorOverlay : CNewScenarioOverlay {

    public UIButton continueButton;

    /// <summary>
    /// Binds the same four toggles and exit buttons as the base. It wires the events toggle to this
    /// class's ToggleEventEditor and leaves the create button unbound. RemoveEventDelegates must
    /// unbind exactly this set.
    /// </summary>
    protected override void AddEventDelegates() {
        EventDelegate.Add(diseaseToggle.onChange, ToggleDiseaseEditor);
        EventDelegate.Add(worldToggle.onChange, ToggleWorldEditor);
        EventDelegate.Add(governmentToggle.onChange, ToggleGovernmentEditor);
        EventDelegate.Add(eventsToggle.onChange, ToggleEventEditor);

        for(int i = 0; i < exitButtons.Length; i++) {
            EventDelegate.Add(exitButtons[i].onClick, CloseOverlay);
        }
    }

    protected override void RemoveEventDelegates() {
        EventDelegate.Remove(diseaseToggle.onChange, ToggleDiseaseEditor);
        EventDelegate.Remove(worldToggle.onChange, ToggleWorldEditor);
        EventDelegate.Remove(governmentToggle.onChange, ToggleGovernmentEditor);
        EventDelegate.Remove(eventsToggle.onChange, ToggleEventEditor);

        for(int i = 0; i < exitButtons.Length; i++) {
            EventDelegate.Remove(exitButtons[i].onClick, CloseOverlay);
        }
    }

    //This is so that the user is notified only if
    //they have done some work in the labs
    private bool messageDisease;
    private bool messageWorld;
    private bool messageGovernment;
    private bool messageEvents;

    /// <summary>
    /// Each flag is true when its lab holds non-default data at the moment the UI is filled. For
    /// example, a custom world with a default disease gives messageWorld true and messageDisease
    /// false, so only switching the world lab off prompts. A lab switched on during this visit
    /// keeps its flag false and is reset without asking.
    /// </summary>
    protected override void InitialiseUIFromData() {
        messageDisease = !ScenarioCreatorAPI.Instance.useDefaultDisease;
        messageWorld = !ScenarioCreatorAPI.Instance.useDefaultWorld;
        messageGovernment = !ScenarioCreatorAPI.Instance.useDefaultGovernmentActions;
        messageEvents = !ScenarioCreatorAPI.Instance.useDefaultEvents;

        diseaseToggle.value = messageDisease;
        worldToggle.value = messageWorld;
        governmentToggle.value = messageGovernment;
        eventsToggle.value = messageEvents;
    }

    protected override void ToggleDiseaseEditor() {
        // Turning the lab on always starts from BACTERIA, replacing whatever disease the scenario
        // held. That disease is then pushed to the scenario and disease screens.
        if(UIToggle.current.value) {
            ScenarioCreatorAPI.Instance.SetNewDiseaseType(Disease.EDiseaseType.BACTERIA);

            Disease disease = ScenarioCreatorAPI.Instance.CurrentDisease;

            sidebarOverlay.SetActive(sidebarOverlay.diseaseSection, true);
            sidebarOverlay.SetGovernmentSections();

            scenarioScreen.SetDiseaseDataGroupActive(false);
            scenarioScreen.SetCustomWinDisease(disease);
            diseaseScreen.SetDisease(disease);

            //set events to the new disease type
            foreach(GameEvent e in ScenarioCreatorAPI.Instance.GameEvents) {
                e.typeCondition.types.Clear();
                e.typeCondition.types.Add(disease.diseaseType);
            }
            // If the event screen is showing, its advanced view is reset after the event types
            // change.
            CGameScreen currentScreen = CUIManager.instance.GetCurrentScreen();
            if(currentScreen.name == "Event_Standard")
                ((CEventScreen)currentScreen).ResetAdvanced();
        } else if(messageDisease) {
            ConfirmationModal.Instance.ForceShow("UI_Plague_Editor_Deactivate_Title", "UI_Plague_Editor_Deactivate", ResetAndDisableDisease, "UI_Yes", "UI_No");
        } else {
            ResetAndDisableDisease(true);
        }

        // The title and description are set in every branch, including a pending or declined
        // confirmation, so they always describe the lab whose toggle was just touched.
        editorTitleLabel.text = CLocalisationManager.GetText("UI_Plague_Editor",false,string.Empty) + ": ";
        editorDescriptionLabel.text = CLocalisationManager.GetText("UI_Plague_Editor_Description",false,string.Empty) + ": ";
    }

    protected override void ToggleWorldEditor() {
        // Turning the world lab on only clears the default flag and shows the world sidebar
        // entries. Country data is left as it is until the lab is turned off, and then it is
        // reset.
        if(UIToggle.current.value) {
            ScenarioCreatorAPI.Instance.useDefaultWorld = false;
            sidebarOverlay.SetWorldActive(UIToggle.current.value);
        } else if(messageWorld) {
            ConfirmationModal.Instance.ForceShow("UI_World_Editor_Deactivate_Title", "UI_World_Editor_Deactivate", ResetAndDisableWorld, "UI_Yes", "UI_No");
        } else {
            ResetAndDisableWorld(true);
        }

        editorTitleLabel.text = CLocalisationManager.GetText("UI_World_Editor",false,string.Empty) + ": ";
        editorDescriptionLabel.text = CLocalisationManager.GetText("UI_World_Editor_Description",false,string.Empty) + ": ";
    }

    protected override void ToggleGovernmentEditor() {
        if(UIToggle.current.value) {
            ScenarioCreatorAPI.Instance.useDefaultGovernmentActions = false;
            sidebarOverlay.SetActive(sidebarOverlay.governmentSection, UIToggle.current.value);
            sidebarOverlay.SetGovernmentSections();

        } else if(messageGovernment) {
            ConfirmationModal.Instance.ForceShow("UI_Government_Action_Editor_Deactivate_Title", "UI_Government_Action_Editor_Deactivate", ResetAndDisableGovernment, "UI_Yes", "UI_No");
        } else {
            ResetAndDisableGovernment(true);
        }

        editorTitleLabel.text = CLocalisationManager.GetText("UI_Government_Editor",false,string.Empty) + ": ";
        editorDescriptionLabel.text = CLocalisationManager.GetText("UI_Government_Editor_Description",false,string.Empty) + ": ";
    }

    /// <summary>
    /// This method is private and is not an override, because the base declares ToggleEventsEditor
    /// instead. AddEventDelegates above binds this method in its place.
    /// </summary>
    private void ToggleEventEditor() {
        if(UIToggle.current.value) {
            ScenarioCreatorAPI.Instance.useDefaultEvents = false;
            sidebarOverlay.SetActive(sidebarOverlay.eventsSection, UIToggle.current.value);

        } else if(messageEvents) {
            ConfirmationModal.Instance.ForceShow("UI_Event_Editor_Deactivate_Title", "UI_Event_Editor_Deactivate", ResetAndDisableEvents, "UI_Yes", "UI_No");
        } else {
            ResetAndDisableEvents(true);
        }

        editorTitleLabel.text = CLocalisationManager.GetText("UI_Event_Editor",false,string.Empty) + ": ";
        editorDescriptionLabel.text = CLocalisationManager.GetText("UI_Event_Editor_Description",false,string.Empty) + ": ";
    }

    /// <summary>
    /// Serves both as the confirmation callback and as the direct call when no prompt is needed. A
    /// false argument means the user declined, so the toggle is set back from whether the sidebar's
    /// disease section is still active. Unlike the other three labs, that set is wrapped in
    /// RunWithoutEvents.
    /// </summary>
    private void ResetAndDisableDisease(bool isDisabled) {
        if(!isDisabled) {
            RunWithoutEvents(() => diseaseToggle.value = sidebarOverlay.diseaseSection.activeInHierarchy);
            return;
        }
        messageDisease = false;

        // The current screen is read before anything is reset, so the redirect below acts on the
        // screen the user was on.
        CGameScreen currentScreen = CUIManager.instance.GetCurrentScreen();

        ScenarioCreatorAPI.Instance.ResetDiseaseTypes();

        scenarioScreen.SetDiseaseDataGroupActive(true);
        scenarioScreen.InitialiseCustomWin(null);
        sidebarOverlay.SetActive(sidebarOverlay.diseaseSection, false);
        sidebarOverlay.SetGovernmentSections();

        //Set events to apply to every disease type
        Disease.EDiseaseType[] t = (Disease.EDiseaseType[])Enum.GetValues(typeof(Disease.EDiseaseType));
        foreach(GameEvent e in ScenarioCreatorAPI.Instance.GameEvents) {
            e.typeCondition.types.Clear();
            // Each event gets its own new set holding every enum value, instead of sharing one set
            // among all events.
            e.typeCondition.types = new System.Collections.Generic.HashSet<Disease.EDiseaseType>(t);
        }

        // If one of these four disease panels is showing, the user is sent to the scenario data
        // screen. The sidebar's scenario toggle is turned on to match.
        if(currentScreen.name == "Disease_Panel" ||
           currentScreen.name =="Transmissions_Panel" ||
           currentScreen.name =="Symptoms_Panel" ||
           currentScreen.name =="Abilities_Panel") {
            CUIManager.instance.SetActiveScreen("Meta_Data_Panel");
            sidebarOverlay.scenarioButton.GetComponent<UIToggle>().value = true;
        } else if(currentScreen.name == "Event_Standard") {
            ((CEventScreen)currentScreen).ResetAdvanced();
        }
    }

    /// <summary>
    /// Declining restores the toggle from the world section's state. Confirming clears the flag,
    /// leaves any world panel for the scenario data screen, returns every country to its defaults
    /// and hides the world entries.
    /// </summary>
    private void ResetAndDisableWorld(bool isDisabled) {
        if(!isDisabled) {
            worldToggle.value = sidebarOverlay.worldSection.activeInHierarchy;
            return;
        }
        messageWorld = false;

        CGameScreen currentScreen = CUIManager.instance.GetCurrentScreen();
        if(currentScreen.name == "Country_Data_Panel" ||
           currentScreen.name =="Sea_Routes_Panel" ||
           currentScreen.name =="Air_Routes_Panel") {
            CUIManager.instance.SetActiveScreen("Meta_Data_Panel");
            sidebarOverlay.scenarioButton.GetComponent<UIToggle>().value = true;
        }
        ScenarioCreatorAPI.Instance.useDefaultWorld = true;
        ScenarioCreatorAPI.Instance.SetAllCountriesToDefault();
        sidebarOverlay.SetWorldActive(false);
    }

    /// <summary>
    /// Government actions follow the same pattern. Any of the five per-type government screens is
    /// left, and the default-actions flag is set again.
    /// </summary>
    private void ResetAndDisableGovernment(bool isDisabled) {
        GameObject governmentSection = sidebarOverlay.governmentSection;
        if(!isDisabled) {
            governmentToggle.value = governmentSection.activeInHierarchy;
            return;
        }
        messageGovernment = false;

        CGameScreen currentScreen = CUIManager.instance.GetCurrentScreen();

        if(currentScreen.name == "Gov_Actions_Necroa" ||
           currentScreen.name == "Gov_Actions_Neurax" ||
           currentScreen.name == "Gov_Actions_Simian" ||
           currentScreen.name == "Gov_Actions_Standard" ||
           currentScreen.name == "Gov_Actions_Vampire" ) {
            CUIManager.instance.SetActiveScreen("Meta_Data_Panel");
            sidebarOverlay.scenarioButton.GetComponent<UIToggle>().value = true;
        }
        ScenarioCreatorAPI.Instance.useDefaultGovernmentActions = true;
        sidebarOverlay.SetActive(governmentSection, false);
    }

    /// <summary>
    /// Leaving the event screen also resets CEventScreen.instance after the switch to the scenario
    /// data screen. The events flag is then set back to default.
    /// </summary>
    private void ResetAndDisableEvents(bool isDisabled) {
        GameObject eventsSection = sidebarOverlay.eventsSection;
        if(!isDisabled) {
            eventsToggle.value = eventsSection.activeInHierarchy;
            return;
        }
        messageEvents = false;

        CGameScreen currentScreen = CUIManager.instance.GetCurrentScreen();
        if(currentScreen.name == "Event_Standard") {
            CUIManager.instance.SetActiveScreen("Meta_Data_Panel");
            sidebarOverlay.scenarioButton.GetComponent<UIToggle>().value = true;
            CEventScreen.instance.Reset();
        }
        ScenarioCreatorAPI.Instance.useDefaultEvents = true;
        sidebarOverlay.SetActive(eventsSection, false);
    }

    private void ComingSoonEditorMessage() {
        ConfirmationModal.Instance.ForceShow("IG_Early_Access_Warning_Title_Generic", "IG_Early_Access_Warning_Text_Generic", ComingSoonCallBack, "IG_Early_Access_Warning_Text_Generic_Link_Button", "OK");
    }

    /// <summary>
    /// Here the link button is the first, confirming choice, so a true result opens the page.
    /// </summary>
    private void ComingSoonCallBack(bool didConfirm) {
        if(didConfirm) {
            Application.OpenURL("http://www.studio.example/en/31-plague-inc-evolved-early-access");
        }
    }

    /// <summary>
    /// Hides by this overlay's own name, which differs from the name the base class hides.
    /// </summary>
    protected override void CloseOverlay() {
        CUIManager.instance.HideOverlay("Editor_Overlay");
    }
}
