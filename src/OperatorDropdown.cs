/*
 * Provides a greyable dropdown for picking an operator, whose Summary returns the text of the
 * selected entry.
 */
using UnityEngine;

public class OperatorDropdown : GreyOutButton {

	[SerializeField] public UIPopupList dropdown;
	[SerializeField] protected ExpressionEditorRow row;
	
	public string Summary() { return dropdown.value; }
}
