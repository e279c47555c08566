/*
 * Shortens a UILabel's text to the character limit of its parent UIInput and ends it with "...".
 * Start checks once, then again on every input change. The coroutine waits one fixed-update step
 * before measuring and another before writing the shortened text. ManualTextLengthChecker does the
 * same check with no waits.
 */
using UnityEngine;
using System.Collections;

public class EllipsesHelper : MonoBehaviour
{
    private UILabel label;
    private UIInput input;

	void Start ()
    {
        label = transform.GetComponent<UILabel>();
        input = transform.GetComponentInParent<UIInput>();
        EventDelegate.Add(input.onChange, updateCheckText);
        StartCoroutine(checkTextLength());
	}

    void updateCheckText()
    {
        StartCoroutine(checkTextLength());
    }

    public IEnumerator checkTextLength()
    {
        yield return new WaitForFixedUpdate();

        if (input.characterLimit > 0 && label.text.Length > input.characterLimit)
        {
            string newText = label.text;
            // For example, with a limit of 10 and 14 characters, 7 are removed and "..." is added,
            // giving 10 in total. A limit of 0 means none; one of 1 or 2 would make Substring throw.
            int charToRemove = (newText.Length - input.characterLimit) + 3;

            newText = newText.Substring(0, (newText.Length - charToRemove)) + "...";
            Debug.Log("New Text = " + newText);
            yield return new WaitForFixedUpdate();
            label.text = newText;
        }
    }

    /// <summary>
    /// Same trim as checkTextLength, applied at once for callers that need the label shortened
    /// immediately.
    /// </summary>
    public void ManualTextLengthChecker()
    {
        if (input.characterLimit > 0 && label.text.Length > input.characterLimit)
        {
            string newText = label.text;
            int charToRemove = (newText.Length - input.characterLimit) + 3;

            newText = newText.Substring(0, (newText.Length - charToRemove)) + "...";
            label.text = newText;
        }
    }
}
