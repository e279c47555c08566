/*
 * Binds a UIInput to a string value: edits pass through InputText to SetValue, and SetState writes
 * the value back into the field. When attemptLocalisation is set and the value is a known tag,
 * SetState shows its localised text instead. If input is unassigned, each of these methods logs
 * the GameObject's hierarchy path and stops.
 */
using System.Collections.Generic;

using UnityEngine;

public class StringSetter : VariableSetter
{
	public UIInput input;
	public bool attemptLocalisation = false;

    public override void AddCallbacks()
    {
		base.AddCallbacks();

		if (input == null) {
			PrintPath ();
			return;
		}
		EventDelegate.Add(input.onChange, InputText);
    }

    public override void RemoveCallbacks()
    {
		base.RemoveCallbacks();

		if (input == null) {
			PrintPath ();
			return;
		}
		EventDelegate.Remove(input.onChange, InputText);
    }
	

	public override void SetState(object o)
    {
		// Null shows as an empty field; any other value shows as its ToString text.
		if (o == null)
			o = string.Empty;
        
		if (input == null) {
			PrintPath ();
			return;
		}
		
		string number = o.ToString();

		if (attemptLocalisation && CLocalisationManager.LanguageHasTag (number)) {
			number = CLocalisationManager.GetText (number, false,string.Empty);
		} 

		input.value = number;
    }

	virtual protected void InputText ()
	{
		SetValue (UIInput.current.value);
	}

	/// <summary>
	/// Builds the path from the root down, as Root/Panel/ThisObject, by putting each parent's name
	/// in front.
	/// </summary>
	protected void PrintPath()
	{
		Transform tr = this.transform;
		string path = gameObject.name;
		while (tr.parent != null) {
			tr = tr.parent;
			path = tr.name +"/"+path;
		}

		Debug.Log (path);
	}

}
