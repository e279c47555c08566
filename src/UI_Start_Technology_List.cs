/*
 * Repositions its dropdown after the first frame; its selection handler, which logs the chosen
 * value, is registered only when UpdateList runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Start_Technology_List : MonoBehaviour {
    public UIDropdownPopupList list;
    // Use this for initialization
    IEnumerator Start() {
        yield return new WaitForEndOfFrame();
        list.Reposition();
    }

    void DoSomethingCool() {
        // UIDropdownPopupList.current is the list that raised the selection event.
        Debug.Log("This is cool: " + UIDropdownPopupList.current.Value);
    }

    public IEnumerator UpdateList() {
        // Runs each time UpdateList is started as a coroutine, before the end-of-frame reposition.
        EventDelegate.Add(list.onSelect, DoSomethingCool);

        yield return new WaitForEndOfFrame();
        list.Reposition();
    }
}
