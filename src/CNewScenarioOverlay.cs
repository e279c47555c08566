/*
 * Drives the screen where a new scenario is set up. The user switches the disease, world,
 * government and event labs on or off, and each toggle at once shows or hides the matching sidebar
 * section as a preview. Hovering a lab shows its description and arrow, and the Enter action flips
 * the last hovered lab. Creating the scenario loads defaults into ScenarioCreatorAPI, applies the
 * toggles as useDefault flags, finalises the scenario, swaps this overlay for the sidebar and
 * sends analytics events. Subclasses override the toggle handlers, the delegate binding and
 * CloseOverlay.
 */
using UnityEngine;

public class CNewScenarioOverlay : COverlayWithActions {

    #region Editor Toggles
    [Header("Editor Toggles")]
    public UIToggle diseaseToggle;

    public UIToggle worldToggle;

    public UIToggle governmentToggle;

    public UIToggle eventsToggle;
    #endregion

    #region UI_Elements
    [Header("UI Elements")]
    public GameObject[] arrows;

    public UIButton createScenarioButton;
    public UIButton[] exitButtons;

    public UILabel editorTitleLabel;
    public UILabel editorDescriptionLabel;
    #endregion

    /// <summary>
    /// Cached in Initialise. Every handler below uses these, so Initialise must run before any
    /// toggle fires.
    /// </summary>
    protected CScenarioScreen scenarioScreen;
    protected CDiseaseScreen diseaseScreen;
    protected CSideBar sidebarOverlay;
    /// <summary>
    /// Last hovered lab toggle. Update only overwrites it, so it stays set after the pointer moves
    /// away. It becomes null when the hovered lab object has no UIToggle.
    /// </summary>
    private UIToggle lastSelectedLab;

    public override void Initialise() {
        base.Initialise();

        scenarioScreen = (CScenarioScreen)CUIManager.instance.GetScreen("Meta_Data_Panel");
        sidebarOverlay = (CSideBar)CUIManager.instance.GetOverlay("Sidebar");
        diseaseScreen = (CDiseaseScreen)CUIManager.instance.GetScreen("Disease_Panel");

        CActionManager.instance.AddListener("Enter", ToggleLab, gameObject);
    }

    /// <summary>
    /// Every visit starts with all four labs off and the general scenario description in the
    /// labels.
    /// </summary>
    public override void Enter() {
        base.Enter();
        diseaseToggle.value = false;
        worldToggle.value = false;
        governmentToggle.value = false;
        eventsToggle.value = false;

        editorTitleLabel.text = CLocalisationManager.GetText("UI_Scenario_Info_Editor",false,string.Empty) + ": ";
        editorDescriptionLabel.text = CLocalisationManager.GetText("UI_Scenario_Info_Editor_Description",false,string.Empty);
    }

    protected override void AddEventDelegates() {
        EventDelegate.Add(diseaseToggle.onChange, ToggleDiseaseEditor);
        EventDelegate.Add(worldToggle.onChange, ToggleWorldEditor);
        EventDelegate.Add(governmentToggle.onChange, ToggleGovernmentEditor);
        EventDelegate.Add(eventsToggle.onChange, ToggleEventsEditor);

        EventDelegate.Add(createScenarioButton.onClick, CreateScenario);

        foreach(var button in exitButtons) {
            EventDelegate.Add(button.onClick, CloseOverlay);
        }
    }

    protected override void RemoveEventDelegates() {
        EventDelegate.Remove(diseaseToggle.onChange, ToggleDiseaseEditor);
        EventDelegate.Remove(worldToggle.onChange, ToggleWorldEditor);
        EventDelegate.Remove(governmentToggle.onChange, ToggleGovernmentEditor);
        EventDelegate.Remove(eventsToggle.onChange, ToggleEventsEditor);

        EventDelegate.Remove(createScenarioButton.onClick, CreateScenario);

        foreach(var button in exitButtons) {
            EventDelegate.Remove(button.onClick, CloseOverlay);
        }
    }

    protected virtual void ToggleDiseaseEditor() {
        // The scenario screen's disease data group is the inverse of the lab: it is hidden while
        // the disease lab is on.
        scenarioScreen.SetDiseaseDataGroupActive(!UIToggle.current.value);
        sidebarOverlay.SetActive(sidebarOverlay.diseaseSection, UIToggle.current.value);
    }

    protected virtual void ToggleWorldEditor() {
        sidebarOverlay.SetWorldActive(UIToggle.current.value);
    }

    protected virtual void ToggleGovernmentEditor() {
        sidebarOverlay.SetActive(sidebarOverlay.governmentSection, UIToggle.current.value);
    }

    protected virtual void ToggleEventsEditor() {
        sidebarOverlay.SetActive(sidebarOverlay.eventsSection, UIToggle.current.value);
    }

    protected virtual void CloseOverlay() {
        CUIManager.instance.HideOverlay("New_Overlay");
    }

    public override void Exit() {
        base.Exit();
        // Left without creating: the sidebar that the title screen showed for it goes too.
        if(!ScenarioCreatorAPI.Instance.scenarioCreated)
            CUIManager.instance.HideOverlay(sidebarOverlay);
    }

