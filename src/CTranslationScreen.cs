using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The translation screen.
/// </summary>
public class CTranslationScreen : CSimpleBindingScreen
{

    public GameObject lockedLanguageObject;
    public UILabel lockdLanguageName;

    public GameObject defaultListObject;
    public GameObject exportInfoObject;

    public UIDropdownPopupList masterLanguageList;
    public UIDropdownPopupList defaultLanguageList;

    public UISprite defaultLanguageBackgroundSprite;
    public UIWidget languageElementSpriteBackgroundWidget;

    public UIButton masterLanguageLockButton;

    public LanguageHelper languagePrefab;

    // The language that will be used to create the custom language debug file.
    private string masterLanguage;

    // The language that will be used by default instead of one of the languages how game is created.
    private string defaultLanguage;

    //We use a Dictionary to map buttons to languages so we can make all of the languages disappear on lock.
    Dictionary<string, LanguageHelper> buttonMap = new Dictionary<string, LanguageHelper>();

    // Maps each language to its tag toggle.
    Dictionary<string, LanguageTagToggle> languageTagToggles = new Dictionary<string, LanguageTagToggle>();

    //The minimum count of entries after which the Default select box is scrollable.
    public int defaultLanguageTableMaxNonScrollElements = 5;

    public GameObject[] languageTagSection;

    public UITable masterTable;
    public UITable languageTagTable;
    public GameObject languageTagTogglePrefab;

    /// <summary>
    /// The keys must match the language keys returned by CLocalisationManager.GetLanguages.
    /// Initialise and CreateLanguageTable index this map directly, so a missing key throws.
    /// </summary>
    private static Dictionary<string, string> localisedLanguageTagToggleNames = new Dictionary<string, string>()
    {
        { "English", "UI_Language_Button_English"},
        { "French", "UI_Language_Button_French"},
        { "German", "UI_Language_Button_German"},
        { "Spanish", "UI_Language_Button_Spanish"},
        { "Italian", "UI_Language_Button_Italian"},
        { "Japanese", "UI_Language_Button_Japanese"},
        { "Norwegian", "UI_Language_Button_Norwegian"},
        { "Polish", "UI_Language_Button_Polish"},
        { "Portuges", "UI_Language_Button_Portuguese"},
        { "Russian", "UI_Language_Button_Russian"},
        { "Turkish", "UI_Language_Button_Turkish"},
        { "Chinese Traditional", "UI_Language_Button_Chinese_Traditional"},
        { "Chinese Simplified", "UI_Language_Button_Chinese_Simplified"},
        { "Korean", "UI_Language_Button_Korean"},
    };

    /// <summary>
    /// Initialise.
    /// </summary>
    override public void Initialise()
    {
        base.Initialise();

        string[] languageKeys = CLocalisationManager.GetLanguages();
        foreach (string l in languageKeys)
        {
            // Both dropdowns show the localised name of each language but keep the raw language
            // key as the value.
            masterLanguageList.AddElement(CLocalisationManager.GetLocalisedLanguageName(l), true, l, false, true);
            defaultLanguageList.AddElement(CLocalisationManager.GetLocalisedLanguageName(l), true, l, false, true);
        }

        foreach (string l in languageKeys)
        {
            // One tag toggle is created for every language, and each starts hidden.
            // InitialiseUIFromData and the import and lock handlers show only the toggles that
            // apply.
            var go = GameObject.Instantiate(languageTagTogglePrefab) as GameObject;
            go.name = l;
            go.transform.parent = languageTagTable.transform;
            go.transform.localScale = Vector3.one;
            var lth = go.GetComponent<LanguageTagToggle>();
            lth.tagNameLabel.text = CLocalisationManager.GetText(localisedLanguageTagToggleNames[l]);
            lth.tagName = l;

            // Set is used instead of Add, so each toggle has only this one change handler.
            EventDelegate.Set(lth.toggle.onChange, OnLanguageTagToggle);
            go.SetActive(false);
            languageTagToggles.Add(l, lth);
        }

        // The repositions are chained from the innermost table outward: tags, then the variable
        // table, then the master table. Each outer table is laid out only after the inner table's
        // height has settled.
        languageTagTable.repositionNow = true;
        languageTagTable.onReposition = delegate () { variableTable.repositionNow = true; };
        variableTable.onReposition = delegate () { masterTable.repositionNow = true; };

        // The screen starts unlocked until scenario data says otherwise.
        SetMasterLocked(false);
    }

