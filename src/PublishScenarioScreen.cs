/*
 * Lists local scenarios and lets the player publish, republish, unpublish, recategorise or change
 * the visibility of the selected one on the Steam Workshop. Enter builds the list, fills the
 * category drop-down, and queries Steam for the locally recorded publish IDs so each list button
 * can re-check ownership. Selecting a scenario runs SetButtons, which reads its local publish data
 * to choose between the publish and republish buttons and to enable the unpublish and visibility
 * tabs. Publishing, visibility changes and unpublishing lock the UI behind a status modal and run
 * the remote Steam step first, then the Elvotix step only after that succeeds. m_filename, the
 * selected file, is the target of every action.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PublishScenarioScreen : BaseScenarioScreen
{
    public UIButton m_publishButton;
    public UIButton m_republishButton;
    public TabItem  m_tab_unpublish;
    public TabItem  m_tab_visibility;

    public UIDropdownPopupList m_visibilityDropDown;

    public UIDropdownPopupList m_categoryDropDown;

    public VisibilityStatus defaultVisibilityStatus;
    private string _last_comment;
    private Coroutine m_publishRoutine;

    public ChangeVisibilityModal changeVisibilityModal;

    /// <summary>
    /// Values for the category drop-down, where "None" is the no-category marker: SetButtons
    /// selects it when no tag is stored, and neither the selection handler nor OnPublishClicked
    /// ever writes it into publish data.
    /// </summary>
    private List<string> categoryTags = new List<string>() { "None", "Real Disease", "Parody", "Horror", "Sci-Fi", "Humour", "Fantasy", "Unusual" };

    public override void Enter()
    {
        base.Enter();

        // check if screen is only overlay show
        CUIManager cUIManager = CUIManager.instance;

        // The screen only works as an overlay over the title screen; from anywhere else it hides
        // itself and shows a message instead, skipping all of the setup below.
        if (!cUIManager.IsActiveScreen("Title_Screen"))
        {
            cUIManager.HideOverlay(this, -1);
            MessageModal.Instance.ForceShow(
                "UI_Publisher_Home_Title", "UI_Publisher_Home_Content", "UI_OK");
            return;
        }

        // Clears updatingButton, which the publish and unpublish callbacks refresh only when it is
        // set, and hides the visibility modal and scenario details until a scenario is chosen.
        updatingButton = null;
        changeVisibilityModal.gameObject.SetActive(false);
        EnableScenarioDetails(false);

        PopulateScenarioList();

        // Hide the settings until a scenario is selected
        m_settingsTab.gameObject.SetActive(false);

        m_timer = 0.0f;

        // Setup the drop down to avoid it breaking on reset
        m_categoryDropDown.autoTranslate = false;
        // Clearing before adding keeps repeated visits from appending the categories a second
        // time.
        m_categoryDropDown.Clear();

        // Add the list of categories to the drop down
        m_categoryDropDown.AddListElements(string.Empty, categoryTags, null, false, true);

        // Refresh the list of published data
        List<ulong> tempPublished = new List<ulong>();

        // Go through the scenario list and work out which scenario files have an online ID
        foreach (string scen in m_filelist)
        {
            // Get the publish data and check if the publish ID is set
            PublishData pdata = ScenarioCreatorAPI.Instance.LocalLoadPublish(scen);

            if (pdata != null)
            {
                //Get the steam ID number from the publish ID
                ulong convertedToken = 0;

                // A missing, non-numeric or zero publishId is skipped, so only scenarios with a
                // real numeric ID are queried; for example "" fails TryParse, while "0" parses but
                // is dropped below.
                if (ulong.TryParse(pdata.publishId, out convertedToken))
                {
                    //Add the ID if it's successfully converted and not 0
                    if (convertedToken != 0)
                    {
                        tempPublished.Add(convertedToken);
                    }
                }
            }
        }

        // Record the callback method action so we can remove the listener later
        BravoVel.UGC.SteamUGCHandler.OnUGCSteamDetailsQueryCompleted actionCache = ScenarioCreatorAPI.Instance.steamUGCHandler.onUGCSteamDetailsQueryCompleted;

        // Overwrite it with the new added refreshing version
        ScenarioCreatorAPI.Instance.steamUGCHandler.onUGCSteamDetailsQueryCompleted =
        (ulong[] publishFileIds, string[] titles, string[] descriptions,
         uint[] voteUps, uint[] voteDowns, float[] scores,
         bool[] subscriptionStatuses, uint totalResults) =>
        {
            // Refresh the publish buttons to check if scnearios are not mine
            for (int i = 0; i < buttons.Count; i++)
            {
                // The arrays from Steam are ignored, and the response only makes every list button
                // re-check ownership. The previous handler, captured in actionCache, is put back
                // after this first response, so the wrapper runs for one query.
                buttons[i].CheckMyScenario();
            }

            // Remove this added listener after we got a response
            ScenarioCreatorAPI.Instance.steamUGCHandler.onUGCSteamDetailsQueryCompleted = actionCache;
        };

        // Query the publish data details
        ScenarioCreatorAPI.Instance.steamUGCHandler.QuerySelectedUGCContent(tempPublished);

        // Set replaces any earlier listener instead of adding one, so entering the screen again
        // does not stack duplicate category handlers.
        EventDelegate.Set(m_categoryDropDown.onSelect, new EventDelegate.Callback(OnCategoryDropDownSelected));
    }

    /// <summary>
    /// RemoveEventDelegates must mirror each Add here, or a handler stays subscribed after the
    /// screen is left.
    /// </summary>
    protected override void AddEventDelegates()
    {
        for (int i = 0; i < m_cancelButton.Length; ++i)
        {
            EventDelegate.Add(m_cancelButton[i].onClick, CloseOverlay);
        }
        EventDelegate.Add(m_publishButton.onClick, OnPublishClicked);
        EventDelegate.Add(m_republishButton.onClick, OnRepublishClicked);
    }

    protected override void RemoveEventDelegates()
    {
        for (int i = 0; i < m_cancelButton.Length; ++i)
        {
            EventDelegate.Remove(m_cancelButton[i].onClick, CloseOverlay);
        }
        EventDelegate.Remove(m_publishButton.onClick, OnPublishClicked);
        EventDelegate.Remove(m_republishButton.onClick, OnRepublishClicked);
    }

    /// <summary>
    /// DestroyImmediate removes the entries at once rather than at the end of the frame, so a list
    /// rebuilt in the same frame starts from an empty container; buttons is then emptied to match.
    /// </summary>
    protected override void ClearScenarioList()
    {
        foreach (Transform child in m_scenarioListContainer.children)
        {
            if (child != null)
            {
                GameObject.DestroyImmediate(child.gameObject);
            }
        }

        buttons.Clear();
    }

    /// <summary>
    /// The settings tab is shown only after the base selection and SetButtons have set up the
    /// buttons for the new file.
    /// </summary>
    protected override void OnScenarioItemClicked(string filename)
    {
        base.OnScenarioItemClicked(filename);
        SetButtons();

        // Show the extra tabs for publishing and controlling scenario visibility
        m_settingsTab.gameObject.SetActive(true);
    }

    protected override void SetButtons()
    {
        // Publish data is read from local storage on every call, so the button state follows
        // whatever was last saved.
        PublishData pdata = ScenarioCreatorAPI.Instance.LocalLoadPublish(m_filename);

        // Add a listener to monitor the publish data if it's updated and report it
        if (pdata != null)
        {
            // Assigning replaces any earlier handler on this object rather than adding another.
            pdata.onDataUpdated = new System.Action<PublishData>(PublishDataChanged);
        }

        // Published means publish data exists and its publishId is non-empty; no data or an empty
        // ID counts as unpublished.
        bool isPublished = pdata != null ? !string.IsNullOrEmpty(pdata.publishId) : false;

        // Exactly one of the publish and republish buttons is visible at a time.
        m_publishButton.gameObject.SetActive(!isPublished);
        m_republishButton.gameObject.SetActive(isPublished);

        if (isPublished)
        {
            m_republishButton.isEnabled = true;
        }

        // Disable the unpublish and visibility control button if the scenario is not yet published
        m_tab_unpublish.SetEnabled(isPublished);
        m_tab_visibility.SetEnabled(isPublished);

        // Set the Category Drop down
        if (pdata != null && !string.IsNullOrEmpty(pdata.categoryTag))
        {
            // Set the category to the publish data's category tag
            m_categoryDropDown.SetByValue(pdata.categoryTag);
        }
        else
        {
            // Otherwise encourage setting up a category by setting it to 'none'
            m_categoryDropDown.SetByValue("None");
        }
    }

    /// <summary>
    /// Only logs the deleted flag and owner ID of the updated publish data.
    /// </summary>
    void PublishDataChanged(PublishData publish)
    {
        Debug.Log("PUBLISH DATA CHANGED: deleted? " + publish.isDeleted + " owner? " + publish.ownerID);
    }

    void OnCategoryDropDownSelected()
    {
        PublishData pdata = ScenarioCreatorAPI.Instance.LocalLoadPublish(m_filename);

        // Writes only when a real category is chosen, publish data already exists and the tag
        // differs. Choosing "None" never clears a stored tag, and a file without publish data gets
        // its category later from OnPublishClicked.
        if (m_categoryDropDown.thisCurrent.Value != "None" && pdata != null && pdata.categoryTag != m_categoryDropDown.thisCurrent.Value)
        {
            pdata.categoryTag = m_categoryDropDown.thisCurrent.Value;
            ScenarioCreatorAPI.Instance.LocalSavePublish(m_filename, pdata);
        }
    }

    protected void OnPublishClicked()
    {
        // Cancelling the status modal stops the DoPublish coroutine started below and unlocks the UI.
        StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Publish_Scen", true, () =>
        {
            if (m_publishRoutine != null) { StopCoroutine(m_publishRoutine); }
            UnlockUI();
        });
        // The lock is applied after the cancellable status modal is shown.
        LockUI();

        PublishData pdata = ScenarioCreatorAPI.Instance.LocalLoadPublish(m_filename);

        // A file never published gets default publish data saved first, so a record exists before
        // the category is applied.
        if (pdata == null)
        {
            pdata = ScenarioCreatorAPI.Instance.DefaultPublishData();
            ScenarioCreatorAPI.Instance.LocalSavePublish(m_filename, pdata);
        }

        // Set the category data if it has been chosen
        if (m_categoryDropDown.thisCurrent.Value != "None")
        {
            pdata.categoryTag = m_categoryDropDown.thisCurrent.Value;
        }

        // Saved again so that the chosen category is stored before publishing starts.
        ScenarioCreatorAPI.Instance.LocalSavePublish(m_filename, pdata);

        // An already-published file goes through the change-log prompt instead, and the status
        // modal and UI lock set above stay in place while that prompt shows.
        if (ScenarioCreatorAPI.Instance.IsLocalFilePublished(m_filename))
        {
            OnRepublishClicked();
        }
        else
        {
            // Only this routine is kept in m_publishRoutine, so only a first publish can be
            // stopped by cancelling the status modal.
            m_publishRoutine = StartCoroutine(
                DoPublish(m_filename)
            );
        }
    }

    /// <summary>
    /// Asks for a change-log comment before republishing; cancelling the prompt clears
    /// _last_comment and starts nothing.
    /// </summary>
    protected void OnRepublishClicked()
    {
        CommentModal.Instance.ForceShow("UI_Change_Log_Title", "UI_Change_Log_Text",
            "UI_Change_Log_Input",
            (b, comment) => {
                if (b)
                {
                    // _last_comment is kept because the metadata-failure retry in DoPublish reads
                    // it again.
                    _last_comment = comment;
                    // This status modal has no cancel callback, and the routine started below is
                    // not stored in m_publishRoutine.
                    StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Republish_Scenario_Text", false, null);
                    LockUI();
                    StartCoroutine(
                        DoPublish(m_filename, _last_comment)
                    );
                }
                else
                {
                    _last_comment = null;
                }
            }, "UI_Change_Log_Accept", "UI_Change_Log_Cancel", true);
    }

    /// <summary>
    /// comment is empty for a first publish; the republish path passes the change-log text.
    /// </summary>
    IEnumerator DoPublish(string filename, string comment = "")
    {
        // The icon counter is reset before the export is loaded, and the loop below then yields
        // one frame at a time until the counter is back at zero.
        PNGLoader.iconsLoading = 0;

        ExportData exportData = ScenarioCreatorAPI.Instance.LocalLoadExport(filename);

        while (PNGLoader.iconsLoading > 0)
        {
            yield return null;
        }

        // Without a Steam logon the publish stops here with an error and the UI unlocked, before
        // any remote call is made.
        if (!Steamworks.SteamUser.BLoggedOn())
        {
            ErrorModal.Instance.ForceShow(
                "UI_Error_Steam_Offline_Title", "UI_Error_Steam_Offline_Text", "UI_OK");
            UnlockUI();
            yield break;
        }

        // Registered before the remote calls below. When called with true it offers to open the
        // agreement page; otherwise it grants the published-scenario achievement if GetAchievement
        // reports it as not yet unlocked.
        ScenarioCreatorAPI.Instance.onUGCWorkshopLegalAgreement = (userNeedsToAcceptWorkshopLegalAgreement) =>
        {
            Debug.Log("userNeedsToAcceptWorkshopLegalAgreement: " + userNeedsToAcceptWorkshopLegalAgreement);
            if (userNeedsToAcceptWorkshopLegalAgreement)
            {
                ConfirmationModal.Instance.ForceShow("UI_Steam_Subscriber_Warning_Title", "UI_Steam_Subscriber_Warning_Text", (didAccept) =>
                {
                    if (didAccept)
                    {
                        Application.OpenURL("http://steamcommunity.com/workshop/workshoplegalagreement");
                    }
                }, "UI_Yes", "UI_No");
            }
            else
            {
                bool result;
                Steamworks.SteamUserStats.GetAchievement("A_PublishedScenario", out result);
                if (!result)
                {
                    Steamworks.SteamUserStats.SetAchievement("A_PublishedScenario");
                }
            }
        };

        // An already-published file first fetches its remote metadata, and the update goes ahead
        // only when that returns entries.
        if (ScenarioCreatorAPI.Instance.IsLocalFilePublished(filename))
        {
            // Save the missing payload
            ScenarioCreatorAPI.Instance.RemoteMetaDataImport(filename, ((ulong[] publishedFileIDs, string[] metaData, uint totalResults) =>
            {
                // Empty metadata aborts the update: the local record is overwritten with defaults
                // and the list button is refreshed before a retry is offered.
                if (metaData.Length == 0)
                {
                    Debug.Log("ErrorFinding Meta Data");
                    StatusModal.Instance.ForceHide();

                    // Remove the failed scenario id
                    ScenarioCreatorAPI.Instance.LocalSavePublish(filename, ScenarioCreatorAPI.Instance.DefaultPublishData());

                    if (updatingButton)
                    {
                        updatingButton.ForceUpdate();
                    }

                    ConfirmationModal.Instance.ForceShow(
                        "UI_Publish_Retry_Title",
                        "UI_Publish_Retry_Content",
                        ((b) =>
                        {
                            if (b)
                            {
                                StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Republish_Scenario_Text", false, null);
                                LockUI();
                                // This retry uses the screen's current m_filename and
                                // _last_comment, not the filename and comment this routine was
                                // given.
                                StartCoroutine(
                                    DoPublish(m_filename, _last_comment)
                                );
                            }
                            else
                            {
                                UnlockUI();
                            }
                        }),
                        "UI_Yes", "UI_No");

                    return;
                }

                // The callback reports whether the upload succeeded and whether the file is owned
                // by this user; the Elvotix step runs only after success, and the status modal
                // closes only when that step finishes.
                ScenarioCreatorAPI.Instance.RemotePublishAndUpdate(filename, exportData, comment, (publishID, success, isMyFile) =>
                {
                    if (success)
                    {
                        ScenarioCreatorAPI.Instance.ElvotixPublishAndUpdate(this, () =>
                        {
                            StatusModal.Instance.ForceHide();
                            if (updatingButton)
                            {
                                updatingButton.ForceUpdate();
                            }
                            HandleGeneric();
                        });
                    }
                    else if (isMyFile)
                    {
                        // An owned file that failed can be retried with the same arguments, and
                        // declining runs HandlePublishFailed.
                        StatusModal.Instance.ForceHide();
                        ConfirmationModal.Instance.ForceShow(
                            "UI_Publish_Retry_Title",
                            "UI_Publish_Retry_Content",
                            ((b) =>
                            {
                                if (b)
                                {
                                    LockUI();
                                    StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Publish_Scen", false, null);
                                    StartCoroutine(
                                        DoPublish(filename, comment)
                                    );
                                }
                                else
                                {
                                    HandlePublishFailed();
                                    StatusModal.Instance.ForceHide();
                                }
                            }),
                            "UI_Yes", "UI_No");
                    }
                    else
                    {
                        // A file owned by someone else gets an error and an unlocked UI, with no
                        // retry.
                        StatusModal.Instance.ForceHide();
                        ErrorModal.Instance.ForceShow(
                            "UI_Error_Not_My_File_Title",
                            "UI_Error_Not_My_File_Text", "UI_OK");
                        UnlockUI();
                    }
                });
            }));
        }
        else
        {
            // A first publish skips the metadata check, and any failure, owned or not, offers a
            // retry.
            ScenarioCreatorAPI.Instance.RemotePublishAndUpdate(filename, exportData, comment, (publishID, success, isMyFile) =>
            {
                if (success)
                {
                    ScenarioCreatorAPI.Instance.ElvotixPublishAndUpdate(this, () =>
                    {
                        StatusModal.Instance.ForceHide();
                        if (updatingButton)
                        {
                            updatingButton.ForceUpdate();
                        }

                        HandleGeneric();
                    });
                }
                else
                {
                    StatusModal.Instance.ForceHide();
                    ConfirmationModal.Instance.ForceShow(
                        "UI_Publish_Retry_Title",
                        "UI_Publish_Retry_Content",
                        ((b) =>
                        {
                            if (b)
                            {
                                LockUI();
                                StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Publish_Scen", false, null);
                                StartCoroutine(
                                    DoPublish(filename, comment)
                                );
                            }
                            else
                            {
                                HandlePublishFailed();
                                StatusModal.Instance.ForceHide();
                            }
                        }),
                        "UI_Yes", "UI_No");
                }
            });
        }
    }

    public void TabUnpublish()
    {
        StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Unpublish_Scenario_Text", false, null);
        LockUI();

        // Unpublishes remotely first; the Elvotix visibility update is sent only if that succeeds.
        ScenarioCreatorAPI.Instance.RemoteUnpublish(m_filename, ((ulong publishID, bool success, bool isMyFile) =>
        {
            if (success)
            {
                // Send a delete to publishing service
                ScenarioCreatorAPI.Instance.ElvotixUpdateVisibility(this, (() =>
                {
                    HandleGeneric();
                }));
            }
            else if (isMyFile)
            {
                // Let the world know this button could not function
                if (updatingButton)
                {
                    updatingButton.ForceUpdate();
                }

                HandleGeneric();
            }
            else
            {
                // Not owned: an error is shown and the UI is unlocked directly, without
                // HandleGeneric.
                ErrorModal.Instance.ForceShow(
                    "UI_Error_Not_My_File_Title",
                    "UI_Error_Not_My_File_Text", "UI_OK");
                UnlockUI();
            }
        }));
    }

    public void TabVisibility()
    {
        changeVisibilityModal.SetActive(true);
    }

    /// <summary>
    /// The last requested visibility, kept so the retry in DoVisibility can send it again.
    /// </summary>
    VisibilityStatus m_status;

    public void OnVisibilitySelected(VisibilityStatus status)
    {
        // Choosing the status the file already has locally does nothing: no request, no lock and
        // no analytics.
        if (ScenarioCreatorAPI.Instance.IsLocalFileVisibility(m_filename, status))
        {
            return;
        }

        m_status = status;

        StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Visibility_Change_Text", false, null);
        LockUI();

        StartCoroutine(
            DoVisibility(m_filename, status)
        );

        // Analytics fire as soon as the request starts, before its result is known. For example, a
        // custom disease with the default world sends only the disease-lab event, while both
        // custom sends the combined one and both default sends neither. Events and government
        // actions are reported independently.
        Analytics.Event("Scenario published", true);

        ScenarioCreatorAPI capi = ScenarioCreatorAPI.Instance;

        // Give credit for different things made with the labs
        if (!capi.useDefaultDisease && capi.useDefaultWorld)
        {
            Analytics.Event("Disease lab only published scenario", true);
        }
        else if (!capi.useDefaultWorld && capi.useDefaultDisease)
        {
            Analytics.Event("World lab only published scenario", true);
        }
        else if (!capi.useDefaultDisease && !capi.useDefaultWorld)
        {
            Analytics.Event("Disease and world lab published scenario", true);
        }

        if (!capi.useDefaultEvents)
        {
            Analytics.Event("Event lab published scenario", true);
        }

        if (!capi.useDefaultGovernmentActions)
        {
            Analytics.Event("Government actions lab published scenario", true);
        }
    }

    private IEnumerator DoVisibility(string nom, VisibilityStatus status)
    {
        ExportData data = ScenarioCreatorAPI.Instance.LocalLoadExport(nom);

        // Unlike DoPublish, this waits on the icon counter without resetting it first.
        while (PNGLoader.iconsLoading > 0)
        {
            yield return null;
        }

        if (!Steamworks.SteamUser.BLoggedOn())
        {
            ErrorModal.Instance.ForceShow(
                "UI_Error_Steam_Offline_Title", "UI_Error_Steam_Offline_Text", "UI_OK");
            UnlockUI();
            yield break;
        }

        // The Elvotix update runs only after Steam reports success, and the status modal is hidden
        // after HandleGeneric.
        ScenarioCreatorAPI.Instance.RemoteUpdateVisibility(nom, status, data, ((publishID, success, isMyFile) =>
        {
            if (success)
            {
                ScenarioCreatorAPI.Instance.ElvotixUpdateVisibility(this, (() =>
                {
                    HandleGeneric();
                    StatusModal.Instance.ForceHide();
                }));
            }
            else if (isMyFile)
            {
                StatusModal.Instance.ForceHide();
                ConfirmationModal.Instance.ForceShow(
                    "UI_Publish_Retry_Title",
                    "UI_Publish_Retry_Content",
                    ((b) =>
                    {
                        if (b)
                        {
                            LockUI();
                            StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Publish_Scen", false, null);
                            // The retry reads m_filename and m_status rather than this routine's
                            // arguments.
                            StartCoroutine(
                                DoVisibility(m_filename, m_status)
                            );
                        }
                        else
                        {
                            HandlePublishFailed();
                        }
                    }),
                    "UI_Yes", "UI_No");
            }
            else
            {
                // A file owned by someone else gets an error and an unlocked UI, with no retry.
                ErrorModal.Instance.ForceShow(
                    "UI_Error_Not_My_File_Title",
                    "UI_Error_Not_My_File_Text", "UI_OK");
                UnlockUI();
            }
        }));
    }
}
