/*
 * Repositions its month dropdown after the first frame and, on each selection, waits until the end
 * of that frame before asking the scenario screen to check the date.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Meta_Months_List : MonoBehaviour
{
    public UIDropdownPopupList list;
    public CScenarioScreen ScenarioScreen;
    // Use this for initialization
    IEnumerator Start()
    {
        EventDelegate.Add(list.onSelect, DoSomethingCool);
        yield return new WaitForEndOfFrame();
        list.Reposition();
    }

    /// <summary>
    /// The select callback starts a coroutine instead of calling CheckDate directly, so the check
    /// runs once the frame has finished.
    /// </summary>
    void DoSomethingCool()
    {
        StartCoroutine(FinishSomethingCool());
    }

    IEnumerator FinishSomethingCool()
    {
        yield return new WaitForEndOfFrame();
        ScenarioScreen.CheckDate();

    }

    /// <summary>
    /// Only runs when started with StartCoroutine; calling it directly executes nothing.
    /// </summary>
    public IEnumerator UpdateList()
    {
        yield return new WaitForEndOfFrame();
        list.Reposition();
    }
}