    /// <summary>
    /// Initialises from data.
    /// </summary>
    protected override void InitialiseUIFromData()
    {
        base.InitialiseUIFromData();
        ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;
        foreach (VariableSetter setter in variableSetters)
        {
            setter.Initialise(data);
        }
        defaultLanguage = data.scenDefaultLanguage;
        // An empty main language means the scenario was never locked. The screen falls back to
        // English, stays unlocked and hides the tag sections.
        if (string.IsNullOrEmpty(data.scenMainLanguage))
        {
            masterLanguage = "English";
            masterLanguageList.SetByValue(masterLanguage);
            SetMasterLocked(false);

            foreach (var to in languageTagSection)
            {
                to.SetActive(false);
            }
        }
        else
        {
            masterLanguage = data.scenMainLanguage;

            SetMasterLocked(true);

            foreach (var to in languageTagSection)
            {
                to.SetActive(true);
            }
        }

        string[] languageKeys = CLocalisationManager.GetLanguages();
        foreach (string lk in languageKeys)
        {
            var hasImportData = ScenarioCreatorAPI.Instance.ExportPublishData.HasImportData(lk);
            var lth = languageTagToggles[lk];
            // A tag toggle is shown and switched on only for the main language or a language that
            // has import data.
            lth.transform.gameObject.SetActive(hasImportData || lk == masterLanguage);
            lth.toggle.value = hasImportData || lk == masterLanguage;
        }

        languageTagTable.repositionNow = true;
        languageTagTable.onReposition = delegate () { variableTable.repositionNow = true; };
        variableTable.onReposition = delegate () { masterTable.repositionNow = true; };

        CreateDefaultTable();
    }

