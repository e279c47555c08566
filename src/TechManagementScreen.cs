/*
 * Edits the technologies of the currently selected disease as hexes on a tech tree grid, with a
 * sidebar for the selected hex's name, cost, icons, background and prerequisites. Initialise wires
 * the icon pickers, variable setters, default-tech dropdowns and context menus. Enter rebuilds the
 * hexes from the disease. SetTechInfo then loads the chosen hex's tech into m_currentTech and
 * fills the sidebar, and the handlers write changes back into that tech or into the disease's
 * technologies list. selectedHex, m_currentTech and contextHex are shared by nearly every handler.
 * UpdateUI removes and re-adds the event delegates around a refresh, so UI values set in that
 * window do not run the edit handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen for one tech tree grid; the tree's technologyType decides which of the disease's techs
/// Clear and Default replace.
/// </summary>
public class TechManagementScreen : BaseDiseaseScreen {
	public IconSelection BaseIconSelection;
	public IconSelection OverlayIconSelection;
	public IconSelection NumericalIconSelection;
	public UISprite m_numericIconPreview;
	public UIAtlas iconAtlas;

	public UIInput TechGrid;
	public UIButton AddTechHexButton;
	public UIButton RemoveTechHexButton;
	public GameObject sidebarDefaultTechContainer;
	public UIButton clearButton;
	public UIButton defaultButton;

	public StringSetter techName;
	public StringSetter techDescription;
	public IntSetter techCost;

    public GameObject AbilitiesVariables;
    public GameObject noTraitSelectedObject;
    public UIScrollView containerScrollView;
    public TechHex selectedHex;
	public List<HexBackgroundHelper> techBackgrounds;
	public GameObject cantDevolveObject;
	public GameObject preloadObject;
	public GameObject startingPointObject;
	/// <summary>
	/// Each button in techRemoveButtons runs OnRequirementRemovedClicked, and each in
	/// aaRemoveButtons runs ResetAADropdown; both find their row through the button's grandparent.
	/// </summary>
	public List<UIButton> techRemoveButtons = new List<UIButton>();	public List<UIButton> aaRemoveButtons = new List<UIButton>();

	public List<UIToggle> TechToggles;
	/// <summary>
	/// A dropdown's position in these lists is the slot it edits in requiredTechOR or
	/// requiredTechAND; SetRequirementObjects reads entries 0 to 2, so each list needs at least
	/// three.
	/// </summary>
	public List<UIDropdownPopupList> orRequirements;
	public List<UIDropdownPopupList> andRequirements;
	public UIScrollBar scrollBar;
	public TabMenu contextAddMenu;
	public TabMenu contextDeleteMenu;
	public UIDropdownPopupList contextDefaultTechList;
	public UIDropdownPopupList sidebarDefaultTechList;

    public BoolSetter techCantDevolve;
    public GameObject techDevolveCostObject;

	/// <summary>
	/// The tech shown in the sidebar, taken from selectedHex.tech in SetTechInfo and set directly
	/// in AddDefaultTech; it is null while an empty hex is selected, and most handlers read it
	/// without a check.
	/// </summary>
	protected Technology m_currentTech;
	protected int index;
    /// <summary>
    /// Set to true only while an uploader clears its selector's Selected, so any selection callback
    /// that clearing fires returns at once.
    /// </summary>
    private bool uploadingCustomIcon;
    private List<Technology> Abilities;
    public GameObject startTechTrueObject;
    public GameObject startTechFalseObject;
    public TechTree techTree;
	/// <summary>
	/// The hex the context menu was opened on, or null once CloseContextMenu has run.
	/// </summary>
	public TechHex contextHex;

	public List<DiseaseObject> diseaseObjects; 

	public UILabel TechSelectedName;

	protected float alpha = 1f;
	/// <summary>
	/// getIcon uses this together with a backslash to find where the file name starts in a chosen
	/// path.
	/// </summary>
	protected char pathChar = '/';

	/// <summary>
	/// The callback getIcon calls with the loaded texture and the bare file name once the image has
	/// passed its checks.
	/// </summary>
	protected delegate void WriteIconToScenarioData(Texture2D icon, string fileName);

	/// <summary>
	/// Runs once for setup: the icon pickers get their select, upload and remove callbacks, and the
	/// numeric picker gets no uploader.
	/// </summary>
	public override void Initialise() {
		base.Initialise ();

		BaseIconSelection.Initialise(OnBaseIconSelected, BaseIconUploader, BaseIconRemover);
		OverlayIconSelection.Initialise(OnOverlayIconSelected, OverlayIconUploader, OverlayIconRemover);
        NumericalIconSelection.Initialise(OnNumeralIconSelected, null, NumeralIconRemover);

        // Only the first VariableSetter under each direct child of variableTable is kept, inactive
        // ones included because of the true argument; a child with none adds nothing.
        variableSetters = new List<VariableSetter>();
        for (int i = 0; i < variableTable.transform.childCount; i++)
        {
            GameObject g = variableTable.transform.GetChild(i).gameObject;
            VariableSetter[] vs = g.GetComponentsInChildren<VariableSetter>(true);
            if (vs.Length > 0)
            {
                variableSetters.Add(vs[0]);
            }
        }

		// Every template tech is added to both the context-menu list and the sidebar list, so
		// either one can copy it into a hex.
		foreach( var item in ScenarioCreatorAPI.Instance.allTechs .Values) {
			if (contextDefaultTechList) {
				contextDefaultTechList.AddElement (item.name, true, item.id, true, true);
			}
			if (sidebarDefaultTechList) {
				sidebarDefaultTechList.AddElement (item.name, true, item.id, true, true);
			}
		}
		// remove the title labels and strings
		sidebarDefaultTechList.titleLabel = null;
		sidebarDefaultTechList.titleLabelTranslate = null;

		techTree = this.GetComponent<TechTree> ();

		// The ids are built from this GameObject's name, so each screen registers its own pair
		// with TabManager; ShowContextMenu later opens them by these ids.
		contextAddMenu.id = name + " CONTEXT ADD";
		TabManager.instance.RegisterTabMenu (contextAddMenu.id, contextAddMenu);

		contextDeleteMenu.id = name + " CONTEXT DELETE";
		TabManager.instance.RegisterTabMenu (contextDeleteMenu.id, contextDeleteMenu);
	}

	/// <summary>
	/// Each time the screen opens, the sidebar returns to its "nothing selected" state and the
	/// hexes are rebuilt from the current disease. The add and remove buttons stay hidden until
	/// SetTechInfo runs for a hex.
	/// </summary>
	public override void Enter() {
		base.Enter ();

        AbilitiesVariables.SetActive(false);
        noTraitSelectedObject.SetActive(true);
        techTree.ClearSelection();
		techTree.ClearHexes();
        techTree.SetHexes(GetCurrentlySelectedDisease());
        
        NGUITools.SetActive(AddTechHexButton.gameObject, false);
        NGUITools.SetActive(sidebarDefaultTechContainer.gameObject, false);
        NGUITools.SetActive(RemoveTechHexButton.gameObject, false);
        containerScrollView.UpdateScrollbars();
        scrollBar.value = 0;
		contextHex = null;
		// data specific to the disease type
		var types = ScenarioCreatorAPI.Instance.ScenarioData.GetDiseaseTypes ();
		// An object is shown if it applies to all types or if HasTypes accepts the scenario's set
		// of disease types.
		foreach(var o in diseaseObjects) {
			o.IsActive = o.allTypes || o.HasTypes( types);
		}
        variableTable.Reposition();
    }

	/// <summary>
	/// The selected tech name is cleared before the base exit runs, so it is blank when the screen
	/// opens again.
	/// </summary>
	public override void Exit() {
        TechSelectedName.text = string.Empty;
		base.Exit();
	}

    /// <summary>
    /// Binds every active setter to a Disease; InitialiseLabelBindings does the same with a
    /// Technology.
    /// </summary>
    void InitialiseBindings(Disease from) {
        for (int i = 0; i < variableSetters.Count; i++)
        {
            if (variableSetters[i].gameObject.activeSelf)
                variableSetters[i].Initialise(from);
        }
    }

	/// <summary>
	/// Rows under variableTable whose name contains "BodyScan" are shown only when none of the
	/// scenario's disease types is one of the four checked here. Example: a scenario that includes
	/// NEURAX hides them all.
	/// </summary>
	private void UpdateBodyScanState()
    {
        bool state = true;

		var sData = ScenarioCreatorAPI.Instance.ScenarioData;
		HashSet<Disease.EDiseaseType> diseaseTypes = sData.GetDiseaseTypes ();
        foreach (Disease.EDiseaseType d in diseaseTypes)
        {
            if (d == Disease.EDiseaseType.NECROA || d == Disease.EDiseaseType.SIMIAN_FLU || d == Disease.EDiseaseType.NEURAX || d == Disease.EDiseaseType.VAMPIRE)
            {
                state = false;
                break;
            }
        }
        for (int i = 0; i < variableTable.transform.childCount; i++)
        {
            Transform child = variableTable.transform.GetChild(i);
            if (child.name.Contains("BodyScan"))
            {
                child.gameObject.SetActive(state);
            }
        }
        // The table has to be laid out again because rows were shown or hidden.
        variableTable.repositionNow = true;
    }

	private void Update()
    {
    }

	/// <summary>
	/// Paired with RemoveEventDelegates, and UpdateUI calls the two in turn. Only variable setters
	/// whose GameObject is active get callbacks here, while the removal calls RemoveCallbacks on
	/// every setter.
	/// </summary>
	protected override void AddEventDelegates(){
		base.AddEventDelegates ();

		// popup stuff
		EventDelegate.Add(TechGrid.onSubmit,OnTechGridIndexSubmitted);
		EventDelegate.Add(AddTechHexButton.onClick, OnAddTechHexClicked);
		EventDelegate.Add(RemoveTechHexButton.onClick, OnRemoveTechHexClicked);
		EventDelegate.Add(clearButton.onClick, OnClearClicked);
		EventDelegate.Add(defaultButton.onClick, OnDefaultClicked);

		// default techs
		EventDelegate.Add(contextDefaultTechList.onSelect,OnContextAddDefaultTechChosen);
		EventDelegate.Add(sidebarDefaultTechList.onSelect,OnAddDefaultTechChosen);

		// prereq toggle - different from the below
		techCantDevolve.onToggle = this.ToggleCantDevolve;

		// Icon stuff
		BaseIconSelection.AddDelegates();
        OverlayIconSelection.AddDelegates();
        NumericalIconSelection.AddDelegates();

		// background
		foreach(var item in techBackgrounds) {
			item.AddCallbacks( OnTechBackgroundChanged);
		}

		//Tech stuff
		foreach(var item in TechToggles) {
			EventDelegate.Add(item.onChange,OnTechTogglesChanged);
		}
		foreach(var button in techRemoveButtons) {
			EventDelegate.Add(button.onClick, OnRequirementRemovedClicked);
		}
		foreach(var dd in andRequirements) {
			EventDelegate.Add(dd.onSelect,OnAndRequirementSelected);
		}
		foreach(var dd in orRequirements) {
			EventDelegate.Add(dd.onSelect,OnOrRequirementSelected);
		}
		// target disease
		for (int i = 0; i < variableSetters.Count; i++)
        {
            if (variableSetters[i].gameObject.activeSelf)
                variableSetters[i].AddCallbacks();
        }
		foreach(var button in aaRemoveButtons) {
			EventDelegate.Add(button.onClick, ResetAADropdown);
		}
	}

	/// <summary>
	/// Undoes AddEventDelegates item for item, so the edit handlers stop firing while UpdateUI
	/// refreshes the UI.
	/// </summary>
	protected override void RemoveEventDelegates(){
		base.RemoveEventDelegates ();
        
		EventDelegate.Remove(TechGrid.onSubmit, OnTechGridIndexSubmitted);
		EventDelegate.Remove(AddTechHexButton.onClick, OnAddTechHexClicked);
		EventDelegate.Remove(RemoveTechHexButton.onClick, OnRemoveTechHexClicked);
		EventDelegate.Remove(clearButton.onClick, OnClearClicked);
		EventDelegate.Remove(defaultButton.onClick, OnDefaultClicked);
		// default techs
		EventDelegate.Remove(contextDefaultTechList.onSelect,OnContextAddDefaultTechChosen);
		EventDelegate.Remove(sidebarDefaultTechList.onSelect,OnAddDefaultTechChosen);

		// prereq toggle - different from the below
		techCantDevolve.onToggle = null;

		BaseIconSelection.RemoveDelegates();
        OverlayIconSelection.RemoveDelegates();
        NumericalIconSelection.RemoveDelegates();

		// background callbacks 
		foreach(var item in techBackgrounds) {
			item.RemoveCallbacks();
		}
		//Remove Tech stuff
		foreach(var item in TechToggles) {
			EventDelegate.Remove(item.onChange, OnTechTogglesChanged);
		}
		foreach(var button in techRemoveButtons) {
			EventDelegate.Remove(button.onClick, OnRequirementRemovedClicked);
		}
		foreach(var dd in andRequirements) {
			EventDelegate.Remove(dd.onSelect,OnAndRequirementSelected);
		}
		foreach(var dd in orRequirements) {
			EventDelegate.Remove(dd.onSelect, OnOrRequirementSelected);
		}
		// target disease
		for (int i = 0; i < variableSetters.Count; i++)
        {
            variableSetters[i].RemoveCallbacks();
        }
		foreach(var button in aaRemoveButtons) {
			EventDelegate.Remove(button.onClick, ResetAADropdown);
		}
	}
		
	protected override void UpdateUIFromLoadedDisease(Disease selected) {
    }

	//#### UI EVENT HANDLING ####

	//TECH SPECIFIC
	protected void OnOrRequirementSelected() {
        if (UIDropdownPopupList.current)
        {
            string req = FindTechID(UIDropdownPopupList.current.Value);

            int index = orRequirements.IndexOf(UIDropdownPopupList.current.List);
            // insert if needed		
            if (index < orRequirements.Count){
				// Pads the list with the localised "None" text up to the chosen slot. Example: an
				// empty list with the third dropdown chosen gets three entries, and slot 2 is then
				// overwritten.
				while( m_currentTech.requiredTechOR.Count <= index) {
					m_currentTech.requiredTechOR.Add( CLocalisationManager.GetText("UI_None",false, string.Empty));
				}
			}
            m_currentTech.requiredTechOR[index] = req;
            // The joined string is built before sortList runs; it leaves out empty slots, so it
            // follows the compacted order.
            m_currentTech.techRequirementOr = (RequiredTechArrayToString(m_currentTech.requiredTechOR));
			Debug.Log("REQUIREMENTS: " + m_currentTech.techRequirementOr);
            sortList(m_currentTech.requiredTechOR);
            UpdateRequirementsFromData(m_currentTech);
        }
	}

	/// <summary>
	/// Works like OnOrRequirementSelected for the required-all list, and also starts a refresh of
	/// which AND rows are visible.
	/// </summary>
	protected void OnAndRequirementSelected() {
        if (UIDropdownPopupList.current)
        {
            string req = FindTechID(UIDropdownPopupList.current.Value);

            int index = andRequirements.IndexOf(UIDropdownPopupList.current.List);
            // insert if needed		
            if (index < andRequirements.Count){
				while( m_currentTech.requiredTechAND.Count <= index) {
					m_currentTech.requiredTechAND.Add( CLocalisationManager.GetText("UI_None",false, string.Empty));
				}
			}
            m_currentTech.requiredTechAND[index] = req;
            m_currentTech.techRequirementAnd = (RequiredTechArrayToString(m_currentTech.requiredTechAND));
            sortList(m_currentTech.requiredTechAND);
            UpdateRequirementsFromData(m_currentTech);
            StartCoroutine(SetRequirementObjects(andRequirements));
        }
	}

	/// <summary>
	/// Called by a background helper with its hex type; the type is stored on the tech, and the
	/// selected hex then redraws its background from it.
	/// </summary>
	protected void OnTechBackgroundChanged(Technology.EHexType hexType) {
		m_currentTech.techHexType = hexType;
		// used to modify techhex
		selectedHex.UpdateBackground();
	}

    /// <summary>
    /// The argument is not read. The devolve cost row follows m_currentTech.cantDevolve and is
    /// shown only when that flag is false, and the table is then laid out again.
    /// </summary>
    protected void ToggleCantDevolve(bool b)
    {
        techDevolveCostObject.SetActive(!m_currentTech.cantDevolve);
        variableTable.Reposition();
    }

	/// <summary>
	/// Only toggles switching on are handled, so the "off" event from the other toggle in a pair is
	/// ignored. The group is found by the toggle's grandparent name.
	/// </summary>
	protected void OnTechTogglesChanged() {
        if (!UIToggle.current.value)
        {
            return;
        }

        switch (UIToggle.current.transform.parent.parent.name)
        {
            case "04_Tech_Select_Starting":
                if (UIToggle.current.name == "Toggle_Yes")
                {
                    // Toggle_Yes makes the tech a starting point (1), and any other toggle in this
                    // group clears it (0).
                    m_currentTech.startPoint = 1;
                    variableTable.repositionNow = true;
                }
                else
                {
                    m_currentTech.startPoint = 0;
                    startTechFalseObject.GetComponent<UITable>().repositionNow = true;
                    variableTable.repositionNow = true;
                }
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// The button's grandparent name picks the slot: the three AND names map to indices 0 to 2 and
	/// return after being handled, then the three alternative names do the same for the OR list.
	/// Other names change nothing. Example: AND ["a","b","c"] with the secondary row removed gives
	/// ["a","","c"], the string "a,c", and then ["a","c",""].
	/// </summary>
	protected void OnRequirementRemovedClicked() {
        int index = -1;
        string testName = UIButton.current.transform.parent.parent.name;
        if (testName == "53_Primary_Tech_Requirement") { index = 0; }
        else if (testName == "54_Secondary_Tech_Requirement") { index = 1; }
        else if (testName == "55_Tertiary_Tech_Requirement") { index = 2; }

        if (index != -1)
        {
            m_currentTech.requiredTechAND[index] = string.Empty;
            m_currentTech.techRequirementAnd = RequiredTechArrayToString(m_currentTech.requiredTechAND);
			sortList(m_currentTech.requiredTechAND);
			UpdateRequirementsFromData(m_currentTech);
            StartCoroutine(SetRequirementObjects(andRequirements));
            return;
        }

        if (testName == "57_Primary_Alternative_Tech_Requirement") { index = 0; }
        else if (testName == "58_Secondary_Alternative_Tech_Requirement") { index = 1; }
        else if (testName == "59_Tertiary_Alternative_Tech_Requirement") { index = 2; }

        if (index != -1)
        {
            m_currentTech.requiredTechOR[index] = string.Empty;
            m_currentTech.techRequirementOr = RequiredTechArrayToString(m_currentTech.requiredTechOR);
			sortList(m_currentTech.requiredTechOR);
			UpdateRequirementsFromData(m_currentTech);
		}
	}

	/// <summary>
	/// Moves the gaps in a requirement list to its end and keeps the count and the order of the
	/// other entries. Only empty strings and null count as gaps, so a padded localised "None" entry
	/// stays where it is.
	/// </summary>
	protected void sortList(List<string> requirementList) {
		List<int> d = new List<int>();

		int index = 0;
		foreach(var item in requirementList) {
			if(item == string.Empty || item == null) {
				d.Add(index);
			}
			index++;
		}

		// The recorded indices are removed from the last to the first, so each removal shifts
		// only items that have already been handled. Example: ["", "", "x"] records 0 and 1;
		// removing 1 gives ["", "x", ""], and removing 0 then gives ["x", "", ""].
		for(index=d.Count-1;index>=0;index--) {
			requirementList.RemoveAt( d[index]);
			requirementList.Add( string.Empty);
		}
    }

    /// <summary>
    /// Waits for a fixed update before reading the dropdowns' title labels. Row 2 is shown only
    /// when row 1 holds a tech, and row 3 only when row 2 does as well; row 1 is never hidden here.
    /// </summary>
    protected IEnumerator SetRequirementObjects(List<UIDropdownPopupList> currentRequirementLists)
    {
        yield return new WaitForFixedUpdate();

        if (currentRequirementLists[0].titleLabel.text == CLocalisationManager.GetText("UI_None",false, string.Empty))
        {
            currentRequirementLists[1].transform.parent.gameObject.SetActive(false);
            currentRequirementLists[2].transform.parent.gameObject.SetActive(false);
        }
        else if (currentRequirementLists[1].titleLabel.text == CLocalisationManager.GetText("UI_None",false, string.Empty))
        {
            currentRequirementLists[1].transform.parent.gameObject.SetActive(true);
            currentRequirementLists[2].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            currentRequirementLists[1].transform.parent.gameObject.SetActive(true);
            currentRequirementLists[2].transform.parent.gameObject.SetActive(true);
        }
        startTechFalseObject.GetComponent<UITable>().repositionNow = true;
        variableTable.repositionNow = true;
    }

    /// <summary>
    /// Resets the list of the StringListSetter that sits on the button's grandparent to the value
    /// "0".
    /// </summary>
    protected void ResetAADropdown()
    {
        UIButton.current.transform.parent.parent.GetComponent<StringListSetter>().list.SetByValue("0");
    }

	//TECH SPECIFIC ICON HANDLING
	protected void OnBaseIconSelected() {
        if (uploadingCustomIcon == true)
            return;

		if(!UIToggle.current.value)
			return;

		string graphicname = UIToggle.current.transform.FindChild("Tech_Icon_ON").GetComponent<UISprite>().spriteName;
			
		TryRemoveExistingIcon(m_currentTech.baseGraphic);
		
		m_currentTech.baseGraphic=graphicname;
		UITexture icn = selectedHex.icon;

		SetExportIcon( BaseIconSelection, icn, graphicname, GUIUtils.GetTextureFromAtlasSprite(iconAtlas, graphicname), false);

		// Runs the grid-position submit, which passes the TechGrid value to
		// techTree.SwitchHexesByID for the selected hex.
		OnTechGridIndexSubmitted();
	}

	/// <summary>
	/// Works like OnBaseIconSelected for the overlay: it reads the "Overlay_Icon_Picture_ON" child
	/// and also records the name as the picker's Selected.
	/// </summary>
	protected void OnOverlayIconSelected() {
        if (uploadingCustomIcon == true)
            return;

		if(!UIToggle.current.value)
			return;
		
		string graphicname = UIToggle.current.transform.FindChild("Overlay_Icon_Picture_ON").GetComponent<UISprite>().spriteName;

		TryRemoveExistingIcon(m_currentTech.graphicOverlay);

		m_currentTech.graphicOverlay=graphicname;
		OverlayIconSelection.Selected = graphicname;
		SetExportIcon( OverlayIconSelection, selectedHex.overlay, graphicname, GUIUtils.GetTextureFromAtlasSprite(iconAtlas, graphicname), false);
		OnTechGridIndexSubmitted();
	}

	/// <summary>
	/// The number is parsed from the last two characters of the toggle's OFF sprite name. Example:
	/// a name ending in "07" gives 7 and the overlay "tech_7". If parsing fails, only a log line is
	/// written.
	/// </summary>
	protected void OnNumeralIconSelected() {
		if (!UIToggle.current.value)
			return;

		string indicator = UIToggle.current.transform.FindChild("Overlay_Icon_Picture_OFF").GetComponent<UISprite>().spriteName;
		string num = indicator.Substring(indicator.Length - 2);
		int num2;
		if(!int.TryParse(num, out num2)){
			Debug.Log("Tech Icon - Int parse fail");
			return;
		}

		string name = "tech_" + num2;
		// This tech is looked up by id in CurrentDisease and is not taken from m_currentTech; the
		// preview shows the toggle's own sprite name.
		ScenarioCreatorAPI.Instance.CurrentDisease.GetTechnology( m_currentTech.id).techOverlay = name;
		selectedHex.number.spriteName = name;
		m_numericIconPreview.spriteName = indicator;
		m_numericIconPreview.gameObject.SetActive(true);
		selectedHex.number.gameObject.SetActive(true);
		NumericalIconSelection.Removable = true;
		OnTechGridIndexSubmitted();
	}

	//### UPLOAD AND REMOVAL OF IMAGES ###
	protected void BaseIconUploader() {
        BlockerModal.Instance.Show();
        UniFileBrowser.use.SetFileExtensions(new string[] { ".png" });
        UniFileBrowser.use.SendWindowCloseMessage(() =>
        {
            BlockerModal.Instance.Hide();
        });

        UniFileBrowser.use.OpenFileWindow((string pathToFile) =>
        {
            BlockerModal.Instance.Hide();
            StartCoroutine(getIcon(pathToFile, BaseIconSelection, OnBaseIconUploaded));
        });
        
		// The selection is cleared with the flag raised, so OnBaseIconSelected ignores any change
		// this causes. getIcon waits on the load before it calls back, so by then the flag is
		// false again.
		uploadingCustomIcon = true;
		BaseIconSelection.Selected = null;
		uploadingCustomIcon = false;
	}
	
	/// <summary>
	/// Works like BaseIconUploader for the overlay picker, with OnOverlayIconUploaded as the
	/// callback.
	/// </summary>
	protected void OverlayIconUploader() {
        BlockerModal.Instance.Show();

        UniFileBrowser.use.SetFileExtensions(new string[] { ".png" });
        UniFileBrowser.use.SendWindowCloseMessage(() =>
        {
            BlockerModal.Instance.Hide();
        });

        UniFileBrowser.use.OpenFileWindow((string pathToFile) =>
        {
            BlockerModal.Instance.Hide();
            StartCoroutine(getIcon(pathToFile, OverlayIconSelection, OnOverlayIconUploaded));
        });

		uploadingCustomIcon = true;
		OverlayIconSelection.Selected = null;
		uploadingCustomIcon = false;
	}

	/// <summary>
	/// The uploaded file name becomes baseGraphic, and SetExportIcon runs with store left true, so
	/// the texture is registered in the export data under that name.
	/// </summary>
	protected void OnBaseIconUploaded(Texture2D icon, string fileName) {
        if (uploadingCustomIcon == true)
            return;
        
		TryRemoveExistingIcon(m_currentTech.baseGraphic);

		m_currentTech.baseGraphic = fileName;
		UITexture hexIcon = selectedHex.icon;

		SetExportIcon( BaseIconSelection, hexIcon, fileName, icon);

		OnTechGridIndexSubmitted();
	}
	
	/// <summary>
	/// The overlay counterpart of OnBaseIconUploaded; the file name is stored in graphicOverlay and
	/// registered as an export icon.
	/// </summary>
	protected void OnOverlayIconUploaded(Texture2D icon, string fileName) {
        if (uploadingCustomIcon == true)
            return;

		TryRemoveExistingIcon(m_currentTech.graphicOverlay);

		m_currentTech.graphicOverlay = fileName;
		UITexture hexIcon = selectedHex.overlay;
		OverlayIconSelection.Selected = fileName;
		SetExportIcon( OverlayIconSelection, hexIcon, fileName, icon);
        
		OnTechGridIndexSubmitted();
	}

	/// <summary>
	/// Removes whatever user-uploaded icon the export data holds under the previous graphic name
	/// before that name is replaced.
	/// </summary>
	private static void TryRemoveExistingIcon(string prevIcon) {
		ScenarioCreatorAPI.Instance.ExportData.RemoveUserUploadedIcon (prevIcon);
	}

	//### TECH SPECIFIC CALLbACKS ###

	// adding a new empty tech hex
	public void OnAddTechHexClicked() {
        Technology newTech = new Technology();
        newTech.name = CLocalisationManager.GetText("UI_Disease_Tech_Default_Name", false, string.Empty);
        newTech.description = "Lorem ipsum dolor sit amet...";
        newTech.techHexType = Technology.EHexType.GENERAL;
		newTech.id = System.Guid.NewGuid().ToString();
		newTech.requiredTechAND = new List<string>();
		newTech.requiredTechOR = new List<string>();
		
		var c = selectedHex;
		newTech.gridType = c.techScreen.technologyType;
		newTech.gridPosition = c.gridID;

		GetCurrentlySelectedDisease().technologies.Add(newTech);

		selectedHex.tech = newTech;
		SetTechInfo(selectedHex);
		selectedHex.UpdateBackground();
		
        // No Index Change
	}

	/// <summary>
	/// The template is added only if a template is found for the chosen value. Selection then moves
	/// from selectedHex to contextHex, because AddDefaultTech places the copy on selectedHex. The
	/// menu is closed in both cases.
	/// </summary>
	public void OnContextAddDefaultTechChosen() {
		string name = UIDropdownPopupList.current.Value;
		var item = ScenarioCreatorAPI.Instance.GetTemplateTech( name);
		if (item != null) {

			if(selectedHex) {
				selectedHex.SetSelected(false);
			}
			SelectHex(contextHex);
			contextHex.SetSelected(true);

			AddDefaultTech(item);
		}
		CloseContextMenu ();
	}

	/// <summary>
	/// Adds the chosen template straight onto the hex that is already selected.
	/// </summary>
	public void OnAddDefaultTechChosen() {
		string name = UIDropdownPopupList.current.Value;
		var item = ScenarioCreatorAPI.Instance.GetTemplateTech( name);
		if (item != null) {
			AddDefaultTech(item);
		}
	}

	/// <summary>
	/// Copies a template tech onto selectedHex as a new tech. The numeric overlay is taken from a
	/// graphicOverlay that starts with "tech_", which is then cleared; otherwise it comes from an
	/// id ending in "_1" to "_10". Example: id "x_4" gives "tech_4".
	/// </summary>
	private void AddDefaultTech(Technology tech) {

		var newTech = tech.Clone();
		if (newTech.graphicOverlay.StartsWith("tech_")) {
			newTech.techOverlay = newTech.graphicOverlay;
			newTech.graphicOverlay = string.Empty;
		} else {
			for(int i=1;i<=10;i++) {
				if (tech.id.EndsWith ("_" + i)) {
					newTech.techOverlay = "tech_" + i;
					break;
				}
			}
		}

		// The copy gets empty prerequisite lists and a new GUID, so it never shares the template's
		// id or its requirements.
		newTech.requiredTechAND = new List<string>();
		newTech.requiredTechOR = new List<string>();
		newTech.id = System.Guid.NewGuid().ToString();

		var c = selectedHex;
		newTech.gridType = c.techScreen.technologyType;
		newTech.gridPosition = c.gridID;

		GetCurrentlySelectedDisease().technologies.Add(newTech);

		selectedHex.SetTech( null, newTech, true, true);

		// m_currentTech is set before SetTechInfo, so firstTime is false there and the scroll
		// reset is done below instead.
		m_currentTech = newTech;
		SetTechInfo(selectedHex);
		selectedHex.UpdateBackground();
		scrollBar.value = 0;
	}

	// Clear this hex
	public void OnRemoveTechHexClicked() {
		GetCurrentlySelectedDisease().technologies.Remove (m_currentTech);
		selectedHex.Clear();
		SetTechInfo(selectedHex);
	}

	// Clear this hex from context menu
	public void ContextRemoveTech() {
		if (contextHex != null) {
			if (contextHex.tech != null) {
				GetCurrentlySelectedDisease().technologies.Remove (contextHex.tech);
			}
			contextHex.Clear();
			if( contextHex == selectedHex) {
				SetTechInfo(selectedHex);
			}
			CloseContextMenu ();
		}
	}

	// add a new tech from context menu
	public void ContextAddEmptyTech() {
		if (contextHex != null) {
			if(selectedHex) {
				selectedHex.SetSelected(false);
			}
			SelectHex(contextHex);
			contextHex.SetSelected(true);
			
			this.OnAddTechHexClicked();
			CloseContextMenu ();
		}
	}

	/// <summary>
	/// Closes every tab menu registered with TabManager, not only the two context menus.
	/// </summary>
	public void CloseContextMenu() {
		contextHex = null;
		TabManager.instance.CloseAllTabMenus ();
	}

	// clear ALL techs
	protected void OnClearClicked () {
        ConfirmationModal.Instance.ForceShow("UI_Confirm_Title", "UI_Evolution_Clear_Confirm_Text",
            ClearTech, "UI_Yes", "UI_No" );
	}

	/// <summary>
	/// Builds a new list holding only the techs of other grid types and assigns it to the disease,
	/// then rebuilds the hexes. Example: techs of grid types A, B and A, with this tree showing A,
	/// leave just the B tech.
	/// </summary>
	protected void ClearTech(bool didAccept) {
        if (!didAccept) return;

        AbilitiesVariables.SetActive(false);
        noTraitSelectedObject.SetActive(true);
		List<Technology> technologies = new List<Technology> ();
		var type = techTree.technologyType;
		var c = GetCurrentlySelectedDisease();
		foreach (var item in c.technologies) {
			if (item.gridType != type) {
				technologies.Add (item);
			}
		}
		c.technologies = technologies;
		techTree.ClearHexes ();
		techTree.SetHexes( c);
	}

	// rebuild defaults
	protected void OnDefaultClicked () {
        ConfirmationModal.Instance.ForceShow("UI_Confirm_Title", "UI_Evolution_Reset_Confirm_Text",DefaultTech, "UI_Yes", "UI_No" );
    }
    /// <summary>
    /// Like ClearTech, keeps the techs of other grid types first, so only this tree is reset.
    /// </summary>
    protected void DefaultTech(bool didAccept)
    {
        if (!didAccept) return;

        // Get data to reset
        List<Technology> technologies = new List<Technology>();
		var type = techTree.technologyType;
		var c = GetCurrentlySelectedDisease();
		foreach (var item in c.technologies) {
			if (item.gridType != type) {
				technologies.Add (item);
			}
		}

		// Copies of this disease type's default techs are added to the techs of other grid types
		// captured above, so only this tree is reset.
		foreach (var item in ScenarioCreatorAPI.Instance.GetDiseaseTechs( c.diseaseType)) {
			if (item.gridType == type) {
				technologies.Add (item.Clone());
			}
		}

		c.technologies = technologies;
		techTree.ClearHexes ();
		techTree.SetHexes( c);
    }

	//### UI SETTERS ###
	//refresh the UI
	public void SetTechInfoLite(TechHex hex) {
		if(m_currentTech != null) {
			techName.SetState( m_currentTech.name);
			techDescription.SetState(m_currentTech.description);
			TechGrid.value = m_currentTech.gridPosition.ToString();
			techCost.SetState( m_currentTech.cost);
		}
	}

	/// <summary>
	/// Keeps selectedHex and the tree's current hex in step.
	/// </summary>
	private void SelectHex(TechHex hex) {
		selectedHex = hex;
		techTree.SetCurrentHex( hex);
	}

    /// <summary>
    /// Loads the hex's tech into m_currentTech and fills the sidebar from it. An empty hex shows
    /// the add buttons instead. firstTime is read before m_currentTech is replaced, so the scroll
    /// position is reset only when moving from no tech to a tech.
    /// </summary>
    public void SetTechInfo(TechHex hex)
    {
		SelectHex(hex);
        
        bool firstTime = m_currentTech == null;
        m_currentTech = selectedHex.tech;
        
        if (m_currentTech == null)
        {
            AbilitiesVariables.SetActive(false);
            noTraitSelectedObject.SetActive(true);
            containerScrollView.UpdateScrollbars();
            scrollBar.value = 0;
            NGUITools.SetActive(AddTechHexButton.gameObject, true);
            NGUITools.SetActive(sidebarDefaultTechContainer.gameObject, true);
            NGUITools.SetActive(RemoveTechHexButton.gameObject, false);
            TechSelectedName.text = string.Empty;
        }
        else {
            AbilitiesVariables.SetActive(true);
            noTraitSelectedObject.SetActive(false);
            NGUITools.SetActive(AddTechHexButton.gameObject, false);
            NGUITools.SetActive(sidebarDefaultTechContainer.gameObject, false);
            NGUITools.SetActive(RemoveTechHexButton.gameObject, true);

            // Setters are bound with events suppressed, so setting their values does not write
            // back into the tech.
            RunWithoutEvents(() => { InitialiseLabelBindings(m_currentTech); });
            TechSelectedName.text = m_currentTech.name;
			techName.SetState( CLocalisationManager.GetText(m_currentTech.name,true,string.Empty));
			techDescription.SetState(CLocalisationManager.GetText(m_currentTech.description,true,string.Empty));
            TechGrid.value = m_currentTech.gridPosition.ToString();
			techCost.SetState( m_currentTech.cost);
			UpdateRequirementsFromData(m_currentTech);
			UpdateTechBackgroundFromData(m_currentTech);

			// icons
			updateIcon( BaseIconSelection, m_currentTech.baseGraphic, selectedHex.icon);
			updateIcon( OverlayIconSelection, m_currentTech.GetOverlay(), selectedHex.overlay);
			// An empty number or "tech_0" means no number and hides the preview. Example: "tech_5"
			// shows "Tech_Number_05".
			string num = m_currentTech.GetNumber();
			if (string.IsNullOrEmpty(num) == true || num == "tech_0") {
				m_numericIconPreview.gameObject.SetActive(false);
				NumericalIconSelection.Selected = null;
			} else {
				m_numericIconPreview.gameObject.SetActive(true);
				string bigIcon = GetLargeNumericIcon(num);
				m_numericIconPreview.spriteName = bigIcon;
				NumericalIconSelection.Selected = bigIcon;
			}
            // PopulateRequirementDropdowns clears and refills every requirement dropdown, so the
            // requirements are applied again after it.
            PopulateRequirementDropdowns(GetCurrentlySelectedDisease());
            UpdateRequirementsFromData(m_currentTech);

            UpdateBodyScanState();

			// UpdateUI finishes the refresh at the end of the frame, with the event delegates
			// detached while it runs.
			StartCoroutine (UpdateUI());

            if (firstTime){
                containerScrollView.UpdateScrollbars();
                scrollBar.value = 0;
            }
        }
    }

	/// <summary>
	/// Opens the add menu for an empty hex and the delete menu for a hex that holds a tech, moved
	/// to the hex's position. contextHex records which hex the chosen action applies to.
	/// </summary>
	public void ShowContextMenu(TechHex hex, Vector3 pos) {
		contextHex = hex;
		if (contextHex.tech == null) {
			TabManager.instance.OpenTabMenu (contextAddMenu.id);
			contextAddMenu.transform.position = hex.transform.position;
		} else {
			TabManager.instance.OpenTabMenu (contextDeleteMenu.id);
			contextDeleteMenu.transform.position = hex.transform.position;
		}
	}


    /// <summary>
    /// Runs only when the toggle switches on. The icon refresh is deferred to the coroutine.
    /// </summary>
    public void OnExpandBaseIconGrid()
    {
        if (UIToggle.current.value == false)
            return;
        StartCoroutine(ExpandBaseIconGrid());
    }

    private IEnumerator ExpandBaseIconGrid()
    {
        yield return null;  // Skip a frame to ensure base icon grid is active.

        if (selectedHex != null)
        {
			updateIcon( BaseIconSelection, m_currentTech.baseGraphic, selectedHex.icon);
        }
    }

    /// <summary>
    /// The overlay version of OnExpandBaseIconGrid.
    /// </summary>
    public void OnExpandOverlayIconGrid()
    {
        if (UIToggle.current.value == false)
            return;
		StartCoroutine(ExpandOverlayIconGrid());
	}

	private IEnumerator ExpandOverlayIconGrid() {
		yield return null;

        if (selectedHex != null)
        {
			updateIcon( OverlayIconSelection, m_currentTech.GetOverlay(), selectedHex.overlay);
        }
    }

	public void OnExpandNumberIconGrid() {
		if (UIToggle.current.value==false)
			return;
		StartCoroutine(ExpandNumberIconGrid());
	}
	
	/// <summary>
	/// After a frame, reads the number from the hex's sprite. "tech_0" hides the preview; otherwise
	/// the large icon name is shown, and a failed conversion (an empty string) hides it. Selected
	/// is set to whichever of these names results.
	/// </summary>
	private IEnumerator ExpandNumberIconGrid() {
		yield return null;

		if( selectedHex != null) {
			string techNum = selectedHex.number.spriteName;
			if (techNum == "tech_0")
            {
                m_numericIconPreview.gameObject.SetActive(false);
            }
            else
            {
                techNum = GetLargeNumericIcon(techNum);
                if (string.IsNullOrEmpty(techNum))
                {
                    m_numericIconPreview.gameObject.SetActive(false);
                }
                else
                {
                    m_numericIconPreview.spriteName = techNum;
                }
            }
            NumericalIconSelection.Selected = techNum;
		}
	}

	/// <summary>
	/// Formats the number after the underscore to two digits. Example: "tech_5" gives
	/// "Tech_Number_05" and "tech_12" gives "Tech_Number_12". A part that is not a number gives an
	/// empty string. The name has to contain an underscore.
	/// </summary>
	private string GetLargeNumericIcon(string icon) {
		// ie tech_5
		string[] parts = icon.Split ('_');
		int num;
        if (int.TryParse(parts[1], out num))
        {
            return string.Format("Tech_Number_{0:00}", num);
        }
        else
        {
			Debug.Log( string.Format("Could not parse '{0}' as a numeric icon.", icon));
            return string.Empty;
        }
    }

	/// <summary>
	/// Picks the icon source in order. The overlay picker given "tech_1" to "tech_3" only clears
	/// its preview and returns without setting Selected. Otherwise a user-uploaded icon comes
	/// first, then an atlas sprite, then the default frame, and Selected is set to the name.
	/// </summary>
	private void updateIcon(IconSelection selection, string iconFilename, UITexture hexIcon) {
		// clear the icon since it does not show
		if( selection.preview == this.OverlayIconSelection.preview &&
			(iconFilename == "tech_1" ||
			 iconFilename == "tech_2" ||
			 iconFilename == "tech_3")) {
			selection.preview.mainTexture = null;
			return;
		} else if(ScenarioCreatorAPI.Instance.ExportData.HasUserDefinedIcon(iconFilename)) {
			SetExportIcon( selection, hexIcon, iconFilename, ScenarioCreatorAPI.Instance.ExportData.TryGetUserUploadedIcon(iconFilename), false);
		} else if (iconAtlas.GetSprite (iconFilename) != null) {
			SetExportIcon (selection, hexIcon, iconFilename, GUIUtils.GetTextureFromAtlasSprite (iconAtlas, iconFilename), false);
		} else {
			SetExportIconDefault (selection, hexIcon);
		}
		selection.Selected = iconFilename;
	}

    /// <summary>
    /// Binds every active variable setter to the given tech.
    /// </summary>
    void InitialiseLabelBindings(Technology from)
    {
        for (int i = 0; i < variableSetters.Count; i++)
        {
            if (variableSetters[i].gameObject.activeSelf)
                variableSetters[i].Initialise(from);
        }
    }

	/// <summary>
	/// Detaches every edit handler, waits until the end of the frame, refreshes, and then attaches
	/// them again.
	/// </summary>
	protected IEnumerator UpdateUI() {
		RemoveEventDelegates();
		yield return new WaitForEndOfFrame();

		UpdateTogglesFromData();

		UpdateLabelsFromData();

		AddEventDelegates();
	}

	protected void OnTechNameChanged() {
		if(m_currentTech == null) return;
		m_currentTech.name = UIInput.current.value;
	}

	protected void OnTechDescriptionChanged() {
		m_currentTech.description = UIInput.current.value;
	}

	/// <summary>
	/// int.Parse throws on text that is not a whole number.
	/// </summary>
	protected void OnTechCostChanged() {
		m_currentTech.cost = int.Parse(UIInput.current.value);
	}

	/// <summary>
	/// Clears the tech's base graphic and shows the default frame. The user icon is removed using
	/// BaseIconSelection.Selected, which is read before it is set to null, so this order is needed.
	/// </summary>
	protected void BaseIconRemover()
    {
        selectedHex.tech.baseGraphic = string.Empty;
        selectedHex.tech.customGraphic = null;
        SetExportIconDefault(BaseIconSelection, selectedHex.icon);
        TryRemoveExistingIcon(BaseIconSelection.Selected);
        BaseIconSelection.Selected = null;
        NumericalIconSelection.Close();
    }

	/// <summary>
	/// The overlay counterpart of BaseIconRemover; it also asks the table to lay itself out again.
	/// </summary>
	protected void OverlayIconRemover() {
        variableTable.repositionNow = true;
        selectedHex.tech.graphicOverlay = string.Empty;
        selectedHex.tech.customOverlay = null;
        SetExportIconDefault(OverlayIconSelection, selectedHex.overlay);
        TryRemoveExistingIcon(OverlayIconSelection.Selected);
        OverlayIconSelection.Selected = null;
        NumericalIconSelection.Close();
    }

    protected void NumeralIconRemover()
    {   
        // "tech_0" is the no-number value that SetTechInfo and ExpandNumberIconGrid check for.
        selectedHex.tech.techOverlay = "tech_0";
        selectedHex.number.gameObject.SetActive(false);
        m_numericIconPreview.gameObject.SetActive(false);
        NumericalIconSelection.Selected = null;
        NumericalIconSelection.Close();
    }

	protected void OnTechGridIndexSubmitted() {
		// int.Parse throws on text that is not a number. The value is clamped to the range 1 to
		// HEXES_IN_GRID inclusive.
		int index = int.Parse(TechGrid.value);
        if (index < 1) 
        {
            Debug.Log("TODO: popup - this position is outside the range of the grid");
            index = 1;
        }
        else if (index > TechTree.HEXES_IN_GRID) 
        {
            Debug.Log("TODO: popup - this position is outside the range of the grid");
            index = TechTree.HEXES_IN_GRID;
        }

		// Example: an entry of 0 becomes 1, and this hex is then switched with the hex at position
		// 1.
		techTree.SwitchHexesByID(selectedHex.gridID, index );
    }
	
    protected void UpdateLabelsFromData()
    {
        
	}
	
	private IEnumerator getIcon(string filePath, IconSelection selection, WriteIconToScenarioData onComplete, 
	                            int maxWidth = 78, int maxHeight = 78, TextureFormat format = TextureFormat.ARGB32) {
		WWW newTexture = new WWW("file:///" + filePath);
		yield return newTexture;
		if (newTexture.texture != null) {
			char mySeparator = '\\';
			
			// The file name is split off at the last backslash or slash. If there is neither,
			// LastIndexOfAny gives -1 and the whole path is used.
			int fileNameStart = filePath.LastIndexOfAny(new[] { mySeparator, pathChar });
			string fileName = filePath.Substring(fileNameStart + 1, filePath.Length - fileNameStart -1);
			
			if (newTexture.texture.width > maxWidth || newTexture.texture.height > maxHeight || newTexture.texture.format != format)
            {
				Debug.Log("Error loading Image - Not correct format (78x78 ARGB32)");
                ErrorModal.Instance.ForceShow("UI_Icon_Warning_Title", "UI_Icon_Warning_Text_Disease", "UI_OK");
                // On rejection the WWW is disposed here, because yield break skips the Dispose call
                // below.
                newTexture.Dispose();
                yield break;
			}
			
			// The callback stores the icon on the tech and in the export data before the preview
			// is set here.
			onComplete(newTexture.texture, fileName);
			selection.preview.mainTexture = newTexture.texture;
		}
		
		newTexture.Dispose();
	}

	protected void UpdateTogglesFromData() {
        variableTable.repositionNow = true;
	}

	/// <summary>
	/// Shows the texture on both the picker preview and the hex. Only with store set to true is it
	/// registered in the export data under texName, which the upload callbacks do and atlas icons
	/// skip.
	/// </summary>
	private void SetExportIcon(IconSelection selection, UITexture hexIcon, string texName, Texture2D tex, bool store = true) {
		NGUITools.SetActive(hexIcon.gameObject, true);
		selection.preview.mainTexture = tex;
		hexIcon.mainTexture = tex;

        if (store) {
			ScenarioCreatorAPI.Instance.ExportData.AddUserUploadedIcon(texName, tex);
		}
	}
	
	/// <summary>
	/// The preview shows the atlas frame while the hex's texture is cleared to null; the hex icon's
	/// GameObject is left active.
	/// </summary>
	private void SetExportIconDefault(IconSelection selection, UITexture hexIcon) {
		string dFileName = "Picture_Frame"; //Replace preview/hexIcon with default textures

		Texture2D dtex = GUIUtils.GetTextureFromAtlasSprite(iconAtlas, dFileName);
		selection.preview.mainTexture = dtex;
		hexIcon.mainTexture = null;
	}
	
	/// <summary>
	/// The dropdowns list every tech of the current disease except the current tech itself, so a
	/// tech cannot require itself. Each dropdown starts with a localised "None" entry with a null
	/// value, then tech names with their ids as values. fromDisease only decides whether the
	/// dropdowns are refilled.
	/// </summary>
	private void PopulateRequirementDropdowns(Disease fromDisease) {
		var disease = GetCurrentlySelectedDisease();
		List<Technology> techList = new List<Technology> ();
		foreach (var t in disease.technologies) {
			if( m_currentTech == null || t.id != m_currentTech.id) {
				techList.Add( t);
			}
		}

		if(fromDisease != null) {
			foreach(var dd in andRequirements) {
				dd.Clear ();
				dd.AddElement(CLocalisationManager.GetText("UI_None",false, string.Empty), true, null,false, true);
				foreach (var t in techList) {
					dd.AddElement(CLocalisationManager.GetText(t.name,true,string.Empty), true, t.id,false, true);
				}
			}
			foreach(var dd in orRequirements) {
				dd.Clear ();
				dd.AddElement(CLocalisationManager.GetText("UI_None",false, string.Empty), true, null, false,true);
				foreach (var t in techList) {
					dd.AddElement(CLocalisationManager.GetText(t.name,true,string.Empty), true, t.id, false, true);
				}
			}
		}
	}

	/// <summary>
	/// Walks up to the larger of the data count and the dropdown count. A missing or empty slot
	/// shows "None" and hides its remove button. SetByValue is called only when the dropdown's
	/// current value differs, and both row-visibility refreshes are then started.
	/// </summary>
	private void UpdateRequirementsFromData(Technology techData) {

		// and
		for(int i=0;i<techData.requiredTechAND.Count || i < andRequirements.Count;i++) {
			string text;
		
			if( i >= techData.requiredTechAND.Count || string.IsNullOrEmpty(techData.requiredTechAND[i])) {
				text = CLocalisationManager.GetText("UI_None",false, string.Empty);
				andRequirements[i].transform.FindChild("Remove_Button").gameObject.SetActive(false);
			} else {
				text = techData.requiredTechAND[i];
				andRequirements[i].transform.FindChild("Remove_Button").gameObject.SetActive(true);
			}
			if( andRequirements[i].thisCurrent == null || andRequirements[i].thisCurrent.Value != text) {
				andRequirements[i].SetByValue(text);
			}
		}
		// or
		for(int i=0;i<techData.requiredTechOR.Count || i < orRequirements.Count;i++) {
			string text;
			if( i >= techData.requiredTechOR.Count || string.IsNullOrEmpty(techData.requiredTechOR[i])) {
				text = CLocalisationManager.GetText("UI_None",false, string.Empty);
				orRequirements[i].transform.FindChild("Remove_Button").gameObject.SetActive(false);
			} else {
				text = techData.requiredTechOR[i];
				orRequirements[i].transform.FindChild("Remove_Button").gameObject.SetActive(true);
			}
			if( orRequirements[i].thisCurrent == null || orRequirements[i].thisCurrent.Value != text) {
				orRequirements[i].SetByValue(text);
			}
		}
		StartCoroutine(SetRequirementObjects(andRequirements));
		StartCoroutine(SetRequirementObjects(orRequirements));
	}

	/// <summary>
	/// Maps the hex type to entries 0 to 6 of techBackgrounds. Example: VAMP switches on entry 5.
	/// Any other type leaves the toggles unchanged.
	/// </summary>
	private void UpdateTechBackgroundFromData(Technology techData) {
		int index = -1;
		switch (techData.techHexType)
        {
			case Technology.EHexType.GENERAL:
				index = 0;
				break;
			case Technology.EHexType.NECROA:
				index = 1;
				break;
			case Technology.EHexType.NEURAX:
				index = 2;
				break;
			case Technology.EHexType.YELLOW:
				index = 3;
				break;
			case Technology.EHexType.GREEN:
				index = 4;
				break;
			case Technology.EHexType.VAMP:
				index = 5;
				break;
			case Technology.EHexType.VAMP_WHITE:
				index = 6;
				break;
		}
		if( index == -1) {
			return;
		}
		techBackgrounds[index].SetToggle( true);
	}

	/// <summary>
	/// Joins the filled slots with commas, skips empty slots and the localised "None" text, and
	/// turns spaces into underscores. A list with no filled slots gives an empty string.
	/// </summary>
	private string RequiredTechArrayToString(List<string> requiredTechArray) {
		string requiredTechs = string.Empty;
		for (int i = 0; i < requiredTechArray.Count; i++) {
			if(string.IsNullOrEmpty(requiredTechArray[i])) continue;
			if (requiredTechArray[i] == CLocalisationManager.GetText("UI_None",false, string.Empty)) continue;

			string text = requiredTechArray[i].Replace(" ", "_");
			// The separator depends on whether text has already been written, not on i.
			// Example: slots ["", "a", "b"] give "a,b".
			if( requiredTechs.Length == 0) {
				requiredTechs = text;
			} else {
				requiredTechs += "," + text;
			}
		}
		return requiredTechs;
	}

	/// <summary>
	/// Returns the id of the first tech whose id equals the value with spaces turned into
	/// underscores, or whose lower-cased name equals the value as given. It returns null when no
	/// tech matches.
	/// </summary>
	private string FindTechID(string requirement) {
		var disease = GetCurrentlySelectedDisease();
		foreach (var tech in disease.technologies) {
			if( tech.id == requirement.Replace (" ", "_")) {
				return tech.id;
			}
			// legacy support
			if( tech.name.ToLower() == requirement) {
				return tech.id;
			}
		}
		return null;
	}
}
