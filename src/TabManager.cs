/*
 * Holds the registry of tab menus and the set of open ones, and also carries the scenario
 * creator's top-level commands. Menus register themselves by id. While menus are open the manager
 * is in tab mode, and hovering another tab item that opens a menu switches to it. The remaining
 * methods start the game executable, quit, open a url, start a new scenario, save (optionally
 * republishing), run tech actions on the current screen, or return to the title screen. Several of
 * these wait on a ConfirmationModal whose callback does the work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BravoVel.UGC;

public class TabManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake. TabMenu.Awake uses it, so this component must wake before any menu does.
    /// </summary>
    public static TabManager instance;

    public Dictionary<string, TabMenu> tabMenus = new Dictionary<string, TabMenu>();

    public HashSet<string> openMenus = new HashSet<string>();

    private bool inTabMode;
    private TabItem hoveredTab;
    private string _last_comment = string.Empty;
    private string newURL = string.Empty;

    void Awake()
    {
        instance = this;
    }

    public bool tabMenuOpen { get { return inTabMode; } }

    /// <summary>
    /// The first menu to register an id keeps it; later menus with the same id are ignored.
    /// </summary>
    public void RegisterTabMenu(string id, TabMenu tm)
    {
        if (!tabMenus.ContainsKey(id))
        {
            tabMenus[id] = tm;
        }
    }

    /// <summary>
    /// Does not check openMenus; the string overload makes that check before calling here.
    /// </summary>
    public void OpenTabMenu(TabMenu menu, bool setToggle)
    {
        menu.SetMenu(true);
        hoveredTab = menu.openingButton;
        openMenus.Add(menu.id);
        inTabMode = true;
        if (setToggle)
        {
            menu.SetToggle(true);
        }


    }

    public void OpenTabMenu(string id, bool setToggle = false)
    {
        Debug.Log($"OPEN TAB: {id}");
        if (tabMenus.ContainsKey(id) && !openMenus.Contains(id))
        {
            OpenTabMenu(tabMenus[id], setToggle);
        }
        else
        {
            Debug.LogWarning("Tab menu not found: " + id);
        }
    }

    public void CloseTabMenu(TabMenu menu)
    {
        openMenus.Remove(menu.id);
        menu.SetMenu(false);

        if (openMenus.Count == 0)
        {
            inTabMode = false;
            hoveredTab = null;
        }
    }

    public void CloseTabMenu(string id)
    {
        if (tabMenus.ContainsKey(id) && openMenus.Contains(id))
        {
            CloseTabMenu(tabMenus[id]);
        }
    }

    public void ToggleTabMenu(TabMenu menu, bool setToggle = false)
    {
        if (openMenus.Contains(menu.id))
        {
            CloseTabMenu(menu);
        }
        else
        {
            OpenTabMenu(menu, setToggle);
        }
    }

    /// <summary>
    /// Hides every open menu and clears its toggle. The set is cleared only after the loop, since
    /// SetMenu does not change it.
    /// </summary>
    public void CloseAllTabMenus()
    {
        inTabMode = false;
        hoveredTab = null;
        foreach (var id in openMenus)
        {
            var t = tabMenus[id];
            t.SetMenu(false);
            t.SetToggle(false);
        }
        openMenus.Clear();
    }

    /// <summary>
    /// Acts only in tab mode, and only for a different TabItem whose action is OpenTab. All menus
    /// close and the hovered item's menu opens with its toggle set, so moving along the tab bar
    /// switches menus without clicking.
    /// </summary>
    public void SetHoveredObject(GameObject hoveredObject)
    {

        if (inTabMode && hoveredObject != null)
        {
            var newTab = hoveredObject.GetComponent<TabItem>();
            if (newTab != null && newTab != hoveredTab)
            {
                if (newTab.actionType == ETabActionType.OpenTab)
                {
                    instance.CloseAllTabMenus();
                    hoveredTab = newTab;
                    instance.OpenTabMenu(hoveredTab.data, true);
                }
            }

        }

    }

    /// <summary>
    /// Starts the game executable with a fixed argument string. If the start throws, only a log
    /// line is written.
    /// </summary>
    public void OpenMainGame()
    {
        try
        {
            string args = "OpenScreen-CMainMenuScreen:CMainCustomSubScreen";

            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = "PlagueIncSC.exe";
            p.StartInfo.Arguments = args;

            p.Start();
        }
        catch
        {
            Debug.Log("Binary Not found");
        }
    }

    /// <summary>
    /// Logs whole minutes since startup before asking, so 150 seconds is sent as 2, even if the
    /// user then cancels.
    /// </summary>
    public void CloseApplication()
    {
        Analytics.Event("Time spent (mins) on ScenarioCreator", Mathf.FloorToInt(Time.time / 60f), true);

        ConfirmationModal.Instance.ForceShow("UI_Confirm_Title", "UI_Confirm_Exit_No_Save", CloseApplicationCallback, "UI_Yes", "UI_No");
    }

    private void CloseApplicationCallback(bool isAccepted)
    {
        if (!isAccepted)
        {
            return;
        }

        if (!Analytics.scenarioCreatedOrLoaded)
        {
            Analytics.Event("Closed Scenario Creator without Creating/Loading", true);
        }

        Application.Quit();
    }

    /// <summary>
    /// Stores the url for ConfirmedOpenURL, which reads it when the user answers, so the url opened
    /// is the last one requested.
    /// </summary>
    public void OpenURL(string url)
    {
        ConfirmationModal.Instance.ForceShow("UI_Open_New_Window_Title", "UI_Open_New_Window", ConfirmedOpenURL, "UI_Yes", "UI_No");

        newURL = url;
    }

    private void ConfirmedOpenURL(bool isAccepted)
    {
        if (!isAccepted)
        {
            return;
        }

        Application.OpenURL(newURL);
    }

    /// <summary>
    /// Asks before discarding only when a scenario already exists; otherwise it goes straight on as
    /// if confirmed.
    /// </summary>
    public void NewScenario()
    {
        if (ScenarioCreatorAPI.Instance.scenarioCreated)
        {
            ConfirmationModal.Instance.ForceShow("UI_Warning_Data_Loss_Title", "UI_Warning_Data_Loss_Text", CreateNewScenario, "UI_Yes", "UI_No");
        }
        else
        {
            CreateNewScenario(true);
        }
    }

    private void CreateNewScenario(bool didConfirm)
    {
        if (!didConfirm)
        {
            return;
        }

        ScenarioCreatorAPI.Instance.scenarioCreated = false;
        CUIManager.instance.SetActiveScreen("Title_Screen", -1, -1, false);
        CUIManager.instance.ShowOverlay("New_Overlay");
    }

    /// <summary>
    /// Without a file name, or when that file is not found locally, the save overlay asks for one.
    /// Otherwise the scenario is saved locally and its publish data read. If that data has a
    /// visibility, the user may enter a change note to republish; declining still reports a
    /// successful save.
    /// </summary>
    public void SaveScenario()
    {
        Debug.Log($"*****: {ScenarioCreatorAPI.Instance.scenarioHasChanged}");
        string fileName = ScenarioCreatorAPI.Instance.currentlyEditingScenarioFileName;        
        if (string.IsNullOrEmpty(fileName) || !ScenarioCreatorAPI.Instance.LocalExists(fileName))
        {
            CUIManager.instance.ShowOverlay("Save_Overlay");

        }else{
            var api = ScenarioCreatorAPI.Instance;
            api.LocalSaveEditing();    
            var pd = api.LocalLoadPublish(api.currentlyEditingScenarioFileName);
            if (pd.visibility != VisibilityStatus.None)
            {
                CommentModal.Instance.ForceShow("UI_Warning_Changes_Unpublished_Title", "UI_Warning_Changes_Unpublished_Text", "UI_Change_Log_Input", (didAccept, comment) => {
                    if (!didAccept)
                    {
                        ErrorModal.Instance.ForceShow("UI_Save_Successful_Title", "UI_Save_Successful_Text", "UI_OK");
                        return;
                    }
                    StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Publish_Scen");
                    RepublishFile(fileName, comment);
                }, "UI_Yes", "UI_No", false);
            }
            else
            {
                ErrorModal.Instance.ForceShow("UI_Save_Successful_Title", "UI_Save_Successful_Text", "UI_OK");
            }
        }    

        Analytics.Event("Saved Scenario", true);
    }

    /// <summary>
    /// Both handlers are declared before they are assigned because each one removes the other. They
    /// unsubscribe on the first outcome, so a later publish does not run them again. On failure the
    /// user may retry, which subscribes them again and reruns with the stored comment.
    /// </summary>
    private void RepublishFile(string fileName, string comment)
    {
        var scenarioCreator = ScenarioCreatorAPI.Instance;

        ScenarioCreatorAPI.VoidDelegate onScenarioUpdated = null;
        ScenarioCreatorAPI.VoidDelegate onScenarioPublishFailed = null;

        _last_comment = comment;
        onScenarioUpdated = () =>
        {
            Debug.Log("SCENARIO UPDATED");

            scenarioCreator.onScenarioUpdated -= onScenarioUpdated;
            scenarioCreator.onScenarioPublishFailed -= onScenarioPublishFailed;
            StatusModal.Instance.ForceHide();
        };

        onScenarioPublishFailed = () =>
        {
            Debug.Log("SCENARIO PUBLISH FAILED");
            scenarioCreator.onScenarioUpdated -= onScenarioUpdated;
            scenarioCreator.onScenarioPublishFailed -= onScenarioPublishFailed;
            StatusModal.Instance.ForceHide();
            ConfirmationModal.Instance.ForceShow("UI_Publish_Retry_Title", "UI_Publish_Retry_Content", (b) => {
                if (b)
                {
                    StatusModal.Instance.ForceShow("UI_Progress_Message_Status", "UI_Publish_Scen");
                    scenarioCreator.onScenarioUpdated += onScenarioUpdated;
                    scenarioCreator.onScenarioPublishFailed += onScenarioPublishFailed;
                    StartCoroutine(DoRepublish(fileName, _last_comment));
                }
            }, "UI_Yes", "UI_No");
        };

        scenarioCreator.onScenarioUpdated += onScenarioUpdated;
        scenarioCreator.onScenarioPublishFailed += onScenarioPublishFailed;

        StartCoroutine(DoRepublish(fileName, comment));
    }

    /// <summary>
    /// Waits until PNGLoader has no icons loading before publishing. After a successful remote
    /// publish, a second publish step runs before onScenarioUpdated is raised.
    /// </summary>
    private IEnumerator DoRepublish(string filename, string comment)
    {
        var payload = ScenarioCreatorAPI.Instance.LocalLoadExport(filename);
        while (PNGLoader.iconsLoading > 0)
            yield return null;

        // The outcome goes to the handlers that RepublishFile subscribed.
        ScenarioCreatorAPI.Instance.RemotePublishAndUpdate(filename, payload, comment, (publishID, success,isMyFile) =>
        {
            if (success)
            {
                ScenarioCreatorAPI.Instance.ElvotixPublishAndUpdate(StatusModal.Instance, () =>
                {
                    ScenarioCreatorAPI.Instance.onScenarioUpdated();
                }
                );
            }
            else
            {
                ScenarioCreatorAPI.Instance.onScenarioPublishFailed();
            }
        }
        );
    }

    /// <summary>
    /// Acts only when the current screen has a TechManagementScreen; otherwise nothing happens.
    /// </summary>
    public void DeleteSelectedTech()
    {
        CGameScreen crntScreen = CUIManager.instance.GetCurrentScreen();
        if (crntScreen)
        {
            TechManagementScreen tms = crntScreen.GetComponent<TechManagementScreen>();
            if (tms)
            {
                tms.ContextRemoveTech();
            }
        }
    }

    public void AddEmptyTech()
    {
        CGameScreen crntScreen = CUIManager.instance.GetCurrentScreen();
        if (crntScreen)
        {
            TechManagementScreen tms = crntScreen.GetComponent<TechManagementScreen>();
            if (tms)
            {
                tms.ContextAddEmptyTech();
            }
        }
    }

    public void BackToStartMenu()
    {
        ConfirmationModal.Instance.ForceShow("UI_Confirm_Title", "UI_Confirm_Close_No_Save", CloseScenarioCallback, "UI_Yes", "UI_No");        
    }

    /// <summary>
    /// Clears the scenario flag and data, hides every overlay but the taskbar and returns to the
    /// title screen.
    /// </summary>
    private void CloseScenarioCallback(bool isTrue)
    {
        if (!isTrue)
        {
            return;
        }

        ScenarioCreatorAPI.Instance.scenarioCreated = false;
        CUIManager.instance.HideAllOverlays();
        CUIManager.instance.ShowOverlay("Taskbar");
        CUIManager.instance.SetActiveScreen("Title_Screen", -1, -1, false);
        ScenarioCreatorAPI.Instance.ClearScenarioInformation();

        Analytics.Event("Discarded Scenario without saving", true);
    }
}