    /// <summary>
    /// Enter this instance.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        foreach (string ltr in ScenarioCreatorAPI.Instance.ExportPublishData.languageTags)
        {
            // Each stored tag must have a toggle. An unknown key would throw here.
            languageTagToggles[ltr].toggle.value = true;
        }
    }

    /// <summary>
    /// Adds the event delegates.
    /// </summary>
    protected override void AddEventDelegates()
    {
        base.AddEventDelegates();
        EventDelegate.Add(masterLanguageList.onSelect, OnMasterSelected);
        EventDelegate.Add(masterLanguageLockButton.onClick, OnMasterLockClicked);
        EventDelegate.Add(defaultLanguageList.onSelect, OnDefaultSelected);

    }

    /// <summary>
    /// Removes the event delegates.
    /// </summary>
    protected override void RemoveEventDelegates()
    {
        base.RemoveEventDelegates();
        EventDelegate.Remove(masterLanguageList.onSelect, OnMasterSelected);
        EventDelegate.Remove(masterLanguageLockButton.onClick, OnMasterLockClicked);
        EventDelegate.Remove(defaultLanguageList.onSelect, OnDefaultSelected);
    }

    //Called when a language is selected from the dropdown box at the top
    private void OnMasterSelected()
    {
        // Selecting a master language only keeps it locally. Nothing is written to the scenario
        // data until the lock is confirmed.
        masterLanguage = UIDropdownPopupList.current.Value;
    }

    //Called when a language is selected from the dropdown box at the middle
    private void OnDefaultSelected()
    {
        defaultLanguage = UIDropdownPopupList.current.Value;

        // Save to scenario data
        ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;
        data.scenDefaultLanguage = defaultLanguage;
    }

    //Called when the lock icon is clicked
    private void OnMasterLockClicked()
    {
        ConfirmationModal cm = CUIManager.instance.GetOverlay("Confirmation_Modal") as ConfirmationModal;
        // Locking requires that the scenario has a file name. In the prompt the buttons are "No"
        // then "Yes", so a false answer opens the save overlay.
        if (string.IsNullOrEmpty(ScenarioCreatorAPI.Instance.currentlyEditingScenarioFileName))
        {
            //Cant lock if we haven't saved yet.
            cm.ForceShow("UI_Message_Save_Needed_Title", "UI_Message_Save_Needed_Text", delegate (bool b) { if (!b) { CUIManager.instance.ShowOverlay("Save_Overlay"); } }, "UI_No", "UI_Yes");
            return;
        }

        string confirmationText = CLocalisationManager.GetText("UI_Selected_Main_Language_Text");
        // This throws if the master language has no entry in localisedLanguageTagToggleNames.
        string prefabName = CTranslationScreen.localisedLanguageTagToggleNames[masterLanguage];
        string finalText = confirmationText.Replace("%language", CLocalisationManager.GetText(prefabName));

        cm.ForceShowRaw(CLocalisationManager.GetText("UI_Selected_Main_Language_Title"),
            finalText,
            DoMasterLock,
            "UI_Selected_Main_Language_Button_Cancel", "UI_Selected_Main_Language_Button_Confirm");
    }

    //Called from the confirmation modal from the above function
    private void DoMasterLock(bool b)
    {
        // The modal's buttons are Cancel then Confirm, and confirming is reported as false, so the
        // lock runs only when b is false.
        if (!b)
        {
            // The custom language data is built before it is stored, and the main language is
            // saved before SetMasterLocked and the local save run. This ensures the save includes
            // the locked language.
            var activeLanguagePairs = ScenarioCreatorAPI.Instance.GetCustomLanguagePairs(masterLanguage, true);
            var dataString = CLocalisationManager.LanguagePairsToData(masterLanguage, activeLanguagePairs, null);
            CLocalisationManager.SetMainCustomLanguage(masterLanguage, activeLanguagePairs);
            ScenarioCreatorAPI.Instance.SetMainCustomLanguage(masterLanguage, dataString);
            ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;
            data.scenMainLanguage = masterLanguage;
            data.scenDefaultLanguage = defaultLanguage;
            SetMasterLocked(true);
            ScenarioCreatorAPI.Instance.LocalSaveEditing();
            CreateLanguageTable();
            CreateDefaultTable();

            foreach (var to in languageTagSection)
            {
                to.SetActive(true);
            }

            var lth = languageTagToggles[masterLanguage];
            lth.transform.gameObject.SetActive(true);
            languageTagTable.repositionNow = true;
            languageTagTable.onReposition = delegate () { variableTable.repositionNow = true; };
            variableTable.onReposition = delegate () { masterTable.repositionNow = true; };
        }
    }

    //Toggle the various objects on and off when the language is locked
    private void SetMasterLocked(bool isLocked)
    {
        lockedLanguageObject.SetActive(isLocked);
        defaultListObject.SetActive(isLocked);
        exportInfoObject.SetActive(isLocked);
        masterLanguageList.gameObject.SetActive(!isLocked);
        masterLanguageLockButton.gameObject.SetActive(!isLocked);
        if (isLocked)
        {
            // The locked label shows the raw language key, not a localised name.
            lockdLanguageName.text = masterLanguage;
            CreateLanguageTable();
        }
        else
        {
            ClearLanguageTable();
        }
    }

    //Create the table of LanguageHelper objects in the variable table
    private void CreateLanguageTable()
    {
        // The existing helpers are cleared first, so calling this again does not create
        // duplicates.
        ClearLanguageTable();
        string[] languageKeys = CLocalisationManager.GetLanguages();
        int counter = 1;
        foreach (string l in languageKeys)
        {
            //Dont want to ask to translate the language we picked as our master language
            if (l == masterLanguage)
                continue;

            // Create a new button
            LanguageHelper lh = RecycleHelper.InstanciatePrefab<LanguageHelper>(languagePrefab.gameObject, null).GetComponent<LanguageHelper>();
            buttonMap[l] = lh;
            lh.SetLanguage(l, localisedLanguageTagToggleNames[l]);
            // Set positions and parents
            lh.transform.parent = variableTable.transform;
            lh.transform.localPosition = Vector3.zero;
            lh.transform.localScale = Vector3.one;
            // The two-digit numeric prefix, such as "01_Language_French", keeps the children in
            // creation order when the table sorts them by name.
            lh.name = counter.ToString("00") + "_Language_" + l;
            lh.AddDelegates();
            // Increment counter
            counter++;
        }
        variableTable.Reposition();
    }

    //Destroy the table of LanguageHelper objects in the variable table
    private void ClearLanguageTable()
    {
        foreach (LanguageHelper lh in buttonMap.Values)
        {
            lh.Recycle();
        }
        buttonMap.Clear();
    }

    //Populates the default select box with imported languages
    public void CreateDefaultTable()
    {
        defaultLanguageList.Clear();
        int count = 0;
        // Create elements for each header
        foreach (string l in CLocalisationManager.GetLanguages())
        {
            // To make sure a language got imported.
            if (CLocalisationManager.HasImportedLanguage(l))
            {
                count++;
                defaultLanguageList.AddElement(CLocalisationManager.GetLocalisedLanguageName(l), true, l, false, true);
            }
        }

        // The background is only resized for a short list. For example, 3 entries give 3 × the row
        // height + 4 of padding. An empty list or one at the threshold keeps its current size.
        if (count > 0 && count < defaultLanguageTableMaxNonScrollElements)
        {
            //We compensate for padding because you wont go into scrollable mode as soon as elements > count
            int paddingForAllCount = 4;
            defaultLanguageBackgroundSprite.SetDimensions(defaultLanguageBackgroundSprite.width, languageElementSpriteBackgroundWidget.height * count + paddingForAllCount);
        }

        defaultLanguageList.SetByValue(ScenarioCreatorAPI.Instance.ScenarioData.scenDefaultLanguage);
        // With one language or none there is nothing to choose, so the dropdown is disabled.
        defaultLanguageList.toggleButton.isEnabled = count > 1;
    }

    //Called when a language tag toggle is clicked
    private void OnLanguageTagToggle()
    {
        var lth = UIToggle.current.transform.GetComponent<LanguageTagToggle>();
        PublishData pd = ScenarioCreatorAPI.Instance.ExportPublishData;

        // When the tag is already listed, it is only removed if the toggle was turned off. When
        // the tag is not listed, it is added if the toggle is on. This keeps each tag in the list
        // at most once.
        bool found = false;
        for (int i = 0; i < pd.languageTags.Count; i++)
        {
            string tag = pd.languageTags[i];
            if (tag == lth.tagName)
            {
                if (UIToggle.current.value == false)
                {
                    pd.languageTags.RemoveAt(i);
                }
                found = true;
                break;
            }
        }

        if (!found)
        {
            if (UIToggle.current.value == true)
                pd.languageTags.Add(lth.tagName);
            else
                pd.languageTags.Remove(lth.tagName);
        }

        // The modified publish data is assigned back to the API.
        ScenarioCreatorAPI.Instance.ExportPublishData = pd;
        Debug.Log(lth.tagName + ":" + lth.toggle.value);
    }

    //Called when a language is successfully imported
    public void OnLanguageImported(string languageName)
    {
        var hasImportData = ScenarioCreatorAPI.Instance.ExportPublishData.HasImportData(languageName);
        var lth = languageTagToggles[languageName];
        // Unlike InitialiseUIFromData, this ignores the main language, so the toggle follows the
        // import data alone.
        lth.transform.gameObject.SetActive(hasImportData);
        lth.toggle.value = hasImportData;
        languageTagTable.repositionNow = true;
        languageTagTable.onReposition = delegate () { variableTable.repositionNow = true; };
        variableTable.onReposition = delegate () { masterTable.repositionNow = true; };
    }
}
