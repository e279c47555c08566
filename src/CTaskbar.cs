using UnityEngine;

/// <summary>
/// Logic for CTaskbar.
/// </summary>
public class CTaskbar : CGameScreen {

    // The gameobject used to unselect all selected buttons in Taskbar
    public GameObject blocker;

    /// <summary>
    /// Toggles the blocker.
    /// </summary>
    public void SetBlocker(bool b)
    {
        // While the blocker is active, it is used to clear the selected buttons on the taskbar.
        blocker.SetActive(b);
    }
    
    /// <summary>
    /// What happens when the help tab is clicked.
    /// </summary>
    public void OnHelpTabClick()
    {
        // This only records an analytics event. The click does nothing else here.
        Analytics.Event("Help clicked under Scenario Creator", true);
    }
}
