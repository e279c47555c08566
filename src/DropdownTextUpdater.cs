using UnityEngine;

//Helper for modifying the text of a UILabel connected to a popuplist above it
public class DropdownTextUpdater : MonoBehaviour 
{
    [SerializeField] protected UIPopupList dropdown;
    [SerializeField] protected UILabel text;

    public void SelectedDropdownItem()
    {
        // Shows the raw selected value, not a translated one.
        text.text = UIPopupList.current.value;
    }
}
