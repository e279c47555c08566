/*
 * Binds a string input to the text field of an object held in a property of the target, one level
 * deep: the property named by variable supplies targetObject, and the property's type supplies
 * fieldInfo.
 */
using System.Reflection;
using System;
using UnityEngine;


public class ParameterisedStringSetter : StringSetter
{
	//assuming variable is just one reflection deep, could easily make that more flexible
	
	public override void Initialise (object to)
	{
		Type tType = to.GetType ();
		PropertyInfo varProperty = tType.GetProperty (variable);
		if (varProperty == null) {
			Debug.LogError ("Unable to get variable property info for '" + variable + "' for binding to " + to);
			return;
		}
		Type varType = varProperty.PropertyType;
		targetObject = varProperty.GetValue (to, null);
		// targetObject and fieldInfo are both set here for the inherited value access; the input
		// is filled only when the property held a non-null object.
		fieldInfo = varType.GetField ("text");
		
		if (fieldInfo == null) {
			Debug.LogError ("couldn't bind: " + variable + " to " + to);
			return;
		}
		
		if (targetObject != null) {
			SetState (GetValue ());
		}
	}

    public override void SetState(object o)
    {
		if (input == null) {
			PrintPath ();
			return;
		}

		string number;
		if (o == null)
        {
			number = string.Empty;
		} 
        else 
        {
			// Unlike StringSetter, a non-string value becomes null here instead of its ToString
			// text.
			number = o as string;
		}

		if (attemptLocalisation && CLocalisationManager.LanguageHasTag (number)) {
			number = CLocalisationManager.GetText (number, false,string.Empty);
		}

        input.value = number;
    }

	protected override void InputText ()
	{
		SetValue (UIInput.current.value);
	}

}
