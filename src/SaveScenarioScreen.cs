/*
 * Lets the player name and save the scenario being edited, prefilling the name from the current
 * scenario's title. SelectCurrentScenario copies the title into the filename input and m_filename,
 * and OnFilenameInputChanged keeps m_filename in step with typing, while clicking a list entry
 * copies that entry's name in. Saving first checks the encoded size of the custom icons, then asks
 * before overwriting an existing file; DoSave writes the file, closes the overlay and confirms.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveScenarioScreen : BaseScenarioScreen
{
    public UIInput m_filenameInput;
    public UIButton m_saveButton;
    protected string m_currentlyEditingFilename;

    public override void Enter()
    {
        base.Enter();

        // Reset temp record of scenario
        m_currentlyEditingFilename = null;
        PopulateScenarioList();

        SelectCurrentScenario();
    }

    private void SelectCurrentScenario()
    {
        // look for current scenario selected
        var scenario = ScenarioCreatorAPI.Instance.ScenarioData;

        // edit scenario which already exist
        m_filename = scenario == null ? string.Empty : ScenarioCreatorAPI.Instance.ScenarioData.scenTitle;

        // Both branches write to the input and read it back, so m_filename holds exactly what the
        // field shows.
        if (string.IsNullOrEmpty(m_filename))
        {
            m_filename = string.Empty;
            m_filenameInput.value = m_filename;
            m_filename = m_filenameInput.value;
        }
        else
        {
            m_filenameInput.value = m_filename;
            m_filename = m_filenameInput.value;
        }

        // Set defaults for the main scenario values if they're not set
        if (scenario != null && string.IsNullOrEmpty(scenario.scenTitle))
        {
            // These defaults are applied after m_filename was read, so an untitled scenario gets
            // an empty name and a disabled save button while its title becomes the localised
            // untitled text.
            scenario.scenTitle = CLocalisationManager.GetText("UI_Untitled_Scenario");
        }

        if (scenario != null && string.IsNullOrEmpty(scenario.scenDescription))
        {
            scenario.scenDescription = CLocalisationManager.GetText("UI_Scene_Default_Description");
        }

        // Refresh the save button if the the m_filename has a name
        m_saveButton.isEnabled = !string.IsNullOrEmpty(m_filename);

        EnableScenarioDetails(true);

        UpdateScenarioPreview(ScenarioCreatorAPI.Instance.ScenarioData);
    }

    protected override void AddEventDelegates()
    {
        for (int i = 0; i < m_cancelButton.Length; ++i)
        {
            EventDelegate.Add(m_cancelButton[i].onClick, CloseOverlay);
        }

        EventDelegate.Add(m_filenameInput.onChange, OnFilenameInputChanged);
        EventDelegate.Add(m_saveButton.onClick, OnSaveScenarioClicked);
    }

    protected override void RemoveEventDelegates()
    {
        for (int i = 0; i < m_cancelButton.Length; ++i)
        {
            EventDelegate.Remove(m_cancelButton[i].onClick, CloseOverlay);
        }

        EventDelegate.Remove(m_filenameInput.onChange, OnFilenameInputChanged);
        EventDelegate.Remove(m_saveButton.onClick, OnSaveScenarioClicked);
    }

    protected override void UpdateScenarioPreview(ScenarioInformation scenario)
    {
        base.UpdateScenarioPreview(scenario);
    }

    protected override void DoDelete(bool didConfirm)
    {
        base.DoDelete(didConfirm);
        // The name field is cleared so it no longer shows the deleted file.
        m_filenameInput.value = string.Empty;
    }

    protected override void OnScenarioItemClicked(string filename)
    {
        base.OnScenarioItemClicked(filename);
        m_filenameInput.value = filename;
    }

    public override void OnUnhandledClick()
    {
        // Clicking outside the list restores the current scenario's name and preview.
        SelectCurrentScenario();
    }

    protected void OnFilenameInputChanged()
    {
        // UIInput.current is the input that raised onChange.
        m_filename = UIInput.current.value;
        bool exists = ScenarioCreatorAPI.Instance.LocalExists(m_filename);
        m_saveButton.isEnabled = !string.IsNullOrEmpty(m_filename);

        // The settings tab is shown only when a local file with this name already exists.
        m_settingsTab.gameObject.SetActive(exists);
    }

    protected void OnSaveScenarioClicked()
    {
        float mainTextureSum = 0.0f;
        int iconBytes = 0;

        // add custom icons from disease testing
        Dictionary<string, Texture2D> customIcons = ScenarioCreatorAPI.Instance.ExportData.GetCustomIcons();
        foreach (Texture2D tex in customIcons.Values)
        {
            // Each icon is PNG-encoded to measure it; only the running sum is used afterwards.
            iconBytes = tex.EncodeToPNG().Length;
            mainTextureSum += iconBytes;
        }

        // The byte total is divided, scaled by 100 and clamped to 0.1–999.99. With no custom icons
        // the total is 0, which clamps to 0.1 and gives no warning. The save is blocked only when
        // the result is above 100.
        float mb = mainTextureSum / 3221225472.0f;
        mb = Mathf.Clamp((mb * 100.0f), 0.1f, 999.99f);

        // Send a warning about the file size if it's over a certain size
        if (mb > 100.0f)
        {
            ErrorModal.Instance.ForceShowRaw(
                CLocalisationManager.GetText("UI_File_Size_Warning"),
                CLocalisationManager.GetText("UI_File Size_Text").Replace("%s", mb.ToString("###.#")),
                CLocalisationManager.GetText("UI_OK"));
            return;
        }

        if (ScenarioCreatorAPI.Instance.LocalExists(m_filename))
        {
            // An existing name needs confirmation, and DoSave receives the answer; a new name
            // saves at once as if confirmed.
            ConfirmationModal.Instance.ForceShow("UI_Confirm_Dialogue_Title", "UI_Confirm_Overwrite_Content", DoSave, "UI_Yes", "UI_No");
        }
        else
        {
            DoSave(true);
        }
    }

    protected void DoSave(bool didConfirm)
    {
        // A declined overwrite leaves the overlay open and nothing written.
        if (false == didConfirm)
        {
            return;
        }

        ScenarioCreatorAPI.Instance.LocalSaveCurrent(m_filename);
        CloseOverlay();
        ErrorModal.Instance.ForceShow("UI_Save_Successful_Title", "UI_Save_Successful_Text", "UI_OK");
    }
}
