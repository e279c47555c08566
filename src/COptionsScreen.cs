/*
 * Options overlay that edits a working copy of the settings, targetOptions, taken from
 * OptionsManager.CopyOptions each time the UI is filled from data. Language, audio and the
 * scenario upload choice are pushed to OptionsManager as soon as they change. Resolution and
 * fullscreen are only stored in the copy until Apply. Apply may set the screen mode and ask for
 * confirmation, and AcceptChanges then either commits the copy or reloads it and restores the
 * screen. The language and resolution dropdowns are filled once, by a coroutine started on the
 * first enable.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Options screen.
/// </summary>
public class COptionsScreen : COverlayWithActions
{
    #region Editor Variables

    public UIDropdownPopupList languageList;
    public UIDropdownPopupList resolutionList;
    public ToggleSelector fullscreenToggle;
    public ToggleSelector audioToggle;
    public ToggleSelector allowElvotixUploadToggle;
    public UIButton[] close;
    public UIButton apply;

    #endregion

    #region Private Variables

    /// <summary>
    /// Set true only at the very end of PopulateDropdown, so if that coroutine is stopped before it
    /// finishes, the next OnEnable starts it again.
    /// </summary>
    private bool resolutionsPopulated = false;
    /// <summary>
    /// Replaced by a fresh copy in InitialiseUIFromData and in AcceptChanges on refusal, so edits
    /// are never made directly to the manager's own options.
    /// </summary>
    private OptionData targetOptions = new OptionData();

    #endregion

    #region Overrides

    /// <summary>
    /// Called before hierarchy is completed.
    /// </summary>
    public override void Initialise()
    {
        base.Initialise();
    }

    /// <summary>
    /// Initialises the UI.
    /// </summary>
    protected override void InitialiseUIFromData()
    {
        targetOptions = OptionsManager.instance.CopyOptions();
        // Uses the same "WIDTHxHEIGHT" text that PopulateDropdown builds and ResolutionChanged
        // parses, e.g. "1920x1080".
        resolutionList.SetByValue(targetOptions.screenWidth + "x" + targetOptions.screenHeight);
        fullscreenToggle.SetState(targetOptions.fullscreen);
        // Any volume above zero shows as on; AudioChanged only ever writes 1 or 0.
        audioToggle.SetState(targetOptions.audioVolume > 0);
        allowElvotixUploadToggle.SetState(targetOptions.allowElvotixScenarioUpload);
    }

    /// <summary>
    /// Adds the event delegates.
    /// </summary>
    protected override void AddEventDelegates()
    {
        // Must stay paired with RemoveEventDelegates, which removes the same handlers and clears
        // the three toggle callbacks.
        EventDelegate.Add(languageList.onSelect, LanguageChanged);
        EventDelegate.Add(resolutionList.onSelect, ResolutionChanged);

        for (int i = 0; i < close.Length; i++)
        {
            EventDelegate.Add(close[i].onClick, OnClickClose);
        }

        EventDelegate.Add(apply.onClick, OnClickApply);

        fullscreenToggle.selectionCallback = FullscreenChanged;
        audioToggle.selectionCallback = AudioChanged;
        allowElvotixUploadToggle.selectionCallback = ElvotixUploadChanged;
    }

    /// <summary>
    /// Removes the event delegates.
    /// </summary>
    protected override void RemoveEventDelegates()
    {
        EventDelegate.Remove(languageList.onSelect, LanguageChanged);
        EventDelegate.Remove(resolutionList.onSelect, ResolutionChanged);

        for (int i = 0; i < close.Length; i++)
        {
            EventDelegate.Remove(close[i].onClick, OnClickClose);
        }

        EventDelegate.Remove(apply.onClick, OnClickApply);

        fullscreenToggle.selectionCallback = null;
        audioToggle.selectionCallback = null;
        allowElvotixUploadToggle.selectionCallback = null;
    }

    /// <summary>
    /// Called when the UI element is enabled.
    /// </summary>
    void OnEnable()
    {
        // Runs on every activation; the flag limits filling the dropdowns to the first completed
        // run.
        if(!resolutionsPopulated)
        {
            StartCoroutine(PopulateDropdown());
        }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Handles when the language has changed.
    /// </summary>
    private void LanguageChanged()
    {
        // The selected value is the internal language name from vals in PopulateDropdown, not the
        // localised label shown to the user.
        OptionsManager.instance.SetLanguage(UIDropdownPopupList.current.Value);
        targetOptions.language = UIDropdownPopupList.current.Value;
        CLocalisationManager.ActiveLanguage = UIDropdownPopupList.current.Value;
    }

    /// <summary>
    /// Handles when the resolution has changed.
    /// </summary>
    private void ResolutionChanged()
    {
        // "1280x720" splits into "1280" and "720", giving width 1280 and height 720; a value
        // without exactly two numeric parts leaves the working copy unchanged.
        string[] splitValue = UIDropdownPopupList.current.Value.Split('x');
        int width;
        int height;

        // turn string resoultion into 2 ints 
        if (splitValue.Length == 2 && int.TryParse(splitValue[0], out width) && int.TryParse(splitValue[1], out height))
        {
            // if the selected resolution isn't the current one, store it.
            if (width != targetOptions.screenWidth || height != targetOptions.screenHeight)
            {
                targetOptions.screenWidth = width;
                targetOptions.screenHeight = height;
            }
        }
    }

    /// <summary>
    /// Handles when the fullscreen option has changed.
    /// </summary>
    /// <param name="b"></param>
    /// <param name="v"></param>
    private void FullscreenChanged(bool b, string v)
    {
        // Stored only; the display mode changes when Apply is clicked.
        targetOptions.fullscreen = b;
    }

    /// <summary>
    /// Handles when the scenario upload option has changed.
    /// </summary>
    private void ElvotixUploadChanged(bool b, string v)
    {
        // Kept in the working copy and also applied to OptionsManager at once, without waiting for
        // Apply.
        targetOptions.allowElvotixScenarioUpload = b;
        OptionsManager.instance.SetAllowElvotixScenarioUpload(b);    
    }

    /// <summary>
    /// On the audio option changed
    /// </summary>
    /// <param name="b">If checked.</param>
    /// <param name="v">The value.</param>
    private void AudioChanged(bool b, string v)
    {
        // Volume is binary: 1 when checked, 0 when unchecked, and it is applied at once.
        targetOptions.audioVolume = b ? 1 : 0;
        OptionsManager.instance.SetUISoundVolume(targetOptions.audioVolume);

    }

    /// <summary>
    /// Handles when clicking close on the options menu.
    /// </summary>
    private void OnClickClose()
    {
        CUIManager.instance.HideOverlay(this);

    }

    /// <summary>
    /// Handles when the apply is clicked
    /// </summary>
    private void OnClickApply()
    {
        // When the comparison returns true, the new mode is applied before the question so the
        // user sees it; the overlay is hidden either way, and AcceptChanges runs later from the
        // modal.
        if(OptionsManager.instance.CompairVideoOptions(targetOptions))
        {
            // change the resoltuion 
            Screen.SetResolution(targetOptions.screenWidth, targetOptions.screenHeight, targetOptions.fullscreen);

            // confirm acceptance
            ConfirmationModal.Instance.ForceShow("UI_Apply", "UI_Confirm_Changes", AcceptChanges, "UI_Yes", "UI_No");
        }

        CUIManager.instance.HideOverlay(this);
    }

    /// <summary>
    /// Accepting commits the whole working copy; refusing discards every pending edit by recopying
    /// from OptionsManager and sets the screen back from those values.
    /// </summary>
    private void AcceptChanges(bool didAccept)
    {
        if (didAccept)
        {
            OptionsManager.instance.SetOptions(targetOptions);
        }
        else
        {
            targetOptions = OptionsManager.instance.CopyOptions();

            // change the resoltuion back.
            Screen.SetResolution(targetOptions.screenWidth, targetOptions.screenHeight, targetOptions.fullscreen);
        }

    }

    /// <summary>
    /// Handles populating the dropdown.
    /// </summary>
    private IEnumerator PopulateDropdown()
    {
        // Waits one frame, so the lists are filled after the frame in which the object was
        // enabled.
        yield return null;

        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> vals = new System.Collections.Generic.List<string>();

        // vals and names are filled in step, index for index: the internal name and its localised
        // display text.
        for (int i = 0; i < CLocalisationManager.GetLanguageNum(); i++)
        {
            string name = CLocalisationManager.GetLanguageName(i);
            vals.Add(name);
            names.Add(CLocalisationManager.GetLocalisedLanguageName(name));
        }

        languageList.AddListElements(null, names, vals, false, true);
        languageList.SetByValue(CLocalisationManager.ActiveLanguage);


        //sort resolutions into boxes.
        var resolutionMap = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
        string resName = string.Empty;
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            //remove tiny
            if (Screen.resolutions[i].height >= 600 && Screen.resolutions[i].width >= 800)
            {
                // Width/height times 100, truncated: 1920x1080 gives 177 ("16:9"), 1280x800 gives
                // 160 ("16:10"), 1024x768 gives 133 ("4:3"), 1280x1024 gives 125 ("5:4"), and
                // 2560x1080 gives 237 ("Other").
                int aspectRatio = (int)((Screen.resolutions[i].width * 100f) / (float)Screen.resolutions[i].height);
                string name = Screen.resolutions[i].width.ToString() + "x" + Screen.resolutions[i].height.ToString();
                if (aspectRatio >= 175 && aspectRatio <= 179)
                {
                    resName = "16:9";
                }
                else if (aspectRatio >= 158 && aspectRatio <= 161)
                {
                    resName = "16:10";
                }
                else if (aspectRatio >= 131 && aspectRatio <= 134)
                {
                    resName = "4:3";
                }
                else if (aspectRatio >= 122 && aspectRatio <= 127)
                {
                    resName = "5:4";
                }
                else
                {
                    resName = "Other";
                }

                if (!resolutionMap.ContainsKey(resName))
                {
                    resolutionMap[resName] = new System.Collections.Generic.List<string>();
                }

                resolutionMap[resName].Add(name);
            }
        }

        // add the elemnets to the video resoltuionlist.
        foreach (var kvpair in resolutionMap)
        {
            // Each aspect group is added under its name as the heading, with null values, so the
            // value of an item is its display text.
            resolutionList.AddListElements(kvpair.Key, kvpair.Value, null, false, true);
        }

        // The title label is set to the stored resolution even when it was filtered out of the
        // list, e.g. one below 800x600.
        resName = targetOptions.screenWidth.ToString() + "x" + targetOptions.screenHeight.ToString();
        resolutionList.SetByValue(resName);
        resolutionList.titleLabel.text = resName;
        resolutionList.Reposition();
        resolutionsPopulated = true;
    }

    #endregion
}
