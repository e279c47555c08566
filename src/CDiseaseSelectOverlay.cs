/*
 * Lets the user switch the scenario's disease type. Toggles pick a type and show its localised
 * name and description, and the select button asks for confirmation before the choice is written
 * to ScenarioCreatorAPI. Initialise must run before Enter, because it wires the buttons and caches
 * the disease and scenario screens that the confirm callback updates. A confirmed change also
 * refreshes the sidebar's government sections and narrows every game event's type condition to the
 * new type. Buttons for unreleased types only show an early-access message.
 */
using System.Collections.Generic;
using UnityEngine;

public class CDiseaseSelectOverlay : COverlayWithActions {

    public UIButton exitButton;
    public UIButton cancelButton;

    public UIButton selectPlagueButton;

    public List<UIButton> comingSoonPlagues = new List<UIButton>();

    public List<DiseaseUnlockHelper> diseaseSelectToggles;

    /// <summary>
    /// Holds the type of the last toggle that turned on. If no toggle has turned on since the
    /// overlay was built, it keeps the enum's default value, and CreatePlagueCallBack would apply
    /// that value.
    /// </summary>
    private Disease.EDiseaseType selectedDiseaseType;

    private CDiseaseScreen diseaseScreen;
    private CScenarioScreen scenarioScreen;

    public UILabel diseaseName;
    public UILabel diseaseDescription;

    public override void Initialise() {
        base.Initialise();

        EventDelegate.Add(selectPlagueButton.onClick, CreatePlague);

        EventDelegate.Add(cancelButton.onClick, CloseOverlay);
        EventDelegate.Add(exitButton.onClick, CloseOverlay);

        foreach(var disease in diseaseSelectToggles) {
            disease.AddCallback(SelectPlague);
        }
        foreach(var button in comingSoonPlagues) {
            EventDelegate.Add(button.onClick, ComingSoonPlagueMessage);
        }

        diseaseScreen = (CDiseaseScreen)CUIManager.instance.GetScreen("Disease_Panel");
        scenarioScreen = (CScenarioScreen)CUIManager.instance.GetScreen("Meta_Data_Panel");
    }

    public override void Enter() {

        if(blockTaskbar) {
            ((CTaskbar)CUIManager.instance.GetOverlay("Taskbar")).SetBlocker(true);
        }

        RunWithoutEvents(InitialiseUIFromData);

        // Turns on the toggle whose type matches the scenario's current disease, so the overlay
        // opens with that type selected. If no toggle matches, no toggle is changed.
        foreach(DiseaseUnlockHelper diseaseButtons in diseaseSelectToggles) {
            if(diseaseButtons.buttonDiseaseType == ScenarioCreatorAPI.Instance.CurrentDisease.diseaseType)
                diseaseButtons.toggle.value = true;
        }
    }

    private void SelectPlague(Disease.EDiseaseType d, bool b) {
        // A toggle change reports both the toggle going off and the one coming on. Only the one
        // coming on updates the selection and the labels.
        if(!b) {
            return;
        }
        selectedDiseaseType = d;
        diseaseName.text = CLocalisationManager.GetText(CGameManager.GetDiseaseName(selectedDiseaseType)) + ":";
        diseaseDescription.text = CLocalisationManager.GetText(ScenarioCreatorAPI.Instance.GetDiseaseDescription(selectedDiseaseType));
    }

    private void CreatePlague() {
        ConfirmationModal.Instance.ForceShow("UI_Confirm_Title", "UI_Confirm_Change_Disease", CreatePlagueCallBack, "UI_Yes", "UI_No");
    }

    private void CreatePlagueCallBack(bool didConfirm) {
        if(!didConfirm) {
            return;
        }

        ScenarioCreatorAPI.Instance.SetNewDiseaseType(selectedDiseaseType);
        Disease disease = ScenarioCreatorAPI.Instance.CurrentDisease;

        Debug.Log("SELECTED: " + selectedDiseaseType + " disease: " + disease);

        diseaseScreen.SetDisease(disease);
        scenarioScreen.SetCustomWinDisease(disease);
        // The custom-win group is shown for every type except NECROA, and it is hidden when no
        // disease is returned.
        scenarioScreen.SetCustomWinGroup(disease != null && disease.diseaseType != Disease.EDiseaseType.NECROA);

        CloseOverlay();
        CSideBar.instance.SetGovernmentSections();

        // Narrows every event to the single new type. This loop reads CurrentDisease's type for
        // each event, so it expects SetNewDiseaseType to have left a disease in place.
        foreach(GameEvent e in ScenarioCreatorAPI.Instance.GameEvents) {
            e.typeCondition.types.Clear();
            e.typeCondition.types.Add(disease.diseaseType);
        }
    }

    private void ComingSoonPlagueMessage() {
        ConfirmationModal.Instance.ForceShow("IG_Early_Access_Warning_Title_Generic", "IG_Early_Access_Warning_Text_Generic", ComingSoonCallBack, "FE_Early_Access_Okay", "IG_Early_Access_Warning_Text_Generic_Link_Button");
    }

    private void ComingSoonCallBack(bool didConfirm) {
        // The link button is passed as the second, declining choice, so a false result means it
        // was pressed and the page is opened.
        if(!didConfirm) {
            Application.OpenURL("http://www.studio.example/en/31-plague-inc-evolved-early-access");
        }
    }

    private void CloseOverlay() {
        CUIManager.instance.HideOverlay(this, -1);
    }
}
