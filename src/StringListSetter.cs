/*
 * Stores the selected dropdown value as a string whenever ListSetter's select callback fires.
 */
using UnityEngine;

public class StringListSetter : ListSetter
{
	override protected void OnSelect ()
	{
		SetValue (UIDropdownPopupList.current.Value);
	}
}
