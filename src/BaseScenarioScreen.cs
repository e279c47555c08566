using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the common scenario list for Load and Browse menus
/// </summary>
public class BaseScenarioScreen : CGameScreen
{
    #region Variables
    public UIButton[] m_cancelButton;
    public GameObject m_settingsTab;

    public UITable m_scenarioListContainer;
    public UIPanel m_scenarioContainerPanel;

    public GameObject m_scenarioDetailsContainer;

    public GameObject m_nothingSelectedContainer;

    public UIScrollView m_scenarioContainerScrollView;

    public ScenarioButton m_scenarioListItemPrefab;

    public ScenarioInformation selectedScenario;
    public UILabel m_scenarioAuthor;
    public UITexture m_scenarioTexture;
    public UISprite m_scenarioSprite;
    public UILabel m_scenarioTitle;
    public UILabel m_scenarioDescription;
    public UILabel m_scenarioCreatedDate;
    public UILabel m_scenarioModifiedDate;
    public UILabel m_scenarioVersion;

    protected string m_filename;
    protected string[] m_filelist;

    /// <summary>
    /// The Tab Items available to add and remove for certain scenes
    /// </summary>
	public TabItem[] items;

    protected ScenarioButton updatingButton;
    protected float m_timer = 0f;
    protected bool isLocked = false;

    /// <summary>
    /// list of the scenario buttons
    /// </summary>
    protected List<ScenarioButton> buttons = new List<ScenarioButton>();

    #endregion

    #region Unity Functions

    public string CurrentSelectedFileName
    {
        get { return m_filename; }
    }

    /// <summary>
    /// Updates the class every frame.
    /// NOTE: Only called if this object is active!
    /// </summary>
    void Update()
    {
        // Checks the scenario folders about once a second and rebuilds the list if any folder has
        // been added, removed or reordered.
        m_timer += Time.deltaTime;
        if (m_timer > 1f)
        {
            m_timer = 0f;
            //set to current folders
            string[] _loaded = ScenarioCreatorAPI.Instance.GetLocalFolders();
            // if there is any change to the scenarios in the scenario cache folder reload the ui
            if (_loaded.Length == m_filelist.Length)
            {
                for (int i = 0; i < _loaded.Length; i++)
                {
                    if (_loaded[i] != m_filelist[i])
                    {
                        PopulateScenarioList();
                        return;
                    }
                }
            }
            else
            {
                PopulateScenarioList();
            }
        }
    }

    /// <summary>
    /// Only ever to be called before ui elements are created in the scene.
    /// </summary>
    public override void Initialise()
    {
        base.Initialise();

        // Register for back key press
        CActionManager.instance.AddListener("Back", Escape, gameObject);

        // register game object (this game object) to the tabs that need it
        foreach (TabItem i in items)
        {
            i.SetFunctionObject(this);
        }

    }
    #endregion

    #region Private Functions

    /// <summary>
    /// Populates the scenario list.
    /// </summary>
    protected virtual void PopulateScenarioList()
    {
        ClearScenarioList();

        m_filelist = ScenarioCreatorAPI.Instance.GetLocalFolders();

        foreach (string name in m_filelist)
        {
            // Folders with no scenario info are skipped, so m_filelist can hold more names than
            // there are buttons.
            if (!ScenarioCreatorAPI.Instance.LocalScenarioInfoExists(name))
            {
                continue;
            }

            ScenarioButton button = NGUITools.AddChild(m_scenarioListContainer.gameObject, m_scenarioListItemPrefab.gameObject).GetComponent<ScenarioButton>();
            button.SetScenario(name);
            button.SetCallback(OnScenarioItemClicked);
            buttons.Add(button);
        }

        StartCoroutine(Reposition());
    }

    private IEnumerator Reposition()
    {
        // Waits one frame so the new children exist before the table lays them out, then scrolls
        // back to the top.
        yield return null;
        m_scenarioListContainer.Reposition();
        if (m_scenarioContainerScrollView.verticalScrollBar)
        {
            m_scenarioContainerScrollView.verticalScrollBar.value = 0f;
        }
        m_scenarioContainerScrollView.UpdateScrollbars();
    }

