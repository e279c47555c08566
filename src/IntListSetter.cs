/*
 * Shows a stored int as the dropdown entry with the same string value, and stores the chosen
 * entry's value back as an int.
 */
using UnityEngine;

// Helper for displaying a list of ints
public class IntListSetter : ListSetter
{
    public override void SetState(object o)
    {
        string val = ((int)o).ToString();

        // For a value not in the list, failedValue's entry is selected if it exists. Otherwise the
        // title shows failedText and a numeric failedValue is stored instead.
        if (!list.ContainsValue(val))
        {
            if (list.ContainsValue(failedValue))
            {
                list.SetByValue(failedValue);
            }
            else
            {
                list.titleLabelTranslate.SetInitialText(failedText);
                int val2;
                if (int.TryParse(failedValue, out val2))
                {
                    SetValue(val2);
                }
            }

            return;
        }

        list.SetByValue(val);
    }

    protected override void OnSelect()
    {
        int val;
        if (int.TryParse(list.thisCurrent.Value, out val))
        {
            SetValue(val);
        }
    }

}
