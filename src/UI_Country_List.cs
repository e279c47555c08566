/*
 * Repositions its dropdown list at the end of the first frame, and again whenever UpdateList is
 * run as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Country_List : MonoBehaviour
{
    public UIDropdownPopupList list;
    public GameObject countryPanel;
    // Use this for initialization
    IEnumerator Start()
    {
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