    protected virtual void ClearScenarioList()
    {
        foreach (ScenarioButton button in buttons)
        {
            // Destroyed immediately so the old rows are gone before the new ones are added in the
            // same frame.
            DestroyImmediate(button.gameObject);
        }
        buttons.Clear();
    }

    public override void OnUnhandledClick()
    {
    }

    /// <summary>
    /// Handles the clicking on a scenario from the scenario browser.
    /// </summary>
    /// <param name="filename">Which item was clicked on in the tree.</param>
    protected virtual void OnScenarioItemClicked(string filename)
    {
        m_filename = filename;

        updatingButton = GetButtonFromFilename(filename);

        // get the scenario and make sure it exists (the call can fail if its missing required parts)
        ScenarioInformation scenario = ScenarioCreatorAPI.Instance.GetScenarioInformation(m_filename);

        if (scenario != null)
        {
            //UI updates from details
            UpdateScenarioPreview(scenario);
            EnableScenarioDetails(true);
        }
        else
        {
            EnableScenarioDetails(false);
        }
        
        SetButtons();
    }

    /// <summary>
    /// Updates the scenario preview.
    /// </summary>
    /// <param name="scenario">Scenario.</param>
    protected virtual void UpdateScenarioPreview(ScenarioInformation scenario)
    {
        selectedScenario = scenario;
        if (scenario != null)
        {
            // update the selected data view
            if (scenario.customScenIcon == null)
            {
                m_scenarioTexture.gameObject.SetActive(false);
                m_scenarioSprite.gameObject.SetActive(true);
                m_scenarioSprite.spriteName = scenario.scenIcon;
            }
            else
            {
                m_scenarioSprite.gameObject.SetActive(false);
                m_scenarioTexture.gameObject.SetActive(true);
                m_scenarioTexture.mainTexture = scenario.customScenIcon;
            }

            // load a custom texture from file
            if (!string.IsNullOrEmpty(scenario.filePath) && !string.IsNullOrEmpty(scenario.scenIcon))
            {
                // The load completes through SetImage, which ignores the result if the selection
                // has changed in the meantime.
                ScenarioCreatorAPI.Instance.GetLocalImageFromFile(scenario.filePath, scenario.scenIcon, SetImage);
            }

            m_scenarioCreatedDate.text = scenario.scenCreatedDate;
            m_scenarioModifiedDate.text = scenario.scenEditedDate;
            m_scenarioVersion.text = scenario.scenVersion;
            m_scenarioTitle.text = scenario.scenTitle;
            m_scenarioDescription.text = scenario.scenDescription;

            // Only exists in publish screen
            if(m_scenarioAuthor != null)
            {
                m_scenarioAuthor.text = scenario.scenAuthorName;
            }
        }
    }

    /// <summary>
    /// Sets the state of the buttons. This function is overriden by each screen. It enables or disables collider coponent and customizes
    /// the button states, colors and functionality.
    /// </summary>
    protected virtual void SetButtons()
    {
        ScenarioCreatorAPI.Instance.LocalLoadPublish(m_filename);
    }

    /// <summary>
    /// Delete a a scenario. should be overriden for unpublish handling
    /// </summary>
    /// <param name="didConfirm">If the delete was succesful.</param>
    protected virtual void DoDelete(bool didConfirm)
    {

        if (!didConfirm)
        {
            return;
        }

        // this publish data is linked to remote. This is just so can show unpublish text if this user owns the file.
        PublishData pd = ScenarioCreatorAPI.Instance.LocalLoadPublish(m_filename);
        // Only a non-empty publishId counts as published; a missing publish record is treated as
        // local only.
        bool isRemote = pd == null ? false : !string.IsNullOrEmpty(pd.publishId);

        // no remote file
        if (!isRemote)
        {
            ScenarioCreatorAPI.Instance.LocalDelete(m_filename);
            PopulateScenarioList();
            m_filename = string.Empty;
            EnableScenarioDetails(false);
        }

        // if remote, assume they own it.
        else
        {
            // lock the UI and block so teh user can see what is happening.
            StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Delete_And_Unpublish_Text", false);
            LockUI();

            // The local copy is deleted and the list rebuilt whether the remote delete succeeds or
            // fails; the selection is kept only on failure.
            ScenarioCreatorAPI.Instance.RemoteDelete(m_filename, (publishID, success, isMyFile) =>
            {
                ScenarioCreatorAPI.Instance.LocalDelete(m_filename);
                PopulateScenarioList();
                EnableScenarioDetails(false);

                if (success)
                {
                    m_filename = string.Empty;
                }
                else if(updatingButton)
                {
                    updatingButton.ForceUpdate();
                }

                HandleGeneric();
            });

        }
    }

