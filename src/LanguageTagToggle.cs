/*
 * Holds one tag name with the label and toggle that present it.
 */
using UnityEngine;

public class LanguageTagToggle : MonoBehaviour {
    public string tagName;
    public UILabel tagNameLabel;
    public UIToggle toggle;
}