    protected void Update() {

        if(UICamera.hoveredObject != null) {
            LabEditorHelper labHelper = UICamera.hoveredObject.GetComponent<LabEditorHelper>();
            if(labHelper != null) {
                //Remember the hovered lab so the Enter key can toggle it
                lastSelectedLab = UICamera.hoveredObject.GetComponent<UIToggle>();

                SetEditorDescription(labHelper.title, labHelper.text, labHelper.arrow);
            }
        }
    }

    /// <summary>
    /// Shows only the arrow that equals the given one, so a null arrow hides them all. The title
    /// gets a trailing colon and the description does not.
    /// </summary>
    protected void SetEditorDescription(string title, string desc, GameObject arrow) {
        foreach(GameObject g in arrows) {
            g.SetActive(g == arrow);
        }
        editorTitleLabel.text = CLocalisationManager.GetText(title,false,string.Empty) + ": ";
        editorDescriptionLabel.text = CLocalisationManager.GetText(desc,false,string.Empty);
    }

    /// <summary>
    /// Order matters here. Defaults are loaded first and the lab choices are applied on top of
    /// them, and FinialiseNewScenario runs only after the disease and all three useDefault flags
    /// are set.
    /// </summary>
    private void CreateScenario() {
        ScenarioCreatorAPI.Instance.LoadDefaults();

        CEventScreen eventScreen = (CEventScreen)CUIManager.instance.GetScreen("Event_Standard");

        // With the disease lab on, the scenario starts from a BACTERIA disease, which is handed to
        // the disease screen. Otherwise the disease types are reset.
        if(diseaseToggle.value) {
            //set disease to bacteria
            ScenarioCreatorAPI.Instance.SetNewDiseaseType(Disease.EDiseaseType.BACTERIA);
            diseaseScreen.SetDisease(ScenarioCreatorAPI.Instance.CurrentDisease);
        } else {
            ScenarioCreatorAPI.Instance.ResetDiseaseTypes();
        }

        eventScreen.CreatedNewScenario();
        ScenarioCreatorAPI.Instance.scenarioCreated = true;
        // The author name is the Steam persona name of the signed-in user.
        ScenarioCreatorAPI.Instance.ScenarioData.scenAuthorName = Steamworks.SteamFriends.GetPersonaName();

        ScenarioCreatorAPI.Instance.useDefaultWorld = !worldToggle.value;
        ScenarioCreatorAPI.Instance.useDefaultGovernmentActions = !governmentToggle.value;
        ScenarioCreatorAPI.Instance.useDefaultEvents = !eventsToggle.value;

        ScenarioCreatorAPI.Instance.FinialiseNewScenario();

        // scenarioCreated is already true when this overlay hides, so Exit keeps the sidebar that
        // was just shown.
        CUIManager.instance.SetActiveScreen(scenarioScreen);
        CUIManager.instance.ShowOverlay(sidebarOverlay);
        CUIManager.instance.HideOverlay(this);

        // After creation, the sidebar sections match the toggles, whatever the hover preview had
        // shown before.
        sidebarOverlay.SetActive(sidebarOverlay.diseaseSection, diseaseToggle.value);
        sidebarOverlay.SetActive(sidebarOverlay.worldSection, worldToggle.value);
        sidebarOverlay.SetActive(sidebarOverlay.governmentSection, governmentToggle.value);
        sidebarOverlay.SetActive(sidebarOverlay.eventsSection, eventsToggle.value);

        CSideBar.instance.SetGovernmentSections();

        Analytics.scenarioCreatedOrLoaded = true;
        ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;

        // At most one of these three events is sent, chosen from the disease and world flags:
        // disease only, world only, or both. If both use defaults, none is sent. The events and
        // government labs are reported separately, and Scenario Created is always sent.
        if(!api.useDefaultDisease && api.useDefaultWorld)
            Analytics.Event("Disease lab selected under scenario selection screen",true);
        else if(!api.useDefaultWorld && api.useDefaultDisease)
            Analytics.Event("World lab selected under scenario selection screen",true);
        else if(!api.useDefaultDisease && !api.useDefaultWorld)
            Analytics.Event("Disease and world lab selected under scenario selection screen",true);

        if(!api.useDefaultEvents)
            Analytics.Event("Event lab selected under scenario selection screen",true);

        if(!api.useDefaultGovernmentActions)
            Analytics.Event("Government actions lab selected under scenario selection screen",true);

        Analytics.Event("Scenario Created",true);

    }

    private void ToggleLab(CActionManager.ActionType type) {
        // Only the START phase of the Enter action flips the lab, and only after a lab has been
        // hovered. Flipping the value runs the toggle's onChange handler, just as a click would.
        if(type == CActionManager.ActionType.START && lastSelectedLab != null) {
            lastSelectedLab.value = !lastSelectedLab.value;
        }
    }

    private void OnComingSoonButtonClick() {
        Analytics.Event("Coming soon button clicked under scenario creation screen",true);
        ConfirmationModal.Instance.ForceShow("IG_Early_Access_Warning_Title_Generic", "IG_Early_Access_Warning_Text_Generic", ComingSoonCallBack, "IG_Early_Access_Warning_Text_Generic_Link_Button", "OK");
    }

    private void ComingSoonCallBack(bool didConfirm) {
        // The link button is the first, confirming choice, so a true result opens the page.
        if(didConfirm) {
            Application.OpenURL("http://www.studio.example/en/31-plague-inc-evolved-early-access");
        }
    }
}
