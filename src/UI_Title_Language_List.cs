/*
 * Registers a selection handler on its language dropdown at Start, then repositions the list at
 * the end of that frame; UpdateList repeats the deferred reposition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Title_Language_List : MonoBehaviour
{
    public UIDropdownPopupList list;
    public GameObject TitleScreen;
    // Use this for initialization
    IEnumerator Start()
    {
        EventDelegate.Add(list.onSelect, DoSomethingCool);
        yield return new WaitForEndOfFrame();
        list.Reposition();
    }

    void DoSomethingCool()
    {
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
