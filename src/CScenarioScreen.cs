using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CScenarioScreen : CGameScreen
{
	const string HEADER_CATEGORY_MAIN_INFO              = "Scenario Overview";
	const string HEADER_CATEGORY_START_DATE             = "Scenario Start Date";
	const string HEADER_CATEGORY_VICTORY_CONDITION      = "Custom Victory Condition";
	const string HEADER_CATEGORY_START_COUNTRY          = "Custom Country";
	const string HEADER_CATEGORY_LOCKABLE_SECTIONS      = "Lockable Sections";
	const string HEADER_CATEGORY_TOGGLES                = "Toggleable Sections";
	const string HEADER_CATEGORY_USER_INFO              = "User Info";
	const string HEADER_CATEGORY_SETTINGS_MENU_UPLOADS  = "Game Start Popups";
	const string HEADER_CATEGORY_ADVANCED_SETTINGS      = "Advanced Settings";
	const string HEADER_CATEGORY_LOCALIZATION           = "Localisation";
	const string HEADER_CATEGORY_CREATOR_SECTION_TOGGLES = "Creator Section Toggles";

	//this will hold a list of all scenario screen as long as they have a variable setter attached to them
	protected List<VariableSetter> m_dataBindings = null;

	//gets the parent table that holds all the individual ui elements to be set by the scenario selector
	public UITable variableTable;
	
	//this will set the multiplier non the fly
	public UIInput scenarioMultiplier;
	
	//class to store the layout of icons
	[Header (HEADER_CATEGORY_MAIN_INFO)]
	public IconSelection ScenarioIconSelection;
	
	//this is the texture name that details which texture will show when there's no selected custom scenario icon
	public Texture2D defaultIconTexture;
	
	//inputs for setting the creators emails
	public UIInput privateEmail;
	public UIInput publicEmail;
	public UILabel privateEmailWarning;
	public UILabel publicEmailWarning;

	// Scenario start date
	[Header (HEADER_CATEGORY_START_DATE)] 
	public GameObject StartDateItems;
	public UIInput startDay;
	public UILabel startDayLabel;
	public UIButton startMonth;
	public UIDropdownPopupList startMonthDropdown;
	public GameObject startMonthList;
	public UIInput startYear;
	public UIDropdownPopupList monthsList;

	//custom win condition
	[Header (HEADER_CATEGORY_VICTORY_CONDITION)]
	public GameObject victoryConditionItems;
	public UIDropdownPopupList customWinTechList;
	public VariableSetter[] customWinInputs;
	public IconSelection VictoryIconSelection;
	public GameObject victoryInfo;

    //start country
	[Header (HEADER_CATEGORY_START_COUNTRY)]
	public GameObject startCountryItems;
	public UIDropdownPopupList startCountryList;
	public UIInput nexusInfected;
	public UIInput nexusDead;
	public UIInput nexusZombie;
	public VariableSetter countryListSetter;
	
	//Lockable section
	[Header (HEADER_CATEGORY_LOCKABLE_SECTIONS)]
	//Disease
	public GameObject diseaseLockParent;
	public ToggleSelector diseaseDropdownToggle;
	public GameObject diseaseDropdownParent;
	public GameObject diseaseLockedText;

	public GameObject customWinDataParent;
	public GameObject customWinLockParent;

    //necroa exports
    public UnityEngine.GameObject[] zombiesOnly;

    [Header(HEADER_CATEGORY_TOGGLES)]
	//Dropdown lists
	public UIToggledObjectStates victoryToggleManager;
	public UIToggledObjectStates countryToggleManager;
	public UIToggledObjectStates difficultyToggleManager;
	public UIToggledObjectStates diseaseToggleManager;

	//size toggles
	public List<ToggleSelector> difficultyToggles = new List<ToggleSelector>();

    // Creator section toggles
    [Header(HEADER_CATEGORY_CREATOR_SECTION_TOGGLES)]
	public ToggleSelector dateToggle;

	public ToggleSelector eventsToggle;
    public ToggleSelector goverementToggle;
    public ToggleSelector victoryToggle;

	public ToggleSelector startCountryToggle;


	//user info
	[Header (HEADER_CATEGORY_USER_INFO)]
	public UILabel CreatorName;
	public UILabel VersionNumber;  

	//Needs to Be Set
	public UILabel CreationDay;
	public UILabel CreationMonth;
	public UILabel CreationYear;

	public UILabel ModifiedDay;
	public UILabel ModifiedMonth;
	public UILabel ModifiedYear;

	private int GameYear;

	//==============================================
	// These are used to hold the difficulties held within the scenario currently, will be sent to the scenario headers file
	private HashSet <string> availableDifficulties = new HashSet <string> ();
	private HashSet <Disease.EDiseaseType> unlockedDiseaseTypes = new HashSet <Disease.EDiseaseType> ();
	
	//STEAM:used for the opening and closing of the tween i guess
	bool bWorldTweenOpen = false;
	bool bDiseaseTweenOpen= false;

	//victory custom game win condition disease will be changed between NONE (Default texture) and Something
	public Texture2D victoryDefaultIconTexture;

	//icon atlas to set which texture will be used for which graphic button
	public UIAtlas m_iconAtlas;
	
	//the input that was last selected, used for the public email warning
	UIInput currentlySelectedInput;
	bool acceptPublicEmail = false;

	//main language list
	[Header (HEADER_CATEGORY_LOCALIZATION)]
	public UIDropdownPopupList mainLanguageList;
	
	//disease unlock toggles
	public List<DiseaseUnlockHelper> diseaseToggleObjects = new List<DiseaseUnlockHelper>();

	//infected, dead and zombies values
	private int infectedPercent;
	private int deadPercent;
	private int zombiePercent;

	public List<GameObject> scenNexusObjects = new List<GameObject>();
  

    // popups for scenario creator.
    [Header(HEADER_CATEGORY_SETTINGS_MENU_UPLOADS)]
	public bool uploadingCustomIcon = false;
	public GameObject  messageBoxOneOption;
	public GameObject  messageBoxTwoOptions;

	[Header(HEADER_CATEGORY_ADVANCED_SETTINGS)]
	public ToggleSelector difficultyLockToggle;
	public GameObject difficultyObjects;


	//================================================================================
	// INITTIALISE
	//================================================================================
	public override void Initialise()
	{
		base.Initialise();

		//Set months, at main game loadup its set to january
		SetMonths();
		
		//initialise the data bindings
		m_dataBindings = new List<VariableSetter>();

        // search inside the table for family of elements with "VariableSetter.cs", they will automatically be added to a list
        // this will mean that they are all linked to the one tablelist and will be enabled /disabled as a group
        for (int c = 0; c < variableTable.transform.childCount; c++)
        {
            GameObject child = variableTable.transform.GetChild(c).gameObject;

			// Inactive children are included, so bindings inside hidden sections still get
			// Initialise and callbacks.
			VariableSetter[] childRows = child.GetComponentsInChildren<VariableSetter>(true);
			for(int i = 0; i < childRows.Length;i++)
			{
				m_dataBindings.Add(childRows[i]);
			}
		}
		
		ScenarioIconSelection.Initialise(SelectIcon, OnUploadIconClicked, null);
		VictoryIconSelection.Initialise(SelectVictoryIcon, OnUploadVictoryIconClicked, null);
		
	}

    private void CheckZombieFields()
    {
        // if a custom plague has been loaded, use this instead
        Disease currentDisease = ScenarioCreatorAPI.Instance.CurrentDisease;
        bool checkZombieFields = false;
        if (currentDisease == null)
        {
            // if there are no dieases, or zombie plague is selected; use zombie stuff
            checkZombieFields = unlockedDiseaseTypes.Count == 0 || unlockedDiseaseTypes.Contains(Disease.EDiseaseType.NECROA);
        }
        else
        {
            // hide zombie section if there are custom diseases setup, and it isn't zombie
            checkZombieFields = currentDisease.diseaseType == Disease.EDiseaseType.NECROA;
        }

        for (int i = 0; i < zombiesOnly.Length; i++)
        {
            zombiesOnly[i].SetActive(checkZombieFields);
        }
    }
	//================================================================================
    // TICK STUFF
    //================================================================================

    public override void Enter()
	{
		base.Enter();
		// The lock toggle is set to its current state so its objects and callbacks are brought
		// back in line on entry.
		difficultyLockToggle.SetState(difficultyLockToggle.GetState());
        // Repositioning runs as a coroutine because it spans several frames.
        StartCoroutine(RepositionTable());
	}
    
	
	public void Update()
	{
		//shows the email warning popup when the public email input gets selected
		if (UIInput.selection != null && UIInput.selection != currentlySelectedInput)
		{
			if (!acceptPublicEmail)
			{
				currentlySelectedInput = UIInput.selection;
				
				// The public email field is found by its parent's object name in the scene.
				// Renaming that object silently turns off the warning.
				if (UIInput.selection.transform.parent.name == "01AAAAA_Public_Email")
				{
					RejectionModal.Instance.ForceShow("UI_Email_Warning _Popup_Title","UI_Email_Warning _Popup_Text", RejectEmail, "UI_Email_Warning _Popup_OK", "UI_Email_Warning _Popup_Remove");
				}
			}
		}
		
		
	} 
	
	void RejectEmail(bool isRejected)
	{	
		if(!isRejected)
		{
			acceptPublicEmail = true;
		}
		else
		{
			acceptPublicEmail = false;
			// Focus is dropped before the value is cleared, so the cleared public email is not
			// re-entered while focus is still on it. The stored metadata is blanked along with it.
			UIInput.selection = null;
			publicEmail.value = string.Empty;
			
			ScenarioCreatorAPI.Instance.SetMetaDataValue(MetaKeyType.PublicEmail, string.Empty);
		}
	}

	public override void Exit()
	{
		base.Exit();
	}
	
	/// <summary>
	/// The table is repositioned, then the tech list a frame later, then the table once more. The
	/// second pass picks up the tech list's new size.
	/// </summary>
	IEnumerator RepositionTable()
	{
		//repositions on initialise and update, if there is ever the need to reposition the table
		variableTable.Reposition();

		yield return null;
		
		customWinTechList.Reposition();

		yield return null;
		
		variableTable.Reposition();
	}

	//================================================================================
	// INITALISE DATA
	//================================================================================
	protected override void InitialiseUIFromData()
	{
		ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;

	    CheckZombieFields();

		/**
         * @breif   Set the custom win feature based on the current disease. This isn't 
         *          what is used to export the data, just initialising the UI state.
         */
		InitialiseCustomWin(ScenarioCreatorAPI.Instance.CurrentDisease);

		/**
		 * @brief	Use the default disease toggle to set the initialised state of custom diseases.
		 */
		SetDiseaseDataGroupActive(ScenarioCreatorAPI.Instance.useDefaultDisease); 

		/**
		 * @brief	If the data loaded from scenario doesnt match an array of game diseases, unlock the customisation options
		 */		
		bool bDiseaseLocks = !string.IsNullOrEmpty(data.scenPlagueType) && data.scenPlagueType != ScenarioCreatorAPI.Instance.GetDefaultPlagueTypes();
		// When scenPlagueType is unset or equals the default set, the locks stay off. Further down
		// this is overridden from the split count whenever a plague type is stored.
		SetDiseaseLockActive(bDiseaseLocks, string.Empty);
		
		//sets the button graphic for the scenario icon
		string iconName = data.scenIcon;
		if (ScenarioCreatorAPI.Instance.ExportData.HasUserDefinedIcon(iconName))
		{
			SetExportIcon(iconName, ScenarioCreatorAPI.Instance.ExportData.TryGetUserUploadedIcon(iconName));
		}
		else
		{
			//use icons within the atlas
			if (m_iconAtlas.GetSprite (iconName)!= null)
			{
				SetExportIcon (iconName, GUIUtils.GetTextureFromAtlasSprite (m_iconAtlas, iconName));
			}
			//load texture from user file
			else
			{
				SetExportIconDefault();
				if (!string.IsNullOrEmpty(iconName))
				{
					ScenarioCreatorAPI.Instance.GetLocalImageFromFile(data.filePath, iconName, SetExportIcon);					
				}
			}
		}

		//sest the button graphic for the victory condition
		string victoryIcon = data.scenEndMessageImage;
		if (ScenarioCreatorAPI.Instance.ExportData.HasUserDefinedIcon(victoryIcon))
		{
			SetVictoryIcon(victoryIcon, ScenarioCreatorAPI.Instance.ExportData.TryGetUserUploadedIcon(victoryIcon));
		}
		else
		{
			//use atlas graphics
			if (m_iconAtlas.GetSprite (victoryIcon) != null)
			{
				SetVictoryIcon (victoryIcon, GUIUtils.GetTextureFromAtlasSprite (m_iconAtlas, victoryIcon));
			}
			else
			{
				SetVictoryIconDefault();
				if (!string.IsNullOrEmpty(victoryIcon))
				{
					ScenarioCreatorAPI.Instance.GetLocalImageFromFile(data.filePath, victoryIcon, SetVictoryIcon);
				}
			}
		}

		startMonthDropdown.titleLabel.text = "January"; 
		// -1 is the sentinel for no start date. Any other value is read as DateTime ticks.
		if (data.scenStartDate != -1)
		{
			DateTime startDate = new DateTime(data.scenStartDate);
			SetDate(startDate.Day, startDate.Month, startDate.Year);
			StartDateItems.SetActive(true);
			dateToggle.SetState(true);
		}
		else
		{
			StartDateItems.SetActive(false);
			dateToggle.SetState(false);
		}

		if(!string.IsNullOrEmpty(data.scenGameWinTech)||
		    !string.IsNullOrEmpty(data.scenEndMessageTitle)||
		    !string.IsNullOrEmpty(data.scenEndMessageText)||
		    !string.IsNullOrEmpty(data.scenEndGameTagline))
		{
			customWinLockParent.GetComponent<ToggleSelector>().SetState(true);
			customWinDataParent.SetActive(true);
		}
		else
		{
			customWinLockParent.GetComponent<ToggleSelector>().SetState(false);
			customWinDataParent.SetActive(false);
		}
		
		Disease disease = ScenarioCreatorAPI.Instance.CurrentDisease;
		// The victory info panel stays visible when no disease is loaded, or when a NECROA disease
		// is loaded.
		bool useCustomData = disease != null && (disease.diseaseType != Disease.EDiseaseType.NECROA);
		victoryInfo.SetActive(!useCustomData);

		//difficulty setup
		availableDifficulties.Clear();
		if (!string.IsNullOrEmpty (data.scenDifficulty))
		{
			string [] difficulties = data.scenDifficulty.Split(',');
			for(int i =0 ; i < difficulties.Length ; i++)
			{
				if (!string.IsNullOrEmpty(difficulties[i]))
				{
					availableDifficulties.Add (difficulties[i]); 
				}
			}
			
			//toggle each difficulty
			for(int i = 0 ; i < difficultyToggles.Count; i++)
			{
				difficultyToggles[i].SetState(availableDifficulties.Contains(difficultyToggles[i].variable));
				
			}
			
			//if all four difficulties are selected, difficulties are not restricted
			if(difficulties.Length == 4)
			{
				difficultyLockToggle.SetState(false);
				SetDifficultyGroup(false, string.Empty);
			}
			else if (difficulties.Length < 4)
			{
				difficultyLockToggle.SetState(true);
				SetDifficultyGroup(true, string.Empty);
			}
		}
		
		//Icon selection
		if (!string.IsNullOrEmpty (data.scenIcon))
		{
		    ScenarioIconSelection.Selected = data.scenIcon;
		    ScenarioIconSelection.Close();
		}
		
		if(!string.IsNullOrEmpty (data.scenEndMessageImage))
		{
			VictoryIconSelection.Selected = data.scenEndMessageImage;
		}
		
		//Disease unlock stuff
		unlockedDiseaseTypes.Clear();
		if(!string.IsNullOrEmpty(data.scenPlagueType))
		{
		    string[] diseases = data.scenPlagueType.Split(',');
		    string[] eDiseaseTypes = Enum.GetNames(typeof(Disease.EDiseaseType));
		    // Restriction is assumed whenever the number of stored types differs from the number
		    // of enum names. The names themselves are not compared, so a duplicate entry can hide
		    // a missing type.
		    bool bTypeLocks = eDiseaseTypes.Length != diseases.Length;

            SetDiseaseLockActive(bTypeLocks, string.Empty);
			diseaseDropdownToggle.SetState(bTypeLocks);
			
			for (int i = 0; i < diseases.Length; i++)
			{
				// Enum.Parse throws on any name that is not an EDiseaseType member, and an empty
				// entry counts as one. The stored string therefore has to be exactly what
				// SetLockedDisease writes.
				unlockedDiseaseTypes.Add ((Disease.EDiseaseType)Enum.Parse(typeof(Disease.EDiseaseType), diseases[i]));
			}
            
       }

		else
		{
			SetDiseaseLockActive(false, string.Empty);
			diseaseDropdownToggle.SetState(false);
		}
		
		for (int i = 0; i < diseaseToggleObjects.Count; i++)
		{
			diseaseToggleObjects[i].SetState(unlockedDiseaseTypes.Contains (diseaseToggleObjects [i].buttonDiseaseType));
		}
		
		//custom country
		InitialseCustomCountry(data.scenNexus);
		
		foreach(VariableSetter var in m_dataBindings)
		{
			var.Initialise(data);
		}

		variableTable.Reposition();
	}
    //================================================================================
    // EVENT DELEGATES
    //================================================================================
    protected override void AddEventDelegates()
	{
		ScenarioIconSelection.AddDelegates();
		VictoryIconSelection.AddDelegates();

        foreach (ToggleSelector diffToggle in difficultyToggles)
		{
			diffToggle.selectionCallback = SetDifficultyState;
		}

		for (int i = 0; i < diseaseToggleObjects.Count; i++)
		{
			diseaseToggleObjects[i].AddCallback(SetLockedDisease);
		}

		SetUserInfo();
        dateToggle.selectionCallback = SetDateGroup;
		victoryToggle.selectionCallback = SetCustomWinVars;
        startCountryToggle.selectionCallback = SetStartCountryGroup;
        difficultyLockToggle.selectionCallback = SetDifficultyGroup;
        diseaseDropdownToggle.selectionCallback = SetDiseaseLockActive;

        //validate the date whenever the day or year changes
		EventDelegate.Add(startDay.onChange, CheckDate);
		EventDelegate.Add(startYear.onChange, CheckDate);
		
		EventDelegate.Add(privateEmail.onChange, ChangePrivateEmail);
		EventDelegate.Add(publicEmail.onChange, ChangePublicEmail);
		
		EventDelegate.Add(startCountryList.onSelect, OnSelectStartCountry);
		
		EventDelegate.Add(nexusInfected.onChange, SetNexusInfected);
		EventDelegate.Add(nexusDead.onChange, SetNexusDead);
		EventDelegate.Add(nexusZombie.onChange, SetNexusZombie);

		EventDelegate.Add(scenarioMultiplier.onChange, ScenarioMultiplerSetter);

		foreach(VariableSetter var in m_dataBindings)
		{
			var.AddCallbacks();
		}
	}
	
	protected override void RemoveEventDelegates()
	{
		ScenarioIconSelection.RemoveDelegates();
		VictoryIconSelection.RemoveDelegates();

		foreach (ToggleSelector diffToggle in difficultyToggles)
		{
			diffToggle.selectionCallback = null;
		}

		for (int i = 0; i < diseaseToggleObjects.Count; i++)
		{
			diseaseToggleObjects[i].RemoveCallback();
		}

		dateToggle.selectionCallback = null;
		difficultyLockToggle.selectionCallback = null;
		
		EventDelegate.Remove(startDay.onChange, CheckDate);
		EventDelegate.Remove(startYear.onChange, CheckDate);
		
		EventDelegate.Remove(privateEmail.onChange, ChangePrivateEmail);
		EventDelegate.Remove(publicEmail.onChange, ChangePublicEmail);
		
		EventDelegate.Remove(startCountryList.onSelect, OnSelectStartCountry);
		
		EventDelegate.Remove(nexusInfected.onChange, SetNexusInfected);
		EventDelegate.Remove(nexusDead.onChange, SetNexusDead);
		EventDelegate.Remove(nexusZombie.onChange, SetNexusZombie);
        
		EventDelegate.Remove(scenarioMultiplier.onChange, ScenarioMultiplerSetter);

        foreach (VariableSetter var in m_dataBindings)
		{
			var.RemoveCallbacks();
		}
		
	}
	//================================================================================
	// SET THE EMAILS
	//================================================================================
	
	//email off the bat
	void ChangePrivateEmail()
	{	
		bool isValid = IsValidEmail(privateEmail.value);
		
		//set to default
		if(isValid)
		{
			//bricfully turn off notice
			privateEmailWarning.gameObject.SetActive(false);
			ScenarioCreatorAPI.Instance.SetMetaDataValue(MetaKeyType.PrivateEmail, privateEmail.value);
			isValid = false;
		}
		
		else
		{
			// An invalid address stores an empty email rather than the typed text, so only
			// addresses that pass IsValidEmail ever reach the metadata.
			ScenarioCreatorAPI.Instance.SetMetaDataValue(MetaKeyType.PrivateEmail, string.Empty);
			
			//set warning text and reset it to a sensible value
			privateEmailWarning.gameObject.SetActive(true);
		}
		
	}
	
	//public e mail
	void ChangePublicEmail()
	{	
		bool isValid = IsValidEmail(publicEmail.value);
		
		//set to default
		if(isValid)
		{
			//bricfully turn off notice
			publicEmailWarning.gameObject.SetActive(false);
			ScenarioCreatorAPI.Instance.SetMetaDataValue(MetaKeyType.PublicEmail, publicEmail.value);
			isValid = false;
		}
		
		else
		{
			ScenarioCreatorAPI.Instance.SetMetaDataValue(MetaKeyType.PublicEmail, string.Empty);
			
			//set warning text and reset it to a sensible value
			publicEmailWarning.gameObject.SetActive(true);
		}
		
	}
	
	//================================================================================
	// SETTINGS
	//===============================================================================
	
	//maps a difficulty index to its id
	string GetDifficultyFromID( int d)
	{
		switch(d)
		{
		case 0:
			return "casual";
		case 1:
			return "normal";
		case 2:
			return "brutal";
		case 3:
			return "mega-brutal";
		default:
			return "";
		}
	}

	// Sets a multiplyer if people change the variable
	void ScenarioMultiplerSetter()
	{
		float multi;
		float.TryParse(UIInput.current.value,out multi);
		// The multiplier is clamped to the range -0.99 to 99. Unparsable text becomes 0 without
		// being written back to the field.
		if(multi<-0.99f)
		{
			multi = -0.99f;
			UIInput.current.value = multi.ToString();
		}
		else if(multi >99f)
		{
			multi = 99f;
			UIInput.current.value = multi.ToString();
		}
		ScenarioCreatorAPI.Instance.ScenarioData.scenScoreMultiplier =multi;
	}
	
	void SetToolTip()
	{
		string toolTipString =UIButton.current.transform.FindChild ("TooltipDetector").GetComponent<TooltipObject>().localisationTag;
		UITooltip.ShowText(CLocalisationManager.GetText(toolTipString,false,string.Empty));
	}

	void SetDateGroup (bool b, string v = null)
	{
		StartDateItems.SetActive(b);
		if (b)
		{
			//Year -1 meant we didnt have a start data, this was due to our saving when game is loaded first time
			CheckDate();
			startYear.gameObject.SendMessageUpwards("OnTabSelected", startYear.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// Turning the date group off stores the no-date sentinel. Turning it on re-derives the
			// date from the current fields.
			ScenarioCreatorAPI.Instance.ScenarioData.scenStartDate = -1;
		}
		variableTable.Reposition();
	}

	//start country setup crap
	void InitialseCustomCountry(string nexus)
	{
		ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;
		//check for no nexus, as there hasnt been an issue with nexa not being setup in the past, in theory all scenarios should have a nexus now
		bool nexLock = !string.IsNullOrEmpty(nexus);
		
		//Needs to be set here, initialise the countries based on there being a nexus or not
		SetCountries();
		startCountryToggle.SetState(nexLock);
		countryToggleManager.SetObjectState(startCountryItems, nexLock);
		
		if (nexLock)
		{
			nexusInfected.value = ValueToPercentage(ScenarioCreatorAPI.Instance.ScenarioData.scenNexusPopInfected).ToString();
			nexusDead.value = ValueToPercentage(ScenarioCreatorAPI.Instance.ScenarioData.scenNexusPopDead).ToString();
			nexusZombie.value = ValueToPercentage(ScenarioCreatorAPI.Instance.ScenarioData.scenNexusPopZombie).ToString();
		}

		else
		{
			data.scenNexusPopInfected = 0;
			data.scenNexusPopDead = 0;
			data.scenNexusPopZombie = 0;
			nexusInfected.value = "0";
			nexusDead.value = "0";
			nexusZombie.value = "0";
		}
	}
	
	//start country group
	void SetStartCountryGroup(bool b, string v = null)
	{
		ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;
		
		if (b)
		{
			SetCountries();
			countryListSetter.SetState(data.scenNexus);
		}
		
		countryToggleManager.SetObjectState(startCountryItems,b);

		if (!b)
		{
			// Switching the start country off clears the nexus selection and all three population
			// counts.
			countryListSetter.SetState(string.Empty);
			data.scenNexusPopInfected = 0;
			nexusInfected.value = data.scenNexusPopInfected.ToString();
			
			data.scenNexusPopDead = 0;
			nexusDead.value = data.scenNexusPopDead.ToString();
			
			data.scenNexusPopZombie = 0;
			nexusZombie.value = data.scenNexusPopZombie.ToString();
		}

		variableTable.Reposition();
	}
	
	/// <summary>
	/// @brief	Called by the main toggle for custom disease controls. Resets the display state of the custom disease options.
	/// </summary>
	public void SetDiseaseDataGroupActive(bool b)
	{
		if (b)
		{
			ResetDiseaseLocks();
		}
		
		diseaseToggleManager.SetObjectState(diseaseLockedText,!b);
		diseaseToggleManager.SetObjectState(diseaseLockParent,b);

		variableTable.Reposition();
	    CheckZombieFields();
	}

	public void SetDiseaseLockActive(bool b, string v)
	{
		
		if (!b)
		{
			ResetDiseaseLocks();
			if(ScenarioCreatorAPI.Instance.useDefaultDisease)
			{
                ScenarioCreatorAPI.Instance.ResetDiseaseTypes();
			}
		}
		diseaseDropdownParent.SetActive(b);

		variableTable.Reposition();
	    CheckZombieFields();
	}
	//full reset of locked disease values
	void ResetDiseaseLocks()
	{
		unlockedDiseaseTypes.Clear();

		//done first so initialising doesnt have subfunctions looping all the way through it
		for (int i = 0; i < diseaseToggleObjects.Count; i++)
		{
			// Callbacks are detached before SetState so that forcing every toggle on does not call
			// SetLockedDisease once per button. That call would rewrite scenPlagueType and refresh
			// the sidebar each time.
			diseaseToggleObjects[i].RemoveCallback();
			diseaseToggleObjects[i].SetState(true);
			
			unlockedDiseaseTypes.Add(diseaseToggleObjects[i].buttonDiseaseType);
		}
		
		if (gameObject.activeInHierarchy)
		{
			// Callbacks are reattached one frame later, once the toggles have settled. A coroutine
			// cannot start on an inactive object, so while the screen is hidden the callbacks stay
			// detached until AddEventDelegates runs again.
			StartCoroutine(SetDiseaseToggleCallbacks());
		}
	}
	
	//set the disease callback after buttons have initialised
	IEnumerator SetDiseaseToggleCallbacks()
	{
		yield return null;
		for (int i = 0; i < diseaseToggleObjects.Count; i++)
		{
			diseaseToggleObjects[i].AddCallback(SetLockedDisease);
		}
	}
	
	//this is where the value2 difficulty string lives
	void SetDifficultyState(bool b, string v)
	{
		if(string.IsNullOrEmpty(v))
		{
			return;
		}
		
		if(b)
		{
			availableDifficulties.Add (v);
		}
		else
		{
			availableDifficulties.Remove (v);
		}
		
		string difficulties = string.Empty;
		
		int count = 0;
		foreach(string difficulty in availableDifficulties)
		{
			if (string.IsNullOrEmpty(difficulty))
				continue;
			// This rebuilds the comma-joined list that InitialiseUIFromData splits on ','. Ids
			// must never contain a comma. HashSet order means the stored order can change between
			// edits.
			difficulties+=(((count>0)? "," : string.Empty)+ difficulty);
			count++;
		}
		
		ScenarioCreatorAPI.Instance.ScenarioData.scenDifficulty = difficulties;
	}
	
	void SetDifficultyGroup(bool b, string s)
	{	
		
		difficultyToggleManager.SetObjectState(difficultyObjects,b);
		
		if (!b)
		{
			ScenarioCreatorAPI.Instance.ScenarioData.scenDifficulty = string.Empty;
			availableDifficulties.Clear ();
		}
		else
		{
			availableDifficulties.Clear ();
			//toggle each difficulty
			foreach(ToggleSelector difficulty in difficultyToggles)
			{
				if(difficulty.GetState())
				{
					availableDifficulties.Add (difficulty.variable);
				}
			}
			
			string difficulties = string.Empty;

			int count = 0;

			foreach(string difficulty in availableDifficulties)
			{
				if (string.IsNullOrEmpty(difficulty))
					continue;
				difficulties+=(((count>0)? "," : string.Empty)+ difficulty);
				count++;
			}

			ScenarioCreatorAPI.Instance.ScenarioData.scenDifficulty = difficulties;
		}
		
		variableTable.repositionNow = true;
	}

	#region customWinLogic

	/**
     * @brief   Called by InitialiseUIFromData to initialise the dependant data
     *          constructed on base tech.
     */
	public void InitialiseCustomWin(Disease d)
	{
		// Only non-NECROA diseases offer custom win techs. For NECROA, or when no disease is
		// loaded, the victory icon is reset to the default.
		bool bSetFields = d != null && (d.diseaseType != Disease.EDiseaseType.NECROA);
		//add the dependant technology list
		customWinTechList.Clear();
		if (bSetFields)
		{
			for (int tech = 0; tech < d.technologies.Count; tech++)
			{
				customWinTechList.AddElement(d.technologies[tech].name, true,d.technologies[tech].id,true,false);
			}
		}

		ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;
		
		//Used for the loading in of win / lose information only - this doesnt symbolise anything really
		if(!string.IsNullOrEmpty(data.scenGameWinTech)||
		   !string.IsNullOrEmpty(data.scenEndMessageTitle)||
		   !string.IsNullOrEmpty(data.scenEndMessageText)||
		   !string.IsNullOrEmpty(data.scenEndGameTagline)||
		   !string.IsNullOrEmpty(data.scenEndMessageImage))
		{
			victoryToggle.SetState(true);
		}
		else
		{
			victoryToggle.SetState(false);
		}
		
		victoryToggleManager.SetObjectState(victoryConditionItems, bSetFields);
		victoryToggleManager.SetObjectState(customWinLockParent, bSetFields);
		victoryInfo.SetActive(!bSetFields);
		
		//reset victory gif file when changing diseases
		if(!bSetFields)
		{
			VictoryIconSelection.Selected = victoryDefaultIconTexture.name;
			VictoryIconSelection.preview.mainTexture = victoryDefaultIconTexture;
		}
		variableTable.repositionNow = true;
	}
		
	/**
	 * @brief	Called when a new disease is loaded, repopulated disease friendly fields.
	 */
	public void SetCustomWinDisease(Disease d)
	{
		customWinTechList.Clear();
        if (d != null)
		{
			for (int tech = 0; tech < d.technologies.Count; tech++)
			{
				customWinTechList.AddElement(d.technologies[tech].name, true,d.technologies[tech].id,true,false);
			}
		}

        bool bSetFields = d != null && (d.diseaseType != Disease.EDiseaseType.NECROA);
        SetCustomWinGroup(bSetFields);
	}
	
	/**
     * @breif   Controls setting the UI elements available to the user.
     */
	public void SetCustomWinGroup(bool active)
	{
		if(!active)
		{
			// Deactivating the group also clears every custom win input and the victory icon.
			SetCustomWinVars(false);
		}
			
		victoryToggleManager.SetObjectState(customWinLockParent, active);
		victoryInfo.SetActive(!active);
		variableTable.Reposition();
	}
	
	/**
     * @breif   In the scope of the ScenarioCreatorAPI, this doesn't 
     *          not have a meaning, what we need technically is a toggle that 
     *          checks if the data was loaded in correctly - this is useful to 
     *          set the toggles default settings.
     */
	void SetCustomWinVars(bool b, string v = null)
	{
		victoryToggleManager.SetObjectState(victoryConditionItems, b);
		if(!b)
		{
			VictoryIconSelection.Selected = victoryDefaultIconTexture.name;
			VictoryIconSelection.preview.mainTexture = victoryDefaultIconTexture;

			foreach(VariableSetter var in customWinInputs)
			{
				var.SetState(string.Empty);
			}
		}

		// The coroutine is guarded because StartCoroutine fails on an inactive object.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(RepositionTable());
		}
	}
	#endregion

	//================================================================================
	// NEXUS SETUP
	//================================================================================

	//the update only works as these values were in percentage, these values can change on the fly
	void SetNexusInfected()
	{
		int value;
		// TryParse leaves value at 0 on empty or non-numeric text, so clearing the field writes 0
		// back into it. Negative numbers are not clamped here.
		int.TryParse(UIInput.current.value, out value);
		
		infectedPercent = value;


		if(value > 100)
		{
			// A value over 100 is clamped to whatever share dead and zombie leave, so the three
			// fields together never go past 100. For example, with dead at 30 and zombie at 20,
			// typing 150 becomes 50.
			infectedPercent = 100 - (deadPercent + zombiePercent);
			UIInput.current.value = infectedPercent.ToString();
		}

		else if (value > 100 - (deadPercent + zombiePercent))
		{
			infectedPercent = 100 - (deadPercent + zombiePercent);
			UIInput.current.value = infectedPercent.ToString();
		}
		
		else
		{
			UIInput.current.value = infectedPercent.ToString();
		}
		
		
		// This step needs scenNexus to name a country in ScenarioCreatorAPI.Countries. Otherwise
		// the percentages stay in the fields, but no population counts are written.
		PercentageToValue();
	}
	
	void SetNexusDead()
	{
		int value;
		int.TryParse(UIInput.current.value, out value);
		
		deadPercent = value;

		if(value > 100)
		{
			// This mirrors SetNexusInfected: dead is capped at 100 minus infected and zombie, so
			// with infected at 60 and zombie at 10, dead can be at most 30.
			deadPercent = 100 - (infectedPercent + zombiePercent);
			UIInput.current.value = deadPercent.ToString();
		}
		
		else if (value > 100 - (infectedPercent + zombiePercent))
		{
			deadPercent = 100 - (infectedPercent + zombiePercent);
			UIInput.current.value = deadPercent.ToString();
		}
		
		else
		{
			UIInput.current.value = deadPercent.ToString();
		}
		
		PercentageToValue();
	}
	
	void SetNexusZombie()
	{
		int value;
		int.TryParse(UIInput.current.value, out value);
		
		zombiePercent = value;
		
		if(value > 100)
		{
			// This mirrors the other two setters: zombie is capped at 100 minus dead and infected.
			zombiePercent = 100 - (deadPercent + infectedPercent);
			UIInput.current.value = zombiePercent.ToString();
		}
		
		else if (value > 100- (deadPercent + infectedPercent))
		{
			zombiePercent = 100 - (deadPercent + infectedPercent);
			UIInput.current.value = zombiePercent.ToString();
		}
		
		else
		{
			UIInput.current.value = zombiePercent.ToString();
		}
		PercentageToValue();
	}
	
	void PercentageToValue()
	{
		//find the nexus country
		int index = ScenarioCreatorAPI.Instance.Countries.FindIndex( g => g.id == ScenarioCreatorAPI.Instance.ScenarioData.scenNexus);
		
		if(index == -1)
			return;
		
		Country c = ScenarioCreatorAPI.Instance.Countries[index];
		// Integer division happens before the multiply, so the population is truncated to a whole
		// hundred first: 12,345,678 people at 10% gives 123,456 * 10 = 1,234,560, not 1,234,567.
		// The three stored counts are absolute people, not percentages.
		ScenarioCreatorAPI.Instance.ScenarioData.scenNexusPopDead = ((c.originalPopulation /100)*deadPercent);
		ScenarioCreatorAPI.Instance.ScenarioData.scenNexusPopInfected = ((c.originalPopulation /100)*infectedPercent);
		ScenarioCreatorAPI.Instance.ScenarioData.scenNexusPopZombie = ((c.originalPopulation /100)*zombiePercent);
	}
	
	int ValueToPercentage(long value)
	{
		//find the nexus country
		int index = ScenarioCreatorAPI.Instance.Countries.FindIndex( g => g.id == ScenarioCreatorAPI.Instance.ScenarioData.scenNexus);
		
		if(index == -1)
			return 0;
		
		Country c = ScenarioCreatorAPI.Instance.Countries[index];
		
		float valueConvert = (float)value;
		// This is the inverse of PercentageToValue, rounded to the nearest whole percent:
		// 1,234,560 of 12,345,678 comes out as 10. When the nexus id matches no country, the field
		// shows 0.
		int percent = Mathf.RoundToInt((float)((valueConvert / c.originalPopulation)*100));
		return percent;
		
	}
	
	//this sets an internal string so the main xml will be the only thing to be changed, this will just hang around until we need it.
	void SelectStartCountryByName(string cname= null)
	{
		Debug.Log ("SEELCT START COUNTRY: "+cname);
		ScenarioCreatorAPI.Instance.ScenarioData.scenNexus =cname;
	}
	
	void OnSelectStartCountry()
	{
		SelectStartCountryByName(UIDropdownPopupList.current.Value);
	}

	public void SetLockedDisease(Disease.EDiseaseType diseaseType, bool bDiseaseEnabled)
	{
		if (bDiseaseEnabled != unlockedDiseaseTypes.Contains(diseaseType))
		{
			if (bDiseaseEnabled)
			{
				unlockedDiseaseTypes.Add(diseaseType);
			}
			else
			{
				unlockedDiseaseTypes.Remove(diseaseType);
			}
		}
		
		string disease = string.Empty;
		
		int count = 0;
		foreach( Disease.EDiseaseType diseases in unlockedDiseaseTypes)
		{
			// Enum values append their member name, so the result round-trips through Enum.Parse
			// in InitialiseUIFromData. The order follows HashSet enumeration, not enum order.
			disease+=(((count>0)? "," : string.Empty)+ diseases);
			count++;
		}
		
		Debug.Log ("SETTING LOCKED DISEASE: "+ disease);
		
		ScenarioCreatorAPI.Instance.ScenarioData.scenPlagueType = disease;

		CheckZombieFields();
        CSideBar.instance.SetGovernmentSections();
	}
	
	#region ICON_STUFF
	void ClearIcon( GameObject go)
	{
		SetExportIconDefault();
	}
	
	// Updates the selected icon
	void SelectIcon()
	{
		//only get the selected one as, we are assuming everything will be turned off at game update as we are using the same exclusion radio button selector as tabs.
		//previously this was the scenario tabs for the main screen
		
		if (!UIToggle.current.value)
			return;

		if (uploadingCustomIcon)
			return;
		
		// Use images from rescaling atlas instead of pre loading PNGs
		string spriteName = UIToggle.current.transform.FindChild ("Scenario_Icon_Picture_ON").GetComponent<UISprite>().spriteName;
		SetExportIcon (spriteName, GUIUtils.GetTextureFromAtlasSprite (m_iconAtlas, spriteName));
	}

	void SelectVictoryIcon()
	{
		//only get the selected one as, we are assuming everything will be turned off at game update as we are using the same exclusion radio button selector as tabs.
		//previously this was the scenario tabs for the main screen
		
		if (!UIToggle.current.value)
			return;
		
		if (uploadingCustomIcon)
			return;
		
		// Use images from rescaling atlas instead of pre loading PNGs
		string spriteName = UIToggle.current.transform.FindChild ("Scenario_Icon_Picture_ON").GetComponent<UISprite>().spriteName;
		SetVictoryIcon (spriteName, GUIUtils.GetTextureFromAtlasSprite (m_iconAtlas, spriteName));
	}
	#endregion //IMAGE ICON STUFF

	//USER INFO
	void SetUserInfo()
	{
		//set the custom data
		CreatorName.text = Steamworks.SteamFriends.GetPersonaName();
		
		VersionNumber.text = "Version " + ScenarioCreatorAPI.m_VersionNumber;
		
		if(ScenarioCreatorAPI.Instance.ScenarioData.scenVersion== null)
		{
			// The version is stamped only the first time. Once set, the stored version is shown
			// instead of the current one.
			ScenarioCreatorAPI.Instance.ScenarioData.scenVersion = ScenarioCreatorAPI.m_VersionNumber.ToString();
		}
		else
		{
			VersionNumber.text = ScenarioCreatorAPI.Instance.ScenarioData.scenVersion;
		}
		
		//Creation Time Stamp
		if(ScenarioCreatorAPI.Instance.ScenarioData.scenCreatedDate== null)
		{
			CreationDay.text = DateTime.Today.Day.ToString();
			// CGameManager.Months is indexed by month number 1..12, so index 0 is never used here.
			CreationMonth.text = CGameManager.instance.Months[DateTime.Today.Month];
			CreationYear.text = DateTime.Today.Year.ToString();
			// Dates are stored as "day.month.year" with a numeric month, for example 5.3.2024. The
			// parse below relies on that '.' layout.
			ScenarioCreatorAPI.Instance.ScenarioData.scenCreatedDate = CreationDay.text +"."+DateTime.Today.Month+"."+CreationYear.text;
		}
		
		//Load Globals
		else
		{
			string[] d = ScenarioCreatorAPI.Instance.ScenarioData.scenCreatedDate.Split('.');
			if( d.Length >= 3)
			{
				// int.Parse throws if any of the first three parts is not numeric.
				string m = SetDateUserInfo(int.Parse(d[0]), int.Parse(d[1]),int.Parse(d[2]));
				CreationDay.text = d[0];
				CreationMonth.text = m;
				CreationYear.text = d[2];
			}
		}
		
		//Modify Time Stamp
		ModifiedDay.text = DateTime.Today.Day.ToString();
		ModifiedMonth.text = CGameManager.instance.Months[DateTime.Today.Month];
		ModifiedYear.text = DateTime.Today.Year.ToString();
		ScenarioCreatorAPI.Instance.ScenarioData.scenEditedDate = ModifiedDay.text +"."+DateTime.Today.Month+"."+ModifiedYear.text;
		
	}

	//scenario set up 
	#region scenarioSetup

	public string SetDate(int day, int month, int year)
	{
		startDayLabel.text = day.ToString ();
		startYear.label.text = year.ToString ();
		
		string monthString = string.Empty;
		switch(month)
		{
		case 1:
			monthString = "January";
			break;
		case 2:
			monthString = "February";
			break;
		case 3:
			monthString = "March";
			break;
		case 4:
			monthString = "April";
			break;
		case 5:
			monthString = "May";
			break;
		case 6:
			monthString = "June";
			break;
		case 7:
			monthString = "July";
			break;
		case 8:
			monthString = "August";
			break;
		case 9:
			monthString = "September";
			break;
		case 10:
			monthString = "October";
			break;
		case 11:
			monthString = "November";
			break;
		case 12:
			monthString = "December";
			break;
		default:
			Debug.Log ("Invalid Month");
			return null;
		}
		
		startMonthDropdown.SetByValue(monthString);
		return monthString;
	}

	//DATE TIME
	public string SetDateUserInfo(int day, int month, int year)
	{
		
		string monthString = string.Empty;
		switch(month)
		{
		case 1:
			monthString = "January";
			break;
		case 2:
			monthString = "February";
			break;
		case 3:
			monthString = "March";
			break;
		case 4:
			monthString = "April";
			break;
		case 5:
			monthString = "May";
			break;
		case 6:
			monthString = "June";
			break;
		case 7:
			monthString = "July";
			break;
		case 8:
			monthString = "August";
			break;
		case 9:
			monthString = "September";
			break;
		case 10:
			monthString = "October";
			break;
		case 11:
			monthString = "November";
			break;
		case 12:
			monthString = "December";
			break;
		default:
			Debug.Log ("Invalid Month");
			return null;
		}
		return monthString;
	}
	
	
	public void CheckDate()
	{
		string currentMonth = startMonth.GetComponentInChildren<UILabel>().text;

		int daysInMonth = 0;
		int intMonth = 1;
		
		//set the days in the month values
		switch (currentMonth)
		{
		case "January":
			intMonth = 1;
			break;
		case "February":
			intMonth = 2;
			break;
		case "March":
			intMonth = 3;
			break;
		case "April":
			intMonth = 4;
			break;
		case "May":
			intMonth = 5;
			break;
		case "June":
			intMonth = 6;
			break;
		case "July":
			intMonth = 7;
			break;
		case "August":
			intMonth = 8;
			break;
		case "September":
			intMonth = 9;
			break;
		case "October":
			intMonth = 10;
			break;
		case "November":
			intMonth = 11;
			break;
		case "December":
			intMonth = 12;
			break;
		default:
			// A month label that is not an English month name clears the start date.
			ScenarioCreatorAPI.Instance.ScenarioData.scenStartDate = -1;
			
			
			Debug.Log ("Invalid Month");
			return;
		}
		
		
		int yearValue;
		if (!int.TryParse(startYear.label.text, out yearValue))
		{
			ScenarioCreatorAPI.Instance.ScenarioData.scenStartDate = -1;
			return;
		}
		
		// The year is clamped to 1..9000, which keeps it inside DateTime's valid 1..9999 range.
		if (yearValue < 1)
		{
			yearValue = 1;
			startYear.value = "1";
		}
		
		else if (yearValue > 9000)
		{
			yearValue = 9000;
			startYear.value = "9000";
		}
		
		
		GameYear = yearValue;
		
		if (currentMonth == "April" || currentMonth == "June" || currentMonth == "September" || currentMonth == "November")
		{
			daysInMonth = 30;
		}
		
		else if(currentMonth == "February")
		{
			// February's length depends on the clamped year: 2024 gives 29 days, 2023 gives 28.
			daysInMonth = System.DateTime.IsLeapYear(GameYear) ? 29 : 28;
		}
		
		else
		{
			daysInMonth = 31;
		}
		
		int dayValue;
		if (!int.TryParse(startDayLabel.text,out dayValue))
			
		{
			// If the day text cannot be parsed, the method returns without touching scenStartDate,
			// so the previous start date stays stored.
			dayValue = daysInMonth;
			return;
		}
		
		
		
		if (dayValue < 1)
		{
			dayValue = 1;
			startDay.value = "1";
		}
		
		else if(dayValue >daysInMonth)
		{
			dayValue = daysInMonth;
			startDay.value = daysInMonth.ToString();
		}
		
		else
		{
			startDay.value = dayValue.ToString();
		}
		
		startDayLabel.text =  startDay.value;
		
		DateTime date = new DateTime(GameYear, intMonth, dayValue );
		// The date is stored as DateTime ticks, which InitialiseUIFromData turns back with new
		// DateTime(ticks). A value of -1 means no start date.
		ScenarioCreatorAPI.Instance.ScenarioData.scenStartDate = date.Ticks;
		
	}
	
	void SetCountries()
	{
		startCountryList.Clear();
		startCountryList.ignoreAutoTranslateError = true;
		startCountryList.titleLabelTranslate.ignoreErrors = true;
		
		List<Country> countries = ScenarioCreatorAPI.Instance.Countries;
		List<string> countryIDs   = new List<string> ();
		List<string> countryNames = new List<string> ();
		
		for (int i = 0 ; i <countries.Count; i++)
		{
			Country c = countries[i];
			countryIDs.Add(c.id);
			countryNames.Add(c.name);
		}
		
		startCountryList.AddListElements(string.Empty, countryNames, countryIDs, true, false);
	}
	
	void SetMonths()
	{
		List<string> months = new List<string>()
		{
			"January",
			"February",
			"March",
			"April",
			"May",
			"June",
			"July",
			"August",
			"September",
			"October",
			"November",
			"December"
		};
		
		monthsList.AddListElements(null, months, null, false, true);
	}
	
	#endregion // SCENARIO SETUP
	

	// =============================================================
	// FILE BROWSER
	// =============================================================
	// ICON
	void OnUploadIconClicked()
	{
		//Disable input until file is selected or cancelled
		BlockerModal.Instance.Show();

		UniFileBrowser.use.SetFileExtensions(new string[]{".png"});
		
		UniFileBrowser.use.SendWindowCloseMessage(() =>
		{
			BlockerModal.Instance.Hide();
        });
		
		UniFileBrowser.use.OpenFileWindow((string pathToFile) =>
		{
			BlockerModal.Instance.Hide();

			PNGLoader.instance.LocalLoadPNG(System.IO.Path.GetFileName(pathToFile), System.IO.Path.GetDirectoryName(pathToFile), SetExportIcon,  Defaults.SCENARIO_ICON_TEXTURE_SIZE,  Defaults.SCENARIO_ICON_TEXTURE_SIZE, TextureFormat.ARGB32);
		});


		uploadingCustomIcon = true;
		// The flag is raised around the assignment so that SelectIcon returns early if the
		// deselection fires its toggle callback. Otherwise an atlas sprite would overwrite the
		// icon before the upload finishes.
		ScenarioIconSelection.Selected = null;
		uploadingCustomIcon = false;
	}
	
	// VICTORY
	void OnUploadVictoryIconClicked()
	{
		BlockerModal.Instance.Show();

		UniFileBrowser.use.SetFileExtensions(new string[]{".png"});
		
		UniFileBrowser.use.SendWindowCloseMessage(() =>
		{
			BlockerModal.Instance.Hide();
		});

		UniFileBrowser.use.OpenFileWindow((string pathToFile) =>
		{
			BlockerModal.Instance.Hide();

			PNGLoader.instance.LocalLoadPNG(System.IO.Path.GetFileName(pathToFile), System.IO.Path.GetDirectoryName(pathToFile), SetVictoryIcon,  Defaults.SCENARIO_ICON_TEXTURE_SIZE,  Defaults.SCENARIO_ICON_TEXTURE_SIZE, TextureFormat.ARGB32);
		});
		
		
		uploadingCustomIcon = true;
		// This uses the same guard as OnUploadIconClicked, here against SelectVictoryIcon.
		VictoryIconSelection.Selected = null;
		uploadingCustomIcon = false;
	}
	// =============================================================
	//Custom Disease 
	//tween stuff i guess
	public void TriggerWorldTween()
	{
		bWorldTweenOpen = !bWorldTweenOpen;
	}

	public void TriggerDiseaseTween()
	{
		bDiseaseTweenOpen = !bDiseaseTweenOpen;
	}

    //Image stuff
    void SetVictoryIcon(string texName, Texture2D tex)
	{
		// A null texture leaves the current victory icon as it is, without any warning.
		if ( tex == null )
			return;
		
		//Destory previous one if a user had uploaded it
		TryRemoveExistingIcon(ScenarioCreatorAPI.Instance.ScenarioData.scenEndMessageImage);
		
		//Set new one
		VictoryIconSelection.preview.mainTexture = tex;
		ScenarioCreatorAPI.Instance.ScenarioData.scenEndMessageImage = texName;
		ScenarioCreatorAPI.Instance.ExportData.AddUserUploadedIcon(texName, tex);
	}
	
	void SetVictoryIconDefault()
	{
		//Destory previous one if a user had uploaded it
		TryRemoveExistingIcon(ScenarioCreatorAPI.Instance.ScenarioData.scenEndMessageImage);
		
		VictoryIconSelection.preview.mainTexture = victoryDefaultIconTexture;
		ScenarioCreatorAPI.Instance.ScenarioData.scenEndMessageImage = "";
	}
	
	void SetExportIcon(string texName, Texture2D tex)
	{
		if (tex == null)
		{
			ErrorModal.Instance.ForceShow("UI_Icon_Warning_Title", "UI_Custom_Scenario_Icon_Warning", "UI_OK");
			return;
		}
		
		//Destory previous one if a user had uploaded it
		TryRemoveExistingIcon(ScenarioCreatorAPI.Instance.ScenarioData.scenIcon);
		
		//Set new one
		ScenarioIconSelection.preview.mainTexture = tex;
		ScenarioCreatorAPI.Instance.ScenarioData.scenIcon = texName;
		ScenarioCreatorAPI.Instance.ExportData.AddUserUploadedIcon(texName, tex);
	}

	void SetExportIconDefault()
	{
		// Any previously uploaded icon is removed first. Then the default texture is registered
		// under "scenario_DEFAULT" so the export always has an icon.
		TryRemoveExistingIcon(ScenarioCreatorAPI.Instance.ScenarioData.scenIcon);
		
		ScenarioIconSelection.preview.mainTexture = defaultIconTexture;
		ScenarioCreatorAPI.Instance.ScenarioData.scenIcon = "scenario_DEFAULT";
		ScenarioCreatorAPI.Instance.ExportData.AddUserUploadedIcon("scenario_DEFAULT", defaultIconTexture);
	}
	
	void TryRemoveExistingIcon(string prevIcon)
	{
		//Destory previous one if a user had uploaded it
		if (ScenarioCreatorAPI.Instance.ExportData.HasUserDefinedIcon(prevIcon))
		{
			ScenarioCreatorAPI.Instance.ExportData.RemoveUserUploadedIcon(prevIcon);
		}
	}

	//CALLED BY A MESSAGE BOX ON THE MENU LOAD SCREEN
	void DestoryMessageBox()
	{
		// This destroys the button's grandparent, so it relies on the message box layout holding
		// the button two levels down.
		Destroy(UIButton.current.transform.parent.parent.gameObject);
	}
	
	//REGEX, USED TO CHECK IF THE STRING OF GIVEN TO A GAME OBJECT IS AN ACTUAL EMAIL
	static bool IsValidEmail(string email)
	{
		// Letters match in either case, and the top-level domain is limited to
		// 2 to 4 letters. The second pattern adds length limits: 1 to 64 characters before '@', 4
		// to 64 after it, and 6 to 100 in total.
		return (System.Text.RegularExpressions.Regex.IsMatch(email, @"\A[a-z0-9]+([-._][a-z0-9]+)*@([a-z0-9]+(-[a-z0-9]+)*\.)+[a-z]{2,4}\z", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
		        && System.Text.RegularExpressions.Regex.IsMatch(email, @"^(?=.{1,64}@.{4,64}$)(?=.{6,100}$).*"));

	}
}