    /// <summary>
    /// The 'Escape' key was pressed. Close this menu!
    /// </summary>
    /// <param name="type">Type.</param>
    protected void Escape(CActionManager.ActionType type)
    {
        if (type == CActionManager.ActionType.START)
        {
            CUIManager.instance.HideOverlay(this);
        }
    }

    /// <summary>
    /// Close any overlays that are active related to this screen
    /// </summary>
    protected void CloseOverlay()
    {
        CUIManager.instance.HideOverlay(this);
    }

    /// <summary>
    /// Figure out how to handle the Callback now.
    /// Happens when user clicks delete
    /// Shows a confirmation modal
    /// </summary>
    public void TabDelete()
    {
        ConfirmationModal.Instance.ForceShow("UI_Confirm_File_Deletion", "UI_Confirm_Delete_Content", DoDelete, "UI_Yes", "UI_No");
    }

    /// <summary>
    /// Enableds the scenario details.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    protected void EnableScenarioDetails(bool state)
    {
        NGUITools.SetActive(m_scenarioDetailsContainer, state);
        NGUITools.SetActive(m_nothingSelectedContainer, !state);
        m_settingsTab.SetActive(state);
    }

    /// <summary>
    /// Locks the user interface.
    /// </summary>
    protected void LockUI()
    {
        // Handlers are removed and the row buttons disabled until HandleGeneric calls UnlockUI.
        RemoveEventDelegates();
        isLocked = true;

        // loop through and disable collider on each button so the user cant interupt something being processed.
        foreach (var button in buttons)
        {
            var col = button.GetComponent<UIButton>();
            if (col != null)
            {
                col.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Unlocks the user interface.
    /// </summary>
    protected void UnlockUI()
    {
        AddEventDelegates();
        isLocked = false;

        foreach (var button in buttons)
        {
            var col = button.GetComponent<UIButton>();
            if (col != null)
            {
                col.isEnabled = true;
            }
        }

        StatusModal.Instance.ForceHide();
    }

    /// <summary>
    /// Gets the button from filename.
    /// </summary>
    /// <returns>The button from filename.</returns>
    /// <param name="filename">Filename.</param>
    protected ScenarioButton GetButtonFromFilename(string filename)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].filename == filename)
            {
                return buttons[i];
            }
        }

        return null;
    }

    #endregion

    #region Steam Handlers

    /// <summary>
    /// Handles the publish failed.
    /// </summary>
    protected virtual void HandlePublishFailed()
    {
        Debug.Log("Handle Failed Complete");

        // Update the button after cache clear! fixes #4283
        if(updatingButton)
        {
            updatingButton.ForceUpdate();
        }

        HandleGeneric();
    }

    /// <summary>
    /// Handles the generic tasks done after a load, subscribe or unsub.
    /// Used to simplfiy above handlers
    /// </summary>
    protected void HandleGeneric()
    {
        SetButtons();
        UnlockUI();

        if (updatingButton != null)
        {
            updatingButton.ForceUpdate();
        }
    }

    /// <summary>
    /// Sets the scenario icon from the specified file.
    /// </summary>
    /// <param name="filename">Filename.</param>
    /// <param name="tex">Texture.</param>
    protected void SetImage(string filename, Texture2D tex)
    {
        // Applies the texture only when it belongs to the scenario still selected.
        if (selectedScenario.scenIcon == filename)
        {
            selectedScenario.customScenIcon = tex;
            if (selectedScenario.customScenIcon != null)
            {
                m_scenarioSprite.gameObject.SetActive(false);
                m_scenarioTexture.gameObject.SetActive(true);
                m_scenarioTexture.mainTexture = selectedScenario.customScenIcon;
            }
        }
    }

    #endregion
}
