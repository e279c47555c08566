/*
 * Shows in a label how many characters a UIInput holds, and hides the label's parent indicator
 * while the input is unfocused. Start shows the raw length, then each onChange updates it from
 * validLength. An onValidate hook rejects a space typed directly after another space.
 */
using UnityEngine;

public class CharacterCounter : MonoBehaviour 
{
    public UIInput input;
    public UILabel label;
    private GameObject maxCharIndicatorObject;
    public bool enableNumberTidy = true;//If true, number pads will place a 0 infront of single digit numbers, else no.

	void Start ()
    {
        label.text = input.value.Length.ToString();
        input.onValidate += RemoveDoubleSpace;

        EventDelegate.Add(input.onChange, SetLabelText);

        maxCharIndicatorObject = label.transform.parent.gameObject;
	}

    void Update()
    {
        if (input.isSelected)
        {
            maxCharIndicatorObject.SetActive(true);
        }
        else
        {
            if (maxCharIndicatorObject.activeInHierarchy)
            {
                maxCharIndicatorObject.SetActive(false);
            }
        }
    }

    char RemoveDoubleSpace(string text, int charIndex, char addedChar)
    {
        if (charIndex > 0 && text.Length >= charIndex && text.Length>0 && text[charIndex-1] == ' ' && addedChar==' ')
        {
            // Returning the null character makes the input drop the typed character.
            return (char)0;
        }

        return addedChar;
    }



    void SetLabelText()
    {
        if (enableNumberTidy)
        {
            // "00" pads single digits, so 7 shows as 07.
            label.text = input.validLength.ToString("00");
        }
        else
        {
            label.text = input.validLength.ToString();
        }
    }
}
