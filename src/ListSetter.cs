/*
 * A VariableSetter whose value is picked from a dropdown filled from the serialised
 * listElementData; SetState falls back to failedValue when the given value is not in the list.
 */
using UnityEngine;

/// <summary>
/// One dropdown entry: text is what AddElement shows, and value is what the setter stores.
/// </summary>
[System.Serializable]
public class ListSetterElement
{
	public string text;
	public string value;
}

public class ListSetter : VariableSetter
{
	public ListSetterElement[] listElementData;
	public UIDropdownPopupList list;
	public string failedText = "UI_No_Change";
	public string failedValue = "0";

	public override void Initialise (object to)
	{
		// The list is filled only while it is empty, so repeated Initialise calls do not add
		// duplicate entries.
		if (list.IsEmpty ()) {
			list.Clear ();
			
			foreach (ListSetterElement data in listElementData)
				list.AddElement (data.text, true, data.value, false, true);
		}

		base.Initialise (to);
	}

	public override void AddCallbacks ()
	{
		EventDelegate.Add (list.onSelect, OnSelect);
	}

	public override void RemoveCallbacks ()
	{
		EventDelegate.Remove (list.onSelect, OnSelect);
	}

    public override void SetState(object o)
    {
		string stateValue = (string)o;
		// A null, empty or unknown value falls back to failedValue; if that is missing from the
		// list too, failedText is shown as the title and failedValue is still written.
		if (string.IsNullOrEmpty (stateValue) || !list.ContainsValue (stateValue)) {
			if (string.IsNullOrEmpty (failedValue) || !list.ContainsValue (failedValue)) {
				list.titleLabelTranslate.enabled = true;
				list.titleLabelTranslate.SetInitialText (failedText);
				SetValue (failedValue);
			} else {
				list.SetByValue (failedValue);
			}
		} else {
			list.SetByValue (stateValue);
		}
    }

	virtual protected void OnSelect() {}
}
