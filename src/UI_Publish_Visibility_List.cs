/*
 * Registers a selection handler on its dropdown at Start and repositions the list at the end of
 * that frame; UpdateList repeats that deferred reposition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Publish_Visibility_List : MonoBehaviour {
    public UIDropdownPopupList list;
    // Use this for initialization
    IEnumerator Start() {
        EventDelegate.Add(list.onSelect, DoSomethingCool);
        yield return new WaitForEndOfFrame();
        list.Reposition();
    }

    void DoSomethingCool() {
        StartCoroutine(FinishSomethingCool());
    }

    IEnumerator FinishSomethingCool() {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Only runs when started with StartCoroutine; calling it directly executes nothing.
    /// </summary>
    public IEnumerator UpdateList() {
        yield return new WaitForEndOfFrame();
        list.Reposition();
    }
}
