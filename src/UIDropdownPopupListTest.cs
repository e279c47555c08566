/*
 * Fills a dropdown with two headed groups of sample rows, including disabled and duplicate ones,
 * logs the selected value, then repositions the list at the end of the frame.
 */
using System.Collections;
using UnityEngine;

public class UIDropdownPopupListTest : MonoBehaviour
{
	public UIDropdownPopupList list;

	private IEnumerator Start()
	{
		EventDelegate.Add(list.onSelect, DoSomethingCool);
		list.AddHeader("Header 1");
		list.AddElement("Choice 1");
		list.AddElement("False Choice", false);
		list.AddElement("Woot");
		list.AddElement("Woot");
		list.AddElement("Woot");
		list.AddHeader("Header 2");
		list.AddElement("False Choice", false);
		list.AddElement("Woot");
		list.AddElement("Woot");
		list.AddElement("Woot");
		yield return new WaitForEndOfFrame();
		list.Reposition();
	}

	private void DoSomethingCool()
	{
		// Reads the static current, which is set only while onSelect runs.
		Debug.Log("This is cool: " + UIDropdownPopupList.current.Value);
	}
}
