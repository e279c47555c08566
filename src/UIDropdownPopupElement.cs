/*
 * Backs the rows and the header of a dropdown popup list. An element shows its name either
 * straight in a UILabel or through an auto-translating label, and it stores a Value string. When
 * an active element is clicked, it hands itself to its owning list's OnSelectElement. The tooltip
 * variant repeats that naming logic and also shows or hides a tooltip object keyed by a
 * localisation tag. The header only sets a title. List has to be assigned before an active element
 * is clicked, because OnClick calls it directly.
 */
using UnityEngine;
using BravoVel;

public class UIDropdownPopupElement : MonoBehaviour {

    [Header("Element UI")]
    [SerializeField]
    protected UILabel nameLabel = null;

    [SerializeField]
    protected UILabelAutotranslate autoTranslateLabel = null;

    [SerializeField]
    protected UIToggle toggle = null;

    public string elementText;

    public UIToggle Toggle
    {
        get { return toggle; }
    }

    public UIDropdownPopupList List
    {
        get;
        set;
    }

    public bool IsActive
    {
        get;
        set;
    }

    public string Value
    {
        get;
        set;
    }

    private UIButton _button;

    public UIButton Button
    {
        get
        {
            // Looks up the UIButton on the same GameObject the first time it is needed and reuses
            // the cached reference after that.
            if (_button == null) { _button = GetComponent<UIButton> (); }
            return _button;
        }
    }

    public void SetName (string name, bool autoTranslate = false, bool ignoreAutoTranslateError = false)
    {
        elementText = name;

        // The translator flags are written whenever the component exists, so passing autoTranslate
        // false also turns off a translator that an earlier call enabled.
        if (autoTranslateLabel != null)
        {
            autoTranslateLabel.enabled = autoTranslate;
            autoTranslateLabel.ignoreErrors = ignoreAutoTranslateError;
        }

        // With no auto-translate component, the text always goes straight to nameLabel, even when
        // autoTranslate was requested.
        if (autoTranslateLabel != null && autoTranslate)
        {
            autoTranslateLabel.SetInitialText(elementText);
        } else
        {
            nameLabel.text = elementText;
        }
    }

    public void SetValue (string val)
    {
        Value = val;
    }

    public void SetActive (bool b)
    {
        IsActive = b;
        // The flag and the button state change together, but OnClick tests only IsActive.
        Button.isEnabled = b;
    }

    // ---- EVENTS ----

    public void OnClick ()
    {
        if (IsActive)
        {
            List.OnSelectElement (this);
        }
    }

}

public class UIDropdownPopupElementTooltip : UIDropdownPopupElement
{
    public TooltipObject tooltipObject;

    public void SetNameTooltip(string name, string tooltip, bool autoTranslate = false, bool ignoreAutoTranslateError = false)
    {
        elementText = name;

        if (autoTranslateLabel != null)
        {
            autoTranslateLabel.enabled = autoTranslate;
            autoTranslateLabel.ignoreErrors = ignoreAutoTranslateError;
        }

        if (autoTranslateLabel != null && autoTranslate)
        {
            autoTranslateLabel.SetInitialText(elementText);
        }
        else
        {
            nameLabel.text = elementText;
        }


        // A null or empty tooltip hides the tooltip object. Otherwise the object is shown and the
        // string becomes its localisation tag. tooltipObject must be assigned in both cases.
        if (!string.IsNullOrEmpty(tooltip))
        {
            this.tooltipObject.gameObject.SetActive(true);
            this.tooltipObject.localisationTag = tooltip;
        }
        else
        {
            this.tooltipObject.gameObject.SetActive(false);
        }
    }
}

public class UIDropdownPopupHeader : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabelAutotranslate autoTranslateLabel;

    public void SetTitle (string str, bool autoTranslate = false, bool ignoreAutoTranslateError = false)
    {
        if (autoTranslateLabel != null)
        {
            autoTranslateLabel.enabled = autoTranslate;
            autoTranslateLabel.ignoreErrors = ignoreAutoTranslateError;
        }


        // Same rule as the element's SetName, with the condition inverted.
        if (autoTranslateLabel == null || !autoTranslate)
        {
            nameLabel.text = str;
        } else
        {
            autoTranslateLabel.SetInitialText(str);
        }
    }
}
