/*
 * Queries published Steam UGC items, sorted by subscription date newest first, and shows them one
 * page at a time. It shows details for the item the user picks, then downloads it and imports it
 * as a local scenario. Enter, the two paging buttons and the refresh button all send the same
 * query for currentPageIndex to the SteamUGCHandler, and OnUGCSteamDetailsQueryCompleted rebuilds
 * the pooled cell list from the results. A click on a cell records selectedCellPublishID, and the
 * preview, details and download callbacks check it so that replies for an earlier selection are
 * ignored. The download button starts the main file transfer, and Update feeds its progress to the
 * loading overlay. When the transfer completes, an accept handler is armed that saves the export,
 * asking whether to overwrite or keep both if the title already exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AnimationOrTween;
using BravoVel.UGC;
using Steamworks;

public class ImportScenarioScreen : CGameScreen
{
    [Header("Prefabs")]
    [SerializeField] private ImportScenarioCell scenarioTableCellPrefab;

    [Header("Container objects")]
    [SerializeField] private UITable scenariosTable;
    [SerializeField] private GameObject defaultScenarioDetailsContainer;
    [SerializeField] private GameObject selectedScenarioDetailsContainer;

    [Header("Overlay UI elements")]
    [SerializeField] private UIButton dismissOverlayButton;
    [SerializeField] private UIButton refreshScenariosTableButton;
    [SerializeField] private UIButton previousPageButton;
    [SerializeField] private UIButton nextPageButton;
    [SerializeField] private UILabel pageDetailsLabel;
    [SerializeField] private GameObject refreshingScenariosBlockPanel;
    [SerializeField] private GameObject refreshingScenarioDetailsBlockPanel;
    [SerializeField] private GameObject noScenariosFoundBlockPanel;
    [SerializeField] private UIScrollView scenariosTableScrollView;

    [Header("Selected Scenario Details UI elements")]
    [SerializeField] private UITexture scenarioTexture;
    [SerializeField] private UILabel scenarioTitleLabel;
    [SerializeField] private UILabel scenarioDescriptionLabel;
    [SerializeField] private UILabel scenarioCreatedDateLabel;
    [SerializeField] private UILabel scenarioModifiedDateLabel;
    [SerializeField] private UIButton downloadScenarioButton;

    /// <summary>
    /// Cells parented to the table, in result order: index i holds the cell for result i of the
    /// last query. When a page returns fewer results, the extra cells are pooled and removed.
    /// </summary>
    private IList<ImportScenarioCell> importScenarioTableElements;

    private int totalScenarioCells;
    private int fromScenarioTableCellValue;
    private int toScenarioTableCellValue;
    /// <summary>
    /// One-based page number sent with every query. Enter resets it to 1 and the page buttons move
    /// it by one. It is unsigned; the previous button only shows when it is above 1, which keeps
    /// the decrement above zero.
    /// </summary>
    private uint currentPageIndex;

    /// <summary>
    /// Results per page as assumed by UpdatePaging when it works out the page count and the shown
    /// range; none of the query calls here send it.
    /// </summary>
    private int pageSize = 50;
    private bool isRefreshing = false;

    private ImportScenarioCell currentlySelectedCell;
    /// <summary>
    /// Published file ID of the selected scenario, 0 when nothing is selected; the details and
    /// download callbacks compare against it to drop replies that belong to a previous selection.
    /// </summary>
    private ulong selectedCellPublishID;
    /// <summary>
    /// Set when the download button is pressed and cleared on completion, on cancel or in Exit;
    /// Update only drives the progress bar while it is true.
    /// </summary>
    private bool isDownloadingMainFile = false;

    private SteamUGCHandler steamUGCHandler;

    // Initialise call override method

    public override void Initialise()
    {
        // Call base class
        base.Initialise();

        // Must exist before the first query result arrives, because the result handler reads and
        // grows it.
        importScenarioTableElements = new List<ImportScenarioCell>();

        // Routes the Back action to Escape, which cancels downloads before hiding the overlay.
        CActionManager.instance.AddListener("Back", new System.Action<CActionManager.ActionType>(Escape), gameObject);

        // UI handler registration

        EventDelegate.Set(dismissOverlayButton.onClick, delegate
            {
                // Close overlay
                CUIManager.instance.HideOverlay(this, -1);
            });

        EventDelegate.Set(refreshScenariosTableButton.onClick, OnRefreshScenariosTableButtonClick);
        EventDelegate.Set(nextPageButton.onClick, OnNextPageButtonClick);
        EventDelegate.Set(previousPageButton.onClick, OnPreviousPageButtonClick);

        // Set up our handler
        string steamCachePath =
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + System.IO.Path.DirectorySeparatorChar
                                         + "Elvotix Creations" + System.IO.Path.DirectorySeparatorChar
                                         + "Plague Inc. Evolved" + System.IO.Path.DirectorySeparatorChar
                                         + "Scenario Cache" + System.IO.Path.DirectorySeparatorChar;

        // The handler is given a cache folder under the user's Documents folder; the path ends
        // with a separator, so file names can be appended directly.
        steamUGCHandler = new SteamUGCHandler();
        steamUGCHandler.Initialise(steamCachePath);
    }

    // Enter call override method

    public override void Enter()
    {
        // These panes are show only when we're actively looking at a selected scenario
        defaultScenarioDetailsContainer.SetActive(true);
        selectedScenarioDetailsContainer.SetActive(false);

        // A total of 0 takes the branch that writes "0 - 0 of 0" and hides both page buttons until
        // the first results arrive.
        UpdatePaging(0,0);

        isRefreshing = true;
        // resultsFound is false here, so the refreshing block panel shows and the no-results panel
        // is hidden.
        SetRefreshPanelState(isRefreshing, false);

        currentPageIndex = 1;
        currentlySelectedCell = null;
        // Clearing the ID makes the first click after re-entering always load details, and stops
        // Update from driving the progress bar.
        selectedCellPublishID = 0;
        scenariosTableScrollView.ResetPosition();

        // The callback is set before the query is sent; Exit clears it so that results arriving
        // after the screen closes are not handled.
        steamUGCHandler.onUGCSteamDetailsQueryCompleted = OnUGCSteamDetailsQueryCompleted;

        steamUGCHandler.QueryFilteredUGCContent(
            EUserUGCList.k_EUserUGCList_Published,
            EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc,
            string.Empty,
            null,
            currentPageIndex,
            new AccountID_t()
            );

        // Call base class with overlay active
        base.Enter();
    }

    // Exit call override method

    public override void Exit()
    {
        // Detaching here stops the pooled cells from being rebuilt while the screen is not shown.
        steamUGCHandler.onUGCSteamDetailsQueryCompleted = null;
        isDownloadingMainFile = false;

        // Call base class
        base.Exit();
    }

    // MonoBehaviour method

    void Update()
    {
        // Runs every frame but only acts during a main file download; a null progress from the
        // handler is shown as 0.
        if(selectedCellPublishID != 0 && isDownloadingMainFile)
        {
            // Update progress
            LoadingModalOverlay loadingModalOverlay = CUIManager.instance.GetOverlay("Loading_Modal_Overlay") as LoadingModalOverlay;
            loadingModalOverlay.LoadProgress = steamUGCHandler.ItemDownloadProgress(selectedCellPublishID) ?? 0;
        }
    }

    #region Steam Handlers

    /// <summary>
    /// The loop runs to whichever is longer, the result array or the cell list. For example, with 3
    /// cells and 2 results, i=0 and i=1 repopulate cells, and i=2 pools cell 2. With 2 cells and 5
    /// results, i=2 to 4 create new cells. Only the ID and title arrays are used; totalResults
    /// drives the paging label.
    /// </summary>
    void OnUGCSteamDetailsQueryCompleted(ulong[] publishedFileIDs,string[] fileTitles, string[] fileDescriptions, uint[] fileVoteUps, uint[] fileVoteDowns, float[] fileScores, bool[] fileSubscriptionStatuses, uint totalResults)
    {
        isRefreshing = false;
        // An empty page counts as no results, so SetRefreshPanelState shows the no-scenarios
        // panel.
        bool resultsFound = publishedFileIDs.Length < 1 ? false : true;
        SetRefreshPanelState(isRefreshing, resultsFound);

        for (int i = 0; i < publishedFileIDs.Length || i < importScenarioTableElements.Count; ++i)
        {
            if (i >= publishedFileIDs.Length)
            {
                ImportScenarioCell importScenarioTableCell = importScenarioTableElements[i];
                ImportScenarioCell.PoolObject(importScenarioTableCell);

                // Unhooks the pooled cell so that a later reuse elsewhere cannot call this
                // screen's click handler.
                EventDelegate.Remove(importScenarioTableCell.OnCellClick, OnScenarioCellClicked);

                importScenarioTableElements.RemoveAt(i);
                // Only tail cells are ever removed, so stepping i back keeps it on the same index,
                // and the loop ends once Count falls to the number of results.
                --i;
                continue;
            }

            // Create cell object
            ImportScenarioCell cellObj;

            // Create another cell if we don't have enough (We can never have more than our loaded)
            if (i >= importScenarioTableElements.Count)
            {
                // Create new cell obj
                cellObj = ImportScenarioCell.CreateObject(scenarioTableCellPrefab);
                // The name carries the result index, so a cell's name matches its row when it is
                // created.
                cellObj.name = "CustomScenario_" + i;
                cellObj.transform.parent = scenariosTable.transform;
                cellObj.transform.localPosition = Vector3.zero;
                cellObj.transform.localScale = Vector3.one;

                importScenarioTableElements.Add(cellObj);
            }
            else
            {
                cellObj = importScenarioTableElements[i];
            }

            // Register delegate
            EventDelegate.Set(cellObj.OnCellClick, OnScenarioCellClicked);

            cellObj.PopulateWithData(fileTitles[i], publishedFileIDs[i]);

            // Handle download of our image data
            steamUGCHandler.DownloadPreviewFile(publishedFileIDs[i], 0, (byte[] downloadedData, ulong forPublishFileID) =>
            {
                // Create image object
                Texture2D imageCopy = new Texture2D(1,1);
                // LoadImage resizes the 1x1 placeholder texture to the decoded image.
                imageCopy.LoadImage(downloadedData);

                // Set the image
                if (cellObj.PublishedFileID == forPublishFileID)
                {
                    // A later page may have reused this cell for another item before the preview
                    // arrived, so the texture is only applied while the cell's ID still matches.
                    cellObj.ScenarioTexture = imageCopy;
                }
            });
        }

        // Forces the table to lay out the added, reused and removed cells now, before the scroll
        // view is reset to the top.
        scenariosTable.repositionNow = true;
        scenariosTable.Reposition();
        scenariosTableScrollView.ResetPosition();

        // Passes the overall total and the number of cells on this page, which sets the range
        // label and the button visibility.
        UpdatePaging((int)totalResults, publishedFileIDs.Length);
    }

    void OnScenarioCellClicked()
    {
        // UIButton.current is the button that fired, so the ImportScenarioCell must sit on the
        // same GameObject as that button.
        currentlySelectedCell = UIButton.current.GetComponent<ImportScenarioCell>();

        // Clicking the cell that is already selected does nothing, which avoids re-downloading its
        // details.
        if (selectedCellPublishID != currentlySelectedCell.PublishedFileID)
        {
            selectedCellPublishID = currentlySelectedCell.PublishedFileID;
            // Stays up until OnScenarioDetailsPreviewImageDownloadComplete fills the details for
            // this ID.
            refreshingScenarioDetailsBlockPanel.SetActive(true);

            // Download image
            steamUGCHandler.DownloadPreviewFile(selectedCellPublishID, 0, OnScenarioDetailsPreviewImageDownloadComplete);

            // Cached items
            steamUGCHandler.GetCachedUGCFileAuthorName(selectedCellPublishID, OnPersonaDetailsDownloaded);

            // Set replaces the button's handler, so one press starts exactly one download.
            EventDelegate.Set(downloadScenarioButton.onClick, OnScenarioDownloadButtonClicked);
        }
    }

    // Texture part of the scenario details

    void OnScenarioDetailsPreviewImageDownloadComplete(byte[] downloadedData, ulong forPublishFileID)
    {
        // Drops previews for a cell that is no longer selected, so a slow earlier reply cannot
        // overwrite the current details.
        if (currentlySelectedCell != null && selectedCellPublishID == forPublishFileID)
        {
            // Generate texture for our preview image
            Texture2D imageCopy = new Texture2D(1,1);
            imageCopy.LoadImage(downloadedData);

            // Title, description and dates are read from the handler's cache; they are filled in
            // only when the preview image arrives.
            scenarioTitleLabel.text = steamUGCHandler.GetCachedUGCFileTitle(selectedCellPublishID);
            scenarioDescriptionLabel.text = steamUGCHandler.GetCachedUGCFileDescription(selectedCellPublishID);
            scenarioTexture.mainTexture = imageCopy;

            scenarioCreatedDateLabel.text = steamUGCHandler.GetCachedUGCFileCreatedDate(selectedCellPublishID);
            scenarioModifiedDateLabel.text = steamUGCHandler.GetCachedUGCFileUpdatedDate(selectedCellPublishID);

            refreshingScenarioDetailsBlockPanel.SetActive(false);

            // Swaps the placeholder pane for the filled details pane only once everything has been
            // set.
            defaultScenarioDetailsContainer.SetActive(false);
            selectedScenarioDetailsContainer.SetActive(true);
        }
    }

    void OnScenarioDownloadButtonClicked()
    {
        // A download is only started once a cell has been clicked, since the ID comes from that
        // selection.
        if (currentlySelectedCell != null)
        {
            LoadingModalOverlay loadingOverlay = CUIManager.instance.GetOverlay("Loading_Modal_Overlay") as LoadingModalOverlay;
            CUIManager.instance.ShowOverlay(loadingOverlay);

            EventDelegate onCancelButtonClick = null;
            // The delegate refers to itself so that it can remove itself on cancel; it is first
            // declared null so the closure can capture it.
            onCancelButtonClick = new EventDelegate(delegate
            {
                steamUGCHandler.CancelDownloads();

                EventDelegate.Remove(loadingOverlay.OnCancelButtonClick, onCancelButtonClick);

                isDownloadingMainFile = false;
            });

            EventDelegate.Add(loadingOverlay.OnCancelButtonClick, onCancelButtonClick);

            // Set before DownloadFile so that Update starts showing progress on the next frame.
            isDownloadingMainFile = true;
            steamUGCHandler.DownloadFile(selectedCellPublishID, 0, OnUGCFileDownloadComplete);
        }
    }


    /// <summary>
    /// Ignores completions for other IDs. A completion that arrives after cancel, when the flag is
    /// false, logs an error instead of importing.
    /// </summary>
    public void OnUGCFileDownloadComplete(string folderPath, ulong forPublishFileID, bool isLegacy)
    {
        if(selectedCellPublishID == forPublishFileID)
        {
            if(selectedCellPublishID != 0 && isDownloadingMainFile)
            {
                // Update progress
                LoadingModalOverlay loadingModalOverlay = CUIManager.instance.GetOverlay("Loading_Modal_Overlay") as LoadingModalOverlay;
                loadingModalOverlay.LoadProgress = 1;

                // Clearing the flag stops Update from overwriting the full progress value.
                isDownloadingMainFile = false;

                // Loaded now, so that its icons, which load over the next frames, are in it when
                // the user accepts.
                var export = ScenarioCreatorAPI.Instance.GetExportDataFromSteamUGCPath(folderPath, isLegacy);

                EventDelegate onAcceptButtonClick = null;
                onAcceptButtonClick = new EventDelegate(delegate
                {
                    // Process our imported data
                    try
                    {
                        // The import steps run in order: force import, create the publish record
                        // using the cached visibility and tags, then clear the export's counter
                        // before saving.
                        if (export != null)
                        {
                            // Get Api instance
                            var scenarioCreatorAPI = ScenarioCreatorAPI.Instance;

                            // Force the import
                            scenarioCreatorAPI.LocalForceImport(export);

                            // Create publish
                            scenarioCreatorAPI.LocalCreatePublish(selectedCellPublishID.ToString(), (VisibilityStatus)steamUGCHandler.GetCachedUGCFileVisibility(selectedCellPublishID), steamUGCHandler.GetCachedUGCTags(selectedCellPublishID));

                            export.ClearCounter();

                            // Looked up when the user accepts, using the title of the cell
                            // selected at that moment.
                            if (scenarioCreatorAPI.CheckScenarioPathExists(currentlySelectedCell.ScenarioTitle))
                            {
                                AppendOverwriteModal appendOverwriteModal = (AppendOverwriteModal)CUIManager.instance.GetOverlay("Append_Overwrite_Modal");

                                string title = CLocalisationManager.GetText("UI_Import_Warning_Title");
                                string message = CLocalisationManager.GetText("UI_Import_Warning_Message");

                                AppendOverwriteModal.ButtonClickCallback onButtonClickCallback = null;
                                onButtonClickCallback = delegate (bool buttonA, bool buttonB, bool buttonC)
                                {
                                    // The modal's buttons map in the order passed to ForceShowRaw:
                                    // A is cancel, B is overwrite and C is keep both.
                                    if (buttonB) //Overwrite
                                    {
                                        scenarioCreatorAPI.LocalSaveExport(currentlySelectedCell.ScenarioTitle, export);
                                    }
                                    else if (buttonC) //Keep both (append number)
                                    {
                                        // Finds the first free numbered name; if Title_1 and
                                        // Title_2 exist, suffix ends at 3 and the copy is saved as
                                        // Title_3.
                                        int suffix = 0;
                                        do
                                        {
                                            suffix += 1;
                                        } while (scenarioCreatorAPI.CheckScenarioPathExists(currentlySelectedCell.ScenarioTitle + "_" + suffix.ToString()));


                                        // The metadata query is asynchronous. Its callback picks
                                        // the entry whose ID matches this item and writes only
                                        // event stats for the suffixed name, using the suffix
                                        // value the closure captured.
                                        steamUGCHandler.QueryItemMetaData(forPublishFileID, delegate (ulong[] publishIds, string[] metaDatas, uint totalResults) {
                                            for(int i=0; i< metaDatas.Length; i++)
                                            {
                                                if(publishIds[i] == forPublishFileID)
                                                {
                                                    scenarioCreatorAPI.MetaData = scenarioCreatorAPI.StringToMetaData(metaDatas[i]);
                                                    scenarioCreatorAPI.LocalMetaDataExport(currentlySelectedCell.ScenarioTitle + "_" + suffix.ToString(), new[] { MetaKeyType.EventStats });
                                                    break;
                                                }
                                            }
                                        });

                                        // The copy's publish data is reset to the defaults before
                                        // it is saved under the new name.
                                        scenarioCreatorAPI.ExportPublishData = scenarioCreatorAPI.DefaultPublishData();
                                        scenarioCreatorAPI.LocalSaveExport(currentlySelectedCell.ScenarioTitle + "_" + suffix.ToString(), export);
                                    }
                                    else //Cancel
                                    {
                                        //do nothing
                                    }
                                };
                                appendOverwriteModal.ForceShowRaw(title, message, onButtonClickCallback, "UI_Cancel", "UI_Import_Overwrite", "UI_Import_Append");
                            } else {
                                // With no name clash, the export is saved under the cell's title
                                // without asking.
                                scenarioCreatorAPI.LocalSaveExport(currentlySelectedCell.ScenarioTitle, export);
                            }
                            
                        }
                        else
                        {
                            // A null export and an exception during import both log the same
                            // message; in either case nothing is saved.
                            Debug.LogError("Could not deserialize export data");
                        }
                    }
                    catch
                    {
                        Debug.LogError("Could not deserialize export data");
                    }
                });

                // Added, not set, so this handler runs alongside any other accept handlers already
                // on the overlay.
                EventDelegate.Add(loadingModalOverlay.OnAcceptButtonClick, onAcceptButtonClick);
            }
            else
            {
                Debug.LogError("Invalid selected cell publish ID. Could not process imported UGC File");
            }
        }
    }

    void OnPersonaDetailsDownloaded(string authorName, ulong forPublishFileID)
    {
        if (currentlySelectedCell != null && currentlySelectedCell.PublishedFileID == forPublishFileID)
        {
        }
    }

    #endregion

    // Helper method for toggling the various UI panels that we can see

    void SetRefreshPanelState(bool isRefreshing, bool resultsFound)
    {
        // Results found takes priority over the refreshing flag, hiding both block panels.
        if (resultsFound)
        {
            refreshingScenariosBlockPanel.SetActive(false);
            noScenariosFoundBlockPanel.SetActive(false);
        }
        else if (isRefreshing)
        {
            refreshingScenariosBlockPanel.SetActive(true);
            noScenariosFoundBlockPanel.SetActive(false);
        }
        else
        {
            refreshingScenariosBlockPanel.SetActive(false);
            noScenariosFoundBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Example: total 120, pageSize 50, page 3, downloaded 20. maxPages = 119/50 = 2, and since 2
    /// &lt; 2 is false, next is hidden while previous shows. start = 101 and end = min(120, 150,
    /// 120) = 120, giving "101 - 120 of 120".
    /// </summary>
    void UpdatePaging(int total, int downloaded)
    {
        if (total == 0)
        {
            pageDetailsLabel.text = CLocalisationManager.GetText("UI_Page") + " 0 - 0 "
                                    + CLocalisationManager.GetText("UI_Of").ToLower() + " 0 ";
            nextPageButton.gameObject.SetActive(false);
            previousPageButton.gameObject.SetActive(false);

        }
        else
        {
            // The zero-based index of the last page; for example, a total of 100 gives 1, so page
            // 2 is the last one.
            var maxPages = (total - 1)/pageSize;

            nextPageButton.gameObject.SetActive(((currentPageIndex - 1) < maxPages));
            previousPageButton.gameObject.SetActive(currentPageIndex > 1);

            // Turn it into a human readable number e.g. (Scenario 1-50 of 100) on page 2)
            int start = (int) (((currentPageIndex - 1) * pageSize) + 1);
            // The end of the range is capped by the rows received, the end of the page and the
            // overall total.
            int end = Mathf.Min((start + (downloaded - 1)), (int)currentPageIndex * pageSize, total);

            pageDetailsLabel.text = CLocalisationManager.GetText("UI_Page") + " " + start + " - " + end + " "
                                       + CLocalisationManager.GetText("UI_Of").ToLower() + " " + total + " ";
        }
    }

    // UI Handlers

    void OnNextPageButtonClick()
    {
        // Shows the refreshing panel and returns the list to the top before the next page is
        // requested.
        isRefreshing = true;
        bool resultsFound = false;

        SetRefreshPanelState(isRefreshing, resultsFound);
        scenariosTableScrollView.ResetPosition();

        ++currentPageIndex;

        // The callback is set again here because Exit may have cleared it.
        steamUGCHandler.onUGCSteamDetailsQueryCompleted = OnUGCSteamDetailsQueryCompleted;

        steamUGCHandler.QueryFilteredUGCContent(
            EUserUGCList.k_EUserUGCList_Published,
            EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc,
            string.Empty,
            null,
            currentPageIndex,
            new AccountID_t()
            );
    }

    void OnPreviousPageButtonClick()
    {
        isRefreshing = true;
        bool resultsFound = false;

        SetRefreshPanelState(isRefreshing, resultsFound);
        scenariosTableScrollView.ResetPosition();

        // Only reachable when the previous button is visible, which requires currentPageIndex > 1.
        --currentPageIndex;

        steamUGCHandler.onUGCSteamDetailsQueryCompleted = OnUGCSteamDetailsQueryCompleted;

        steamUGCHandler.QueryFilteredUGCContent(
            EUserUGCList.k_EUserUGCList_Published,
            EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc,
            string.Empty,
            null,
            currentPageIndex,
            new AccountID_t()
            );
    }

    /// <summary>
    /// Requests the current page again; it relies on the callback that Enter or a paging click
    /// already set.
    /// </summary>
    void OnRefreshScenariosTableButtonClick()
    {
        isRefreshing = true;
        bool resultsFound = false;

        SetRefreshPanelState(isRefreshing, resultsFound);
        scenariosTableScrollView.ResetPosition();

        steamUGCHandler.QueryFilteredUGCContent(
            EUserUGCList.k_EUserUGCList_Published,
            EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc,
            string.Empty,
            null,
            currentPageIndex,
            new AccountID_t()
            );
    }

    /// <summary>
    /// Only the START phase of Back acts. Pending downloads are cancelled before the overlay hides,
    /// so no completion handler fires afterwards.
    /// </summary>
    void Escape(CActionManager.ActionType actionType)
    {
        if (actionType == CActionManager.ActionType.START)
        {
            steamUGCHandler.CancelDownloads();

            CUIManager.instance.HideOverlay(this);
        }
    }
}
