/*
 * Load dialog that lists local scenarios and loads the one the user picks or types. Typing enables
 * the load button and the settings tab only when a local file of that name exists. Loading imports
 * the file, turns sidebar sections on or off depending on which data blocks are present, and opens
 * the metadata panel.
 */
using UnityEngine;

public class LoadScenarioScreen : BaseScenarioScreen
{
    public UIInput m_filenameInput;
    public UIButton m_loadButton;

    public override void Enter()
    {
        base.Enter();

        // The details stay hidden until a scenario has been chosen.
        EnableScenarioDetails(false);

        PopulateScenarioList();

        m_filenameInput.value = CLocalisationManager.GetText("UI_Select_File_To_Load");
        // The input shows a prompt, but m_filename is cleared, so Load does nothing until a name
        // is picked or typed.
        m_filename = string.Empty;
        m_timer = 0.0f;
    }

    /// <summary>
    /// Each delegate added here has a matching removal in RemoveEventDelegates.
    /// </summary>
    protected override void AddEventDelegates()
    {
        for (int ii = 0; ii < m_cancelButton.Length; ++ii)
        {
            EventDelegate.Add(m_cancelButton[ii].onClick, CloseOverlay);
        }
        EventDelegate.Add(m_filenameInput.onChange, OnFilenameInputChanged);
        EventDelegate.Add(m_loadButton.onClick, OnLoadScenarioClicked);
    }

    protected override void RemoveEventDelegates()
    {
        for (int ii = 0; ii < m_cancelButton.Length; ++ii)
        {
            EventDelegate.Remove(m_cancelButton[ii].onClick, CloseOverlay);
        }
        EventDelegate.Remove(m_filenameInput.onChange, OnFilenameInputChanged);
        EventDelegate.Remove(m_loadButton.onClick, OnLoadScenarioClicked);
    }

    protected override void OnScenarioItemClicked(string filename)
    {
        base.OnScenarioItemClicked(filename);

        m_filenameInput.value = filename;
    }

    public override void OnUnhandledClick()
    {
        base.OnUnhandledClick();
        m_filenameInput.value = string.Empty;
    }

    protected void OnFilenameInputChanged()
    {
        m_filename = UIInput.current.value;
        bool hasLocalFile = ScenarioCreatorAPI.Instance.LocalExists(m_filename);
        // The load button and the settings tab follow whether a local file with this exact name
        // exists.
        m_loadButton.isEnabled = hasLocalFile;
        m_settingsTab.gameObject.SetActive(hasLocalFile);
    }

    private void OnLoadScenarioClicked()
    {
        if (!string.IsNullOrEmpty(m_filename))
        {
            // The name is recorded as the scenario being edited.
            ExportData data = ScenarioCreatorAPI.Instance.LocalImport(m_filename);
            ScenarioCreatorAPI.Instance.currentlyEditingScenarioFileName = m_filename;

            CSideBar sideBar = (CSideBar)CUIManager.instance.GetOverlay("Sidebar");
            // enable or disable disease section
            sideBar.SetActive(sideBar.diseaseSection, !(data.diseaseDataText == null));
            // enable or disable world section
            sideBar.SetWorldActive(data.countryDataText != null);
            // enable or disable government action section
            var hasGovActions = data.governmentActionsDataText != null
                || data.govNecroaDataText != null
                || data.govNeuraxDataText != null
                || data.govVampireDataText != null
                || data.govSimianDataText != null;
            // Government actions are enabled if any one of the five government text blocks is
            // present.
            sideBar.SetGovernmentActive(hasGovActions);
            // enable or disable events section
            sideBar.SetActive(sideBar.eventsSection, !(data.eventDataText == null));

            // The dialog is closed before the sidebar and the metadata panel are shown.
            CloseOverlay();
            CUIManager.instance.ShowOverlay(sideBar);
            // Show the meta data panel
            CUIManager.instance.SetActiveScreen("Meta_Data_Panel");

            // Both flags mark a scenario as open, just as creating a new one would.
            ScenarioCreatorAPI.Instance.scenarioCreated = true;
            Analytics.scenarioCreatedOrLoaded = true;
        }
    }
}
