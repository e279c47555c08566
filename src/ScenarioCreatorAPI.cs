using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using BravoVel.UGC;

public class ScenarioCreatorAPI
{
	public delegate void OnScenarioPublished(bool userNeedsToAcceptWorkshopLegalAgreement);
	public delegate void VoidDelegate();
	
	/// <summary>
	/// Created and initialised with the scenario data path by the constructor; every workshop call
	/// in this class goes through it. Its query-completion fields hold one delegate each, and
	/// several methods here assign them, so the latest assignment decides which code runs when a
	/// query finishes.
	/// </summary>
	public SteamUGCHandler steamUGCHandler;
	private static ScenarioCreatorAPI m_instance;
	
	/// <summary>
	/// LocalImport invokes this only after every section, the publish record, the metadata and the
	/// image counters have been loaded, so a handler sees the complete scenario.
	/// </summary>
	public VoidDelegate onScenarioLoaded = null;
	public VoidDelegate onScenarioUpdated = null;
	public VoidDelegate onScenarioDeleted = null;
	/// <summary>
	/// RemoteDelete invokes this directly when the file has no export data or no publish ID, so it
	/// must be assigned before RemoteDelete is called.
	/// </summary>
	public VoidDelegate onScenarioPublishFailed = null;
	public OnScenarioPublished onScenarioPublished = null;
	/// <summary>
	/// RemotePublishAndUpdate copies this onto the handler just before it creates or updates an
	/// item, so it must be set before that call to have any effect.
	/// </summary>
	public SteamUGCHandler.OnUGCWorkshopLegalAgreement onUGCWorkshopLegalAgreement;
	
	/// <summary>
	/// The upload fields are written by RemotePublishAndUpdate and the other Remote methods, then
	/// read by completion delegates and by the server coroutines, which run frames later.
	/// uploadedFilename is a bare folder name that is appended straight onto GetScenarioDataPath.
	/// </summary>
	private string uploadedFilename  = null;
	private string uploadediconFilename = null;
	private ExportData uploadedExport = null;
	private PublishData uploadedPublish = null;
	private ScenarioInformation uploadedInfo = null;
	private VisibilityStatus uploadedVisibility = VisibilityStatus.None;
	
	private GameObject coroutineHelper;
	
	/// <summary>
	/// PublishFileProgressUpdate fills this with the file percentage and a flag that says whether
	/// the progress refers to the preview image.
	/// </summary>
	public delegate void OnPublishFileProgressUpdate(double percentPublished, bool isPreview);
	public OnPublishFileProgressUpdate onPublishFileProgressUpdate = null;
	
	/// <summary>
	/// A copy of the country list taken from the shipped world by LoadDefaultData, used only by
	/// GetDefaultCountry; m_countries is the list being edited.
	/// </summary>
	private List<Country> defaultCountries;
	/// <summary>
	/// Key/value metadata stored next to each scenario folder as "&lt;name&gt;_metadata.txt" and
	/// sent as the workshop item's metadata on publish. LocalMetaDataImport replaces it and sets it
	/// to null when that file is absent, so readers other than the MetaData getter must cope with
	/// null.
	/// </summary>
	private IDictionary<MetaKeyType, string> m_metaData;
	
	public bool scenarioCreated = false;

	//These are used to see if the scenario data has changed so we can ask the user to save before any important navigation changes.
	private ScenarioInformation m_ScenarioData_clone;
	
	/// <summary>
	/// Null after ClearScenarioInformation until LoadDefaults, LocalImport or LocalForceImport
	/// assigns a new object; most of the editing methods dereference it without a check.
	/// </summary>
	private ScenarioInformation m_ScenarioData;
	private Disease m_selectedDisease;
	/// <summary>
	/// Mirrors publish.txt of the scenario named by currentlyEditingScenarioFileName;
	/// LocalSavePublish replaces it whenever it saves that same file, which keeps memory and disk
	/// in step.
	/// </summary>
	private PublishData m_publishData;
	private List<Country> m_countries;
	private List<GameEvent> m_events;
	private List<TravelRoute> m_selectedAirRoutes;
	/// <summary>
	/// Every sea route present when InitialiseDefaultSeaRoutes last ran; InitialiseSelectedRoutes
	/// produces exactly one selected sea route for each of these, in this order.
	/// </summary>
	private List<TravelRoute> m_defaultSeaRoutes;
	private List<TravelRoute> m_selectedSeaRoutes;
	private ExportData m_exportData;
	private IDictionary<EAbilityType, ActiveAbility> m_activeAbilities;
	/// <summary>
	/// A bare folder name, with no path. It is set by LocalSaveExport, CheckScenarioPathExists and
	/// a successful LocalLoadCompressed, and cleared by LoadDefaults and by LocalDelete of the same
	/// name. LocalSaveExport compares against it to decide whether the publish record starts fresh.
	/// </summary>
	public string currentlyEditingScenarioFileName;
	
	/// <summary>
	/// The handler is initialised before any data is loaded; event categories and defaults follow.
	/// Passing false keeps LoadDefaultData from writing the reformatted variable file. The
	/// per-scenario fields stay null until LoadDefaults or LocalImport runs.
	/// </summary>
	private ScenarioCreatorAPI()
	{
		steamUGCHandler = new SteamUGCHandler();
		steamUGCHandler.Initialise(GetScenarioDataPath());
		
		LoadCatagories();
		LoadDefaultData(false);
	}
	
	/// <summary>
	/// The first read builds the instance, and its constructor reads all default data from disk, so
	/// that first access pays the whole loading cost on the calling thread.
	/// </summary>
	public static ScenarioCreatorAPI Instance
    {
       get
       {
           if (m_instance == null)
           {  
               m_instance = new ScenarioCreatorAPI();
           }
           return m_instance;
       }
    }

	/// <summary>
	/// Forwards the file percentage and the preview flag only when the call reports no IO failure;
	/// failed updates are dropped without a log entry.
	/// </summary>
	private void PublishFileProgressUpdate(Steamworks.RemoteStoragePublishFileProgress_t result, bool ioFailure)
	{
		if(!ioFailure)
		{
			if(onPublishFileProgressUpdate != null)
			{
				onPublishFileProgressUpdate(result.m_dPercentFile, result.m_bPreview);
			}
		}
	}

	/// <summary>
	/// Fills the shared lookup tables from the shipped data: technologies by id and by disease
	/// type, then event variables indexed several ways. None of these collections is cleared here,
	/// so the constructor's single call is what fills them, and a second call adds to them; for
	/// example, sortedEventVariables receives every variable again.
	/// </summary>
	public void LoadDefaultData(bool doResaveEventVars)
	{
		// World.Initialise receives the three shipped world files, and the world it returns
		// replaces the fresh SPWorld passed in.
		World defaultWorld = new SPWorld();
		defaultWorld = World.Initialise(defaultWorld, null, CUtils.LoadData("World/countries"), CUtils.LoadData("World/routes"), CUtils.LoadData("World/countryorder"));

        //Load all disease type default data
        defaultCountries = new List<Country>(defaultWorld.countries);
        // Walks every disease type. A type whose data file loads as null or empty is logged and
        // skipped, so it gets no diseaseTechs entry and GetDiseaseTechs returns null for it.
        Disease.EDiseaseType[] dtypes = System.Enum.GetValues(typeof(Disease.EDiseaseType)) as Disease.EDiseaseType[];
        foreach (Disease.EDiseaseType dtype in dtypes)
        {
            // Exclude types that do not have an editable file
            string diseaseData = CUtils.LoadData("Disease/" + DataImporter.GetDiseaseFile(dtype));
            if(string.IsNullOrEmpty(diseaseData))
            {
                Debug.LogError("Empty data file for: " + dtype);
                continue;
            }
            
            // The shipped disease file is imported with the third argument set to true, the same
            // value SetNewDiseaseType and InflateDisease pass for their imports.
            Disease d = DataImporter.ImportDisease(IGame.GameType.Classic, diseaseData, true);

            List<Technology> techs = new List<Technology>();

            foreach(Technology t in d.technologies)
            {
                // allTechs keeps the first Technology seen for an id; a later disease type with
                // the same id still lists its own object in diseaseTechs, so the two tables can
                // hold different objects for one id.
                if(!allTechs.ContainsKey(t.id))
                {
                    allTechs[t.id] = t;
                }
                techs.Add(t);
            }
            diseaseTechs[dtype] = techs;
		}
		
		
		// The variable list is parsed into a dictionary keyed by variable id. Only variables with
		// include equal to 1 go on, grouped by their category text.
		string variableText = CUtils.LoadData("Game/variable_list");
		Dictionary<string, EventVariable> variables = new Dictionary<string, EventVariable>();
		DataImporter.UnserializeDataHash(variables, variableText, "variables", false);
		Dictionary<string, List<EventVariable>> variableData = new Dictionary<string, List<EventVariable>>();
		
		foreach (KeyValuePair<string, EventVariable> pair in variables) 
		{
			if (pair.Value.include == 1) 
			{
				//Special correction to follow game logic
				if (pair.Value.diseaseType=="0") {pair.Value.diseaseType=string.Empty;}

				//Fill in id value from key
				pair.Value.id = pair.Key;

				// A category's list is created on its first variable, so every list in
				// variableData has at least one entry.
				if (!variableData.ContainsKey(pair.Value.category)) 
				{
					variableData[pair.Value.category] = new List<EventVariable>();
				}
				
				variableData[pair.Value.category].Add(pair.Value);
			}
		}
		
		// Each category's list is ordered by id with a culture-sensitive string comparison before
		// it is flattened into the shared tables.
		foreach (List<EventVariable> varList in variableData.Values)
		{
			varList.Sort(VariableSort);
		}
		

		
		// Each variable is keyed as "CamelCaseID/ReflectionTarget" and, when it is tied to a
		// disease type, also as "CamelCaseID/ReflectionTarget/diseaseType". For example, a
		// variable with CamelCaseID A, target B and disease type C is stored under "A/B" and
		// "A/B/C". When two variables produce the same key, the one processed later replaces the
		// earlier one.
		foreach (List<EventVariable> varList in variableData.Values)
		{
			foreach (EventVariable var in varList)
			{
				variableDataSorted[var.CamelCaseID+"/"+var.ReflectionTarget.ToString()] = var;
				
				if(!string.IsNullOrEmpty(var.diseaseType) && var.diseaseType != "0")
				{
					variableDataSorted[var.CamelCaseID+"/"+var.ReflectionTarget.ToString()+"/"+var.diseaseType] = var;
				}
				
				sortedEventVariables.Add( var );
				
			}
		}
		
		// The full list is ordered by category first and then by id within a category, unlike the
		// per-category lists, which were ordered by id alone.
		sortedEventVariables.Sort(delegate(EventVariable a, EventVariable b)
		{
			return a.category==b.category ? a.id.CompareTo(b.id) : a.category.CompareTo(b.category);
		});
		
		// The condition, outcome and expression tables are built from variableDataSorted, so
		// disease-specific keys appear in them alongside the plain ones. A variable can be in
		// several tables when more than one of its flags equals 1.
		foreach (KeyValuePair<string, EventVariable> pair in variableDataSorted) 
		{
			
			if (pair.Value.condition == 1) 
			{
				if (pair.Value.file=="Country") 
				{
					//Vars that are seen when combining lists (if you want to limit to country only vars) - need to see them all for compiling list in visual event editor...
					variableDataCondLocal[pair.Key] = pair.Value;

				}
				else 
				{
					//Vars for global events (mostly here for save file importing...). Table is rendered from local ie seem all of these anyway.
					variableDataCondLocal[pair.Key] = pair.Value;
					// Only variables whose file is not "Country" reach the global condition table,
					// while every condition variable reaches the local one.
					variableDataCondGlobal[pair.Key] = pair.Value;
				}
			}
			
			if (pair.Value.outcome == 1) 
			{
				variableDataOutcome[pair.Key] = pair.Value;
			}
			if (pair.Value.expression == 1) 
			{
				variableDataExpression[pair.Key] = pair.Value;
			}
		}
		
		//Convert format of file for more readability
		if(doResaveEventVars)
		{
			// Writes the indexed variables, keys included, as one reformatted file inside
			// Application.dataPath; this runs only when the caller asks for it.
			string varReFormatted = DataExporter.SerializeDataHash(variableDataSorted, "variables", "id", ":");
			File.WriteAllText(Application.dataPath + "/formatted.txt", varReFormatted);
		}
		//End of variable setup.
		
	}
	
	/// <summary>
	/// Orders variables by id with culture-sensitive string comparison; used to sort each category
	/// list.
	/// </summary>
	private int VariableSort(EventVariable a, EventVariable b)
	{
		return a.id.CompareTo(b.id);
	}
	
	/// <summary>
	/// The getter creates an empty dictionary when none exists, so code that reads through MetaData
	/// never sees null, even after the setter or LocalMetaDataImport has set the field to null.
	/// </summary>
	public IDictionary<MetaKeyType, string> MetaData
	{
		get
		{
			if(m_metaData == null)
			{
				m_metaData = new Dictionary<MetaKeyType, string>();
			}
			return m_metaData;
		}
		
		set
		{
			m_metaData = value;
		}
	}
	
	/// <summary>
	/// Writes each entry as "Key:Value," followed by a newline and skips empty values and ignored
	/// keys; null or empty input gives an empty string. For example, {EventStats: "4-8 events"}
	/// becomes "EventStats:4-8 events," plus a newline. StringToMetaData splits on ',' and ':', so
	/// a value containing either character does not read back as it was written.
	/// </summary>
	public string MetaDataToString(IDictionary<MetaKeyType, string> metaData, MetaKeyType[] ignoreKeys = null)
	{
		if(metaData == null || metaData.Count == 0)
		{
			return string.Empty;
		}
		
		StringBuilder builder = new StringBuilder();
		
		foreach( KeyValuePair<MetaKeyType, string> data in metaData)
		{
			if(!(string.IsNullOrEmpty(data.Value)))
			{
				if(ignoreKeys == null || !ignoreKeys.Any(x => x == data.Key))
				{
					builder.AppendLine(data.Key + ":" + data.Value + ",");
				}
			}
		}

		return builder.ToString();
		
	}
	
	/// <summary>
	/// Reverses MetaDataToString. The text is split on ',', and each piece is split on ':'; a piece
	/// that does not yield exactly two parts is skipped, including the empty piece after the last
	/// comma. For example, "EventStats:4-8 events,\nX:y," yields two pairs, with the newline
	/// stripped from the second key before parsing. Null or empty input returns null, not an empty
	/// dictionary.
	/// </summary>
	public IDictionary<MetaKeyType, string> StringToMetaData(string metaDataStr)
	{
			
		if(string.IsNullOrEmpty(metaDataStr))
		{
			return null;
		}
		
		string[] dataArray = metaDataStr.Split(","[0]);
		
		if(dataArray.Length == 0)
		{
			return null;
		}
		
		IDictionary<MetaKeyType, string> metaData = new Dictionary<MetaKeyType, string>();
		foreach( string metaItem in dataArray)
		{
			
			string[] pairArr = metaItem.Split(":"[0]);
			if(pairArr.Length != 2) { continue; }
			
			// Enum.Parse throws for a key name that is not a MetaKeyType member, and nothing here
			// catches it, so the exception reaches LocalMetaDataImport's caller.
			MetaKeyType key = (MetaKeyType)System.Enum.Parse(typeof(MetaKeyType), pairArr[0].Replace(System.Environment.NewLine, string.Empty));
			string value = pairArr[1];
			
			metaData[key] = value;
		}
		
		return metaData;
	}
	
	/// <summary>
	/// A null or empty value removes the key instead of storing it, which keeps MetaDataToString
	/// from writing empty entries. The dictionary is created on demand, as in the MetaData getter.
	/// </summary>
	public void SetMetaDataValue(MetaKeyType metaKey, string metaValue)
	{
		if(m_metaData == null)
		{
			m_metaData = new Dictionary<MetaKeyType, string>();
		}
		
		if(!string.IsNullOrEmpty(metaValue))
		{
			m_metaData[metaKey] = metaValue;
		}
		else
		{
			if(m_metaData.ContainsKey(metaKey))
			{
				m_metaData.Remove(metaKey);
			}
		}
	}
	
	/// <summary>
	/// Reads the field directly rather than through MetaData, so it expects m_metaData to be
	/// non-null; a key that is absent returns an empty string.
	/// </summary>
	public string GetMetaDataValue(MetaKeyType metaKey)
	{
		if(m_metaData.ContainsKey(metaKey))
		{
			return m_metaData[metaKey];
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Returns null when no shipped country has the id; the country returned belongs to the default
	/// list, not to the scenario's list.
	/// </summary>
	public Country GetDefaultCountry(string cid) {
		return defaultCountries.Find(c => c.id == cid);
	}

	/// <summary>
	/// True once the file-browser component has set its static use reference.
	/// </summary>
	public bool BrowserEnabled() {
		return UniFileBrowser.use != null;
	}

    //Map of all available default techs by techID
    public Dictionary<string, Technology> allTechs = new Dictionary<string, Technology>();
    //Map of all techs by disease type
    public Dictionary<Disease.EDiseaseType, List<Technology>> diseaseTechs = new Dictionary<Disease.EDiseaseType, List<Technology>>();
    /// <summary>
    /// Returns the shipped technology for the id, or null when no disease type defines it.
    /// </summary>
    public Technology GetTemplateTech(string id)
    {
        return allTechs.ContainsKey(id) ? allTechs[id] : null;
    }

    public List<Technology> GetDiseaseTechs(Disease.EDiseaseType type)
    {
        return diseaseTechs.ContainsKey(type) ? diseaseTechs[type] : null;
    }

    /// <summary>
    /// Looks up the disease-specific entry first, and only then the general one for the scope. For
    /// example, with name A, scope B and a current disease of type C, it tries "A/B/C" and then
    /// "A/B". A null name returns null quietly, while any other name that matches neither key logs
    /// an error and returns null.
    /// </summary>
    public EventVariable GetEventVariable(string varName, string scopeName)
    {
        if (varName != null)
        {
            if (CurrentDisease != null)
            {
                string diseaseKey = varName + "/" + scopeName + "/" + CurrentDisease.diseaseType.ToString();
                if (variableDataSorted.ContainsKey(diseaseKey))
                {
                    return variableDataSorted[diseaseKey];
                }
            }

            string scopeKey = varName + "/" + scopeName;
            if (variableDataSorted.ContainsKey(scopeKey))
            {
                return variableDataSorted[scopeKey];
            }
        }

        if (!string.IsNullOrEmpty(varName))
        {
            Debug.LogError(string.Format("Could not find variable by the name of {0}.", varName + "/" + scopeName));
        }
        return null;
    }

    /// <summary>
    /// These tables are filled by LoadDefaultData and keyed as described there; the condition,
    /// outcome and expression tables are subsets of variableDataSorted.
    /// </summary>
    public List<EventVariable> sortedEventVariables = new List<EventVariable>();
    public Dictionary<string, EventVariable> variableDataSorted = new Dictionary<string, EventVariable>();
    public Dictionary<string, EventVariable> variableDataCondGlobal = new Dictionary<string, EventVariable>();
    public Dictionary<string, EventVariable> variableDataCondLocal = new Dictionary<string, EventVariable>();
    public Dictionary<string, EventVariable> variableDataOutcome = new Dictionary<string, EventVariable>();
    public Dictionary<string, EventVariable> variableDataExpression = new Dictionary<string, EventVariable>();

    /// <summary>
    /// Maps each category name to the event names listed under it in the categories data file;
    /// LoadCatagories fills it.
    /// </summary>
    public Dictionary<string, List<string>> eventCatagories = new Dictionary<string,List<string>>();
    /// <summary>
    /// The order in which FinialiseNewScenario writes categories into scenDefaultEvents.
    /// </summary>
    public List<string> eventCategoryOrder = new List<string>{ "general_narrative", "news", "tutorial", "cure", "nature", "human", "disease", "transmission", "symptom_combos" };

	/// <summary>
	/// The edited action lists per action disease type. LoadDefaults fills all five concrete types,
	/// InflateGovernmentActions replaces the ones that have saved text, and LocalExport reads them
	/// by index.
	/// </summary>
	private Dictionary<GovernmentAction.EActionDiseaseType, List<GovernmentAction>> m_governmentActions = new Dictionary<GovernmentAction.EActionDiseaseType,List<GovernmentAction>>();
	/// <summary>
	/// The shipped lists, imported separately from the same text as the edited ones, so they stay
	/// available for comparison with the edited lists.
	/// </summary>
	private Dictionary<GovernmentAction.EActionDiseaseType, List<GovernmentAction>> m_defaultActions = new Dictionary<GovernmentAction.EActionDiseaseType, List<GovernmentAction>>();
	
	/// <summary>
	/// IsCategoryAvailable rejects any category in either set, so both disabled and required
	/// categories stay out of scenDefaultEvents.
	/// </summary>
	private HashSet<string> disabledCategories = new HashSet<string>{"boost_mechanic", "narrative_specific", "scenario_specific", "achievements"};
	private HashSet<string> requiredCategories = new HashSet<string>{"essential_text", "essential_no_text"};

    /// <summary>
    /// A flag set to true means the section is not saved: LocalExport writes null text for it, and
    /// WriteDeleteFile then removes that section's file. LocalImport sets each flag from whether
    /// the section's text was found; LocalExport recomputes useDefaultAA by comparing content.
    /// </summary>
    public bool useDefaultWorld = true;
    public bool useDefaultDisease = true;
    public bool useDefaultGovernmentActions = true;
    public bool useDefaultEvents = true;
    public bool useDefaultAA = true;
	
	public static string m_mainGameVersionNumber = "1.16.7";
	public static string m_VersionNumber = "1.1.10";
	/// <summary>
	/// Base address of the scenario server; the coroutines append the request path and query string
	/// to it.
	/// </summary>
	public static string m_ElvotixScenarioServer = "https://scenarios.example/";
	
	/// <summary>
	/// Called from LocalSaveCurrent before export. When the scenario has a winning technology but
	/// no end-message image, the image is set to "cure_report"; an image that is already set is
	/// left unchanged.
	/// </summary>
	private void SupplyDefaults()
	{
		//Supplied default values for endorsed titles parameters 
		if (!string.IsNullOrEmpty(ScenarioData.scenGameWinTech) && string.IsNullOrEmpty(ScenarioData.scenEndMessageImage)) {ScenarioData.scenEndMessageImage = "cure_report";}
	}
	
	/// <summary>
	/// Shape of the JSON reply to the metadata post, parsed with Newtonsoft.Json;
	/// DoElvotixPublishAndUpdate reads only ok from it.
	/// </summary>
	public class ElvotixMetadataResponse
	{
		public bool ok;
		public int updated;
		public int created;
		public int[] createdIds;
	}
	
	/// <summary>
	/// Each line of the categories file has the form "name:category". Empty lines and lines
	/// starting with '#' are skipped, and a line with any other number of colons is skipped too.
	/// For example, "a:b" adds "a" to eventCatagories["b"], and a second "c:b" adds "c" to the same
	/// list.
	/// </summary>
	private void LoadCatagories()
	{
		string data = CUtils.LoadData("Dynamic/event_catagories");
		string[] lines = data.Split('\n');
		foreach (string line in lines) 
		{
			if(string.IsNullOrEmpty(line) || line[0] == '#')
			{
				continue;
			}
			
			string[] splitStrings = line.Split(':');
			if (splitStrings.Length == 2)
			{
				if(!eventCatagories.ContainsKey(splitStrings[1]))
				{
					eventCatagories[splitStrings[1]] = new List<string>();
				}
				
				eventCatagories[splitStrings[1]].Add(splitStrings[0]);
			}
		
		}
	}
	
	/// <summary>
	/// Resets the editor to a new scenario built wholly from shipped data, and clears the name of
	/// the file being edited, so the next save goes to a new file.
	/// </summary>
	public void LoadDefaults()
	{
		// Disposes the previous export data and resets the event screen before new objects replace
		// them.
		ClearScenarioInformation();
		
		useDefaultWorld = true;
        useDefaultDisease = true;
        useDefaultGovernmentActions = true;
        useDefaultEvents = true;
        useDefaultAA = true;

        World defaultWorld = new SPWorld();
        defaultWorld = World.Initialise(defaultWorld, null, CUtils.LoadData("World/countries"), CUtils.LoadData("World/routes"), CUtils.LoadData("World/countryorder"));
		
		m_exportData = new ExportData();
		m_ScenarioData = new ScenarioInformation();
        m_countries = defaultWorld.countries;
        m_selectedDisease = null;
        m_events = new List<GameEvent>();
        // Loads every concrete action type into both the edited and the default maps, replacing
        // lists left over from an earlier scenario.
        LoadDefaultGovActions(GovernmentAction.EActionDiseaseType.ALL);

        Disease.EDiseaseType[] dtypes = System.Enum.GetValues(typeof(Disease.EDiseaseType)) as Disease.EDiseaseType[];
        // Lists every disease type in enum order, joined by commas with no trailing comma;
        // GetDefaultPlagueTypes builds the same string.
        string tstTypes = "";
        for (int i = 0; i < dtypes.Length; ++i)
		{
            tstTypes = tstTypes + (i > 0 ? "," : "") + dtypes[i].ToString();
		}
		
        m_activeAbilities = GetDefaultActiveAbilities();
		
		currentlyEditingScenarioFileName = null;
		
        // Instance is this object, so the scenario information assigned a few lines above is the
        // one updated here.
        Instance.ScenarioData.scenPlagueType = tstTypes;
        Instance.ScenarioData.scenDifficulty = "casual,normal,brutal,mega-brutal";
		
		//Export enabled routes
		InitialiseDefaultSeaRoutes(defaultWorld.countries);
		InitialiseSelectedRoutes(defaultWorld.countries);
		
		// A new scenario starts with no publish ID and visibility None.
		m_publishData = DefaultPublishData();
	}
	
	/// <summary>
	/// Replaces every edited country with a fresh import and rebuilds the selected routes from it.
	/// m_defaultSeaRoutes is not recomputed, so any default route missing from the fresh data is
	/// added back as a new route.
	/// </summary>
	public void SetAllCountriesToDefault()
	{
		World defaultWorld = new SPWorld();
        DataImporter.ImportWorld(defaultWorld, CUtils.LoadData("World/countries"), CUtils.LoadData("World/routes"), null);
		m_countries = defaultWorld.countries;
		InitialiseSelectedRoutes(m_countries);
	}
	
	/// <summary>
	/// Swaps one country back to its shipped version and keeps the other countries as they were. An
	/// id missing from the shipped data is logged, and the method returns before anything changes.
	/// </summary>
	public void SetCountryToDefault(Country country)
	{
		World defaultWorld = new SPWorld();
		DataImporter.ImportWorld(defaultWorld, CUtils.LoadData("World/countries"), CUtils.LoadData("World/routes"), null);

		List<Country> tempList = new List<Country>();
        Country tmpCountry = null;
        for (int i = 0; i < defaultWorld.countries.Count; ++i)
        {
            if (defaultWorld.countries[i].id == country.id)
            {
                tmpCountry = defaultWorld.countries[i];
                break;
            }
        }
        if (tmpCountry == null)
        {
            Debug.LogError("Unable to reimport '" + country.id + "' - not found in country import!");
            return;
        }

        for (int i = 0; i < m_countries.Count; ++i)
        {
            if (m_countries[i].id == country.id)
            {
                tempList.Add(tmpCountry);
            }
            else
            {
                tempList.Add(m_countries[i]);
            }
        }
		
		m_countries = tempList;

		// Only the reset country's own air routes go back to the shipped ones; the routes of the
		// others stay as edited, which their countries' airRoutes do not hold.
		List<TravelRoute> airRoutes = m_selectedAirRoutes.FindAll(r => r.source.id != country.id);
		airRoutes.AddRange(tmpCountry.airRoutes);
		// Defaults and selected routes are rebuilt from the new list. InitialiseSelectedRoutes
		// replaces m_selectedAirRoutes, so the preserved list gathered above is assigned only
		// after it runs; in the other order, the other countries' edited air routes would be lost.
		InitialiseDefaultSeaRoutes(m_countries);
		InitialiseSelectedRoutes(m_countries);
		m_selectedAirRoutes = airRoutes;
	}
	
	/// <summary>
	/// Builds scenDefaultEvents as a comma-terminated list in eventCategoryOrder. With the default
	/// disease, every listed category that passes IsCategoryAvailable is kept; with a custom
	/// disease, "symptom_combos", "transmission" and "disease" are left out. For example, a custom
	/// disease gives "general_narrative,news,tutorial,cure,nature,human,".
	/// </summary>
	public void FinialiseNewScenario()
	{
        //Only event categories excluded for disease scenarios are symptoms combos and disease transmissions. Instead use a set of disease specific functions
        HashSet<string> nonDiseaseCats = new HashSet<string> { "symptom_combos", "transmission", "disease" };

		//Setup event catagory string
		string defaultCategories = string.Empty;
		foreach (string event_catagory in Instance.eventCategoryOrder)
		{
            // True exactly when the category has to be dropped because a custom disease is in use.
            bool isDiseaseScenario = !useDefaultDisease && nonDiseaseCats.Contains(event_catagory);
            if (!isDiseaseScenario && Instance.IsCategoryAvailable(event_catagory))
            {
                defaultCategories += event_catagory + ",";
            }
		}
        Instance.ScenarioData.scenDefaultEvents = defaultCategories;
	}

    /// <summary>
    /// Looks up the edited country whose id equals scenNexus and returns null when none matches.
    /// The setter stores only the id and dereferences value, so it needs a non-null country.
    /// </summary>
    public Country DiseaseNexus
    {
        get { return m_countries.Find(x => x.id == m_ScenarioData.scenNexus); }
        set { m_ScenarioData.scenNexus = value.id; }
    }

    /// <summary>
    /// True when no snapshot exists yet, as for a new scenario that has not been saved, or when the
    /// current data no longer equals the snapshot taken by LocalImport or LocalSaveCurrent.
    /// </summary>
    public bool scenarioHasChanged
    {
        get { return m_ScenarioData_clone == null || !ScenarioInformation.Equals(m_ScenarioData, m_ScenarioData_clone); }
    }

    /// <summary>
    /// Returns the live object, so callers edit the scenario in place.
    /// </summary>
    public ScenarioInformation ScenarioData
    {
        get { return m_ScenarioData; }
    }
	
    public Disease CurrentDisease
    {
        get { return m_selectedDisease; }
		set { m_selectedDisease = value; }
    }
	
	public PublishData ExportPublishData
	{
		get { return m_publishData; }
		set { m_publishData = value; }
	}
	
    public List<Country> Countries
    {
        get { return m_countries; }
    }
    public List<GameEvent> GameEvents
    {
        get { return m_events; }
    }
    /// <summary>
    /// InitialiseSelectedRoutes and SetCountryToDefault assign new lists to the route fields, so a
    /// caller holding an earlier list keeps editing a list that will not be saved.
    /// </summary>
    public List<TravelRoute> SelectedAirRoutes
    {
        get { return m_selectedAirRoutes; }
    }

    public List<TravelRoute> SelectedSeaRoutes
    {
        get { return m_selectedSeaRoutes; }
    }

    public ExportData ExportData
    {
        get { return m_exportData; }
    }

    public IDictionary<EAbilityType, ActiveAbility> ActiveAbilities
    {
        get { return m_activeAbilities; }
    }

    /// <summary>
    /// Parses the saved disease text as a custom disease, then sets the type from the caller,
    /// because LocalImport passes the type taken from scenPlagueType.
    /// </summary>
    private void InflateDisease(Disease.EDiseaseType type)
    {
        bool isCustom = true;
		m_selectedDisease = DataImporter.ImportDisease(IGame.GameType.Classic, m_exportData.diseaseDataText, isCustom);
        m_selectedDisease.diseaseType = type;
    }

    /// <summary>
    /// Events are loaded as CUSTOM, and the loaded list is copied, so edits to m_events do not
    /// touch the manager's list.
    /// </summary>
    private void InflateEvents()
    {
        GameEventManager evtData = new GameEventManager();
        evtData.LoadEvents(m_exportData.eventDataText, GameEvent.EEventDiseaseType.CUSTOM, false);
        m_events = new List<GameEvent>(evtData.events);
    }

    private void InflateActiveAbilities()
    {
        m_activeAbilities = DataImporter.ImportAbilities(m_exportData.aaDataText);
    }

    /// <summary>
    /// Rebuilds countries and routes from the saved text. m_defaultSeaRoutes still comes from
    /// LoadDefaults' shipped world, so a default sea route absent from the saved countries is added
    /// back as a new route.
    /// </summary>
    private void InflateWorld()
    {
        World world = new SPWorld();
        DataImporter.ImportWorld(world, m_exportData.countryDataText, m_exportData.routeDataText, null);
        m_countries = world.countries;
        InitialiseSelectedRoutes(world.countries);
    }

    /// <summary>
    /// Only action types with saved text replace the lists that LoadDefaults loaded; the rest keep
    /// their shipped lists. Every import is made with the ALL type.
    /// </summary>
    private void InflateGovernmentActions()
    {
        GovernmentAction.EActionDiseaseType type = GovernmentAction.EActionDiseaseType.ALL;
        if (!string.IsNullOrEmpty(m_exportData.governmentActionsDataText))
        {
            m_governmentActions[GovernmentAction.EActionDiseaseType.STANDARD] = DataImporter.ImportGovernmentActions(m_exportData.governmentActionsDataText, type);
        }
        if (!string.IsNullOrEmpty(m_exportData.govNeuraxDataText))
        {
            m_governmentActions[GovernmentAction.EActionDiseaseType.NEURAX] = DataImporter.ImportGovernmentActions(m_exportData.govNeuraxDataText, type);
        }
        if (!string.IsNullOrEmpty(m_exportData.govNecroaDataText))
        {
            m_governmentActions[GovernmentAction.EActionDiseaseType.NECROA] = DataImporter.ImportGovernmentActions(m_exportData.govNecroaDataText, type);
        }
        if (!string.IsNullOrEmpty(m_exportData.govSimianDataText))
        {
            m_governmentActions[GovernmentAction.EActionDiseaseType.SIMIAN_FLU] = DataImporter.ImportGovernmentActions(m_exportData.govSimianDataText, type);
        }
        if (!string.IsNullOrEmpty(m_exportData.govVampireDataText))
        {
            m_governmentActions[GovernmentAction.EActionDiseaseType.VAMPIRE] = DataImporter.ImportGovernmentActions(m_exportData.govVampireDataText, type);
        }
    }
	
	/// <summary>
	/// Reads m_countries, not its argument, so callers must assign m_countries first; every caller
	/// here does. Air routes are copied as they are. Each default sea route is matched in either
	/// direction, so a saved B-to-A route counts as the default A-to-B route.
	/// </summary>
	private void InitialiseSelectedRoutes(List<Country> countries)
	{
		m_selectedAirRoutes = new List<TravelRoute>();
		m_selectedSeaRoutes = new List<TravelRoute>();
		List<TravelRoute> originSeaRoutes = new List<TravelRoute>();
		foreach(Country country in m_countries)
		{
			foreach(TravelRoute airRoute in country.airRoutes)
			{
				m_selectedAirRoutes.Add(airRoute);
			}
			
			foreach(TravelRoute seaRoute in country.seaRoutes)
			{
				originSeaRoutes.Add(seaRoute);
			}
		}
		
		foreach(TravelRoute defaultSeaRoute in m_defaultSeaRoutes)
		{
			TravelRoute matchingSeaRoute = originSeaRoutes.Find(r => ((r.source.id == defaultSeaRoute.source.id && r.destination.id == defaultSeaRoute.destination.id) || 
			                                                         (r.source.id == defaultSeaRoute.destination.id && r.destination.id == defaultSeaRoute.source.id)));
			if(matchingSeaRoute == null)
			{
				// An unmatched default sea route becomes a new route with id -1 and is added to
				// its source country when that country is found, so a later call finds it there
				// instead of creating another.
				matchingSeaRoute = new TravelRoute(-1);
				matchingSeaRoute.source = defaultSeaRoute.source;
				matchingSeaRoute.destination = defaultSeaRoute.destination;
				
				Country source = m_countries.Find(c => c.id == defaultSeaRoute.source.id);
				if(source != null)
				{ source.seaRoutes.Add(matchingSeaRoute); }
			}
			
			m_selectedSeaRoutes.Add(matchingSeaRoute);
		}
	}

    /// <summary>
    /// Takes a snapshot of every sea route in the given countries, in list order, as the routes
    /// that InitialiseSelectedRoutes must keep selected.
    /// </summary>
    private void InitialiseDefaultSeaRoutes(List<Country> countries)
    {
        m_defaultSeaRoutes = new List<TravelRoute>();
        foreach (Country country in countries)
        {
            foreach (TravelRoute route in country.seaRoutes)
            {
                m_defaultSeaRoutes.Add(route);
            }
        }
    }

    /// <summary>
    /// Switches the scenario to one custom disease. The type's shipped file is loaded as the
    /// editable copy, and scenPlagueType becomes that single type's name.
    /// </summary>
    public void SetNewDiseaseType(Disease.EDiseaseType dtype)
    {
        useDefaultDisease = false;
        ScenarioData.scenPlagueType = dtype.ToString();
		m_selectedDisease = DataImporter.ImportDisease(IGame.GameType.Classic, CUtils.LoadData("Disease/" + DataImporter.GetDiseaseFile(dtype)), true);
        m_selectedDisease.diseaseType = dtype;
    }
	
	/// <summary>
	/// The state of a scenario that has never been published: hasPublished is 0, the publish ID is
	/// empty, and visibility is None.
	/// </summary>
	public PublishData DefaultPublishData()
	{
		return new PublishData() {hasPublished = 0, publishId = string.Empty, visibility = VisibilityStatus.None};
	}

    /// <summary>
    /// Returns to the shipped diseases: every type is allowed again, and the custom disease is
    /// dropped.
    /// </summary>
    public void ResetDiseaseTypes()
    {
        useDefaultDisease = true;
        ScenarioData.scenPlagueType = GetDefaultPlagueTypes();
        Instance.CurrentDisease = null;
    }

    /// <summary>
    /// Joins every disease type name in enum order, for example "A,B,C" for three types, with no
    /// trailing comma.
    /// </summary>
    public string GetDefaultPlagueTypes()
    {
		string tstTypes = string.Empty;
        Disease.EDiseaseType[] dtypes = (Disease.EDiseaseType[])System.Enum.GetValues(typeof(Disease.EDiseaseType));
        for (int i = 0; i < dtypes.Length; ++i)
        {
			tstTypes = tstTypes + (i > 0 ? "," : string.Empty) + dtypes[i].ToString();
        }
		
		return tstTypes;
    }
	
	/// <summary>
	/// Disposes the export data but leaves the field set, sets the scenario information to null and
	/// resets the event screen, which must already exist.
	/// </summary>
	public void ClearScenarioInformation()
	{
		if(m_exportData != null)
		{
			m_exportData.ClearCounter();
			m_exportData.Dispose();
		}

		m_ScenarioData = null;
		
		CEventScreen.instance.Reset();
		
	}
	
	/// <summary>
	/// Sorts the event count into a fixed text bucket that is stored as metadata on publish. For
	/// example, 8 events give "4-8 events", 50 give "21-50 events", 51 give "50-200 events", and 0
	/// give "No Events".
	/// </summary>
	private string GetEventStats(string eventData)
	{
        GameEventManager evtData = new GameEventManager();
        evtData.LoadEvents(eventData, GameEvent.EEventDiseaseType.CUSTOM, false);
		
		int counter = evtData.events.Count;
		if(counter == 0)
		{ return "No Events"; }
		if( counter <= 3)
		{ return "1-3 events"; }
		if( counter <= 8)
		{ return "4-8 events"; }
		if( counter <= 20)
		{ return "9-20 events"; }
		if( counter <= 50)
		{ return "21-50 events"; }
		if( counter <= 200)
		{ return "50-200 events"; }
		else
		{ return "Over 200 events!"; }
	}
	
	/// <summary>
	/// Builds the workshop tags in order: the publish record's language tags, then one tag for each
	/// non-empty section (only the standard action text is checked for "Government"), and last the
	/// category tag when one is set. publishData is dereferenced, so callers must pass it.
	/// </summary>
	private List<string> GetTagsFromExport(ExportData export, PublishData publishData = null)
	{
		List<string> tags = new List<string>();

		Debug.LogError("GETTING THE TAGS");
		foreach(string lang in publishData.languageTags)
		{
			Debug.Log("LANG: " + lang);
		    tags.Add(lang);
		}
		
		if(!(string.IsNullOrEmpty(export.countryDataText)))
		{
			tags.Add("World");
		}
		
		if(!(string.IsNullOrEmpty(export.diseaseDataText)))
		{
			tags.Add("Disease");
		}
		
		if(!(string.IsNullOrEmpty(export.governmentActionsDataText)))
		{
			tags.Add("Government");
		}

		if(!(string.IsNullOrEmpty(export.eventDataText)))
		{
			tags.Add("Events");
		}
		
		if(!string.IsNullOrEmpty(publishData.categoryTag))
		{
			tags.Add(publishData.categoryTag);
		}
		
		return tags;
	}
	
	/// <summary>
	/// Runs the server upload on the given MonoBehaviour. It reads the upload fields, so it belongs
	/// after RemotePublishAndUpdate has saved the publish ID, usually from the publish callback.
	/// </summary>
	public void ElvotixPublishAndUpdate(MonoBehaviour coroutineContainer, System.Action publishCallback)
	{
		coroutineContainer.StartCoroutine(DoElvotixPublishAndUpdate(publishCallback));
	}
	
	/// <summary>
	/// Steps: query the workshop item, post its metadata as JSON, and only when the server answers
	/// ok upload a zip of the folder and then the icon. Each early exit, and the normal end, calls
	/// publishCallback.
	/// </summary>
	IEnumerator DoElvotixPublishAndUpdate(System.Action publishCallback)
	{
		if(!OptionsManager.instance.AllowElvotixScenarioUpload)
		{
			Debug.Log("Upload to elvotix server prevented");
			if(publishCallback != null)
			{
				publishCallback();
			}
			yield break;
		}
		
		Debug.Log("Upload to elvotix server");
		
		// The scenario folder is zipped into the temporary cache under a name derived from the
		// folder name; the zip is deleted after the uploads.
		string scenarioDir = ScenarioCreatorAPI.Instance.GetScenarioDataPath() + uploadedFilename;
		string tmpFile = Application.temporaryCachePath + "/tmpZip-" + uploadedFilename + ".zip";
		
		ScenarioUGCDetail ugcDetail = new ScenarioUGCDetail();
		
		// ulong.Parse throws when the publish ID is empty or not numeric, so a successful publish
		// must have stored it first.
		ulong fileID = ulong.Parse(uploadedPublish.publishId);
		bool metaQueryInProgress = true;
		// Replaces the handler's single metadata-query delegate; the loop below yields one frame
		// at a time until this delegate clears the flag.
		steamUGCHandler.onUGCMetaDataQueryCompleted = delegate(ulong[] publishedFileIDs, string[] metaData, uint totalResults) {
			metaQueryInProgress = false;
		};
		steamUGCHandler.QuerySelectedUGCContent(fileID);
		
		while(metaQueryInProgress)
		{
			yield return null;
		}
		
		Debug.Log("Meta uploaded");
	
		ugcDetail.Set(ScenarioCreatorAPI.Instance.steamUGCHandler, fileID);
		ugcDetail.description = string.Empty;
		
		ScenarioUGCDetailSerialiser serialiser = new ScenarioUGCDetailSerialiser();
		serialiser.scenarioMetaDataArray = new ScenarioUGCDetail[] {ugcDetail};
		serialiser.displayResults = 1;
		serialiser.category = ugcDetail.categoryTag;
		
		// The session ticket bytes are written as hexadecimal with the dashes removed, so bytes
		// 0x0A and 0x1B become "0A1B". This token goes into every request's query string.
		byte[] data = new byte[1024];
		uint size;
		Steamworks.SteamUser.GetAuthSessionTicket(data, 1024, out size);
		string token = System.BitConverter.ToString(data, 0, (int)size).Replace("-", string.Empty);
		
		Dictionary<string,string> headers = new Dictionary<string,string>();
        headers["Content-Type"] = "application/json";
		
		byte[] rawData = System.Text.Encoding.UTF8.GetBytes(serialiser.ToJson());
		
		Debug.Log("Post metadata query");
		
		// Passing a body and headers makes this a POST of the serialised item details as JSON;
		// yielding on the request waits until it completes.
		WWW metedataRequest =  new WWW(m_ElvotixScenarioServer + "plague/scenarios?steamAccessToken=" + token, rawData, headers);
		yield return metedataRequest;
		
		string metaResponse = metedataRequest.text;
		
		ElvotixMetadataResponse metadataResult = null;
		try
		{		
			metadataResult = JsonConvert.DeserializeObject<ElvotixMetadataResponse>(metaResponse);
		}
		catch(System.Exception ex)
		{
			Debug.LogError("Error parsing json:\n" + metaResponse + "\n\n" + ex);
			if(publishCallback != null)
			{
				publishCallback();
			}
			yield break;
		}
		
		
		Debug.Log("Post metadata response received");
		
		// The zip and icon steps run only after the server accepts the metadata; a rejection is
		// logged, and the coroutine skips straight to the callback.
		if(metadataResult.ok)
		{		
			lzip.compressDir(scenarioDir, 1, tmpFile);
			if(System.IO.File.Exists(tmpFile))
			{
				Debug.Log("Post zip data");
				
				byte[] fileData = System.IO.File.ReadAllBytes(tmpFile);
				
				WWWForm form = new WWWForm();
				form.AddBinaryData("data", fileData);
				
				// The zip is posted as form data with type=data and the item's publish ID, so the
				// server can attach it to the metadata posted just before.
				WWW zipRequest =  new WWW(m_ElvotixScenarioServer + "plague/scenarios?type=data&steamAccessToken=" + token + "&steamId=" + uploadedPublish.publishId, form);
				yield return zipRequest;
				
				string dataResponse = zipRequest.text;
				Dictionary<string, string> dataResult = null;			
				try
				{		
					dataResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataResponse);
				}
				catch(System.Exception ex)
				{
					Debug.LogError("Error parsing data response json:\n" + dataResponse + "\n\n" + ex);
					if(publishCallback != null)
					{
						publishCallback();
					}
						
					yield break;
				}
				
				Debug.Log("Post zip response received");
				
				// Success needs an "ok" key whose value equals "True", compared without regard to
				// case; anything else is logged but does not stop the icon step.
				if(!dataResult.ContainsKey("ok") || string.Compare(dataResult["ok"], "True", true) != 0)
				{
					Debug.LogError("Error uploading data: " + dataResponse);
				}
		
			}
			else
			{
				Debug.LogError("Failed to create zip file from " + scenarioDir + " in " + tmpFile);
			}
			
			// The icon step runs whether or not the zip upload succeeded. The icon is taken from
			// the scenario folder, and only .png or .jpg names, in any case, are sent.
			if(uploadedInfo != null && !string.IsNullOrEmpty(uploadedInfo.scenIcon))
			{
				Debug.Log("Post Icon");
	
				string uploadImage = uploadedInfo.scenIcon;
				if(uploadImage.EndsWith(".png", true, System.Globalization.CultureInfo.InvariantCulture) || uploadImage.EndsWith(".jpg", true, System.Globalization.CultureInfo.InvariantCulture))
				{
					string imageFile = System.IO.Path.Combine(scenarioDir, uploadedInfo.scenIcon);
					if(System.IO.File.Exists(imageFile))
					{
						byte[] fileData = System.IO.File.ReadAllBytes(imageFile);
						
						WWWForm form = new WWWForm();
						form.AddBinaryData("data", fileData);
						
						WWW zipRequest =  new WWW(m_ElvotixScenarioServer + "plague/scenarios?type=icon&steamAccessToken=" + token + "&steamId=" + uploadedPublish.publishId, form);
						yield return zipRequest;
						
						string dataResponse = zipRequest.text;
						Dictionary<string, string> dataResult = null;			
						try
						{		
							dataResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataResponse);
						}
						catch(System.Exception ex)
						{
							Debug.LogError("Error parsing data response json:\n" + dataResponse + "\n\n" + ex);
							if(publishCallback != null)
							{
								publishCallback();
							}
								
							yield break;
						}
				
						if(!dataResult.ContainsKey("ok") || string.Compare(dataResult["ok"], "True", true) != 0)
						{
							Debug.LogError("Error uploading icon: " + dataResponse);
						}
					}
					
					
				}
				else
				{
					Debug.LogError("Invalid icon type: " + uploadImage);
				}
			}
			else
			{
				Debug.LogError("Scenario icon is null or empty, not uploading.");
			}
			
			// File.Delete does not throw for a file that does not exist, so this also runs when
			// zipping failed.
			System.IO.File.Delete(tmpFile);
		}
		else
		{
			Debug.LogError("Error uploading metadata: " + metaResponse);
		}
		
		Debug.Log("Post Complete");
		
		if(publishCallback != null)
		{
			publishCallback();
		}
		
	}
	
	/// <summary>
	/// Like ElvotixPublishAndUpdate, but it sends only the refreshed metadata, for example after a
	/// visibility change.
	/// </summary>
	public void ElvotixUpdateVisibility(MonoBehaviour coroutineContainer, System.Action publishCallback)
	{
		coroutineContainer.StartCoroutine(DoElvotixUpdateVisibility(publishCallback));
	}
	
	IEnumerator DoElvotixUpdateVisibility(System.Action publishCallback)
	{
		if(!OptionsManager.instance.AllowElvotixScenarioUpload)
		{
			Debug.Log("Upload to elvotix server prevented");
			if(publishCallback != null)
			{
				publishCallback();
			}
			yield break;
		}
		
		Debug.Log("Update visibility to elvotix server");
		
		string scenarioDir = ScenarioCreatorAPI.Instance.GetScenarioDataPath() + uploadedFilename;
		
		ScenarioUGCDetail ugcDetail = new ScenarioUGCDetail();
		
		// As in the publish coroutine, the stored publish ID must parse as a number, or
		// ulong.Parse throws before any request is made.
		ulong fileID = ulong.Parse(uploadedPublish.publishId);
		bool metaQueryInProgress = true;
		steamUGCHandler.onUGCMetaDataQueryCompleted = delegate(ulong[] publishedFileIDs, string[] metaData, uint totalResults) {
			metaQueryInProgress = false;
		};
		steamUGCHandler.QuerySelectedUGCContent(fileID);
		
		while(metaQueryInProgress)
		{
			yield return null;
		}
	
		ugcDetail.Set(ScenarioCreatorAPI.Instance.steamUGCHandler, fileID);
		ugcDetail.description = string.Empty;
		
		ScenarioUGCDetailSerialiser serialiser = new ScenarioUGCDetailSerialiser();
		serialiser.scenarioMetaDataArray = new ScenarioUGCDetail[] {ugcDetail};
		serialiser.displayResults = 1;
		serialiser.category = ugcDetail.categoryTag;
		
		byte[] data = new byte[1024];
		uint size;
		Steamworks.SteamUser.GetAuthSessionTicket(data, 1024, out size);
		string token = System.BitConverter.ToString(data, 0, (int)size).Replace("-", string.Empty);
		
		Dictionary<string,string> headers = new Dictionary<string,string>();
        headers["Content-Type"] = "application/json";
		
		byte[] rawData = System.Text.Encoding.UTF8.GetBytes(serialiser.ToJson());
		
		WWW metedataRequest =  new WWW(m_ElvotixScenarioServer + "plague/scenarios?steamAccessToken=" + token, rawData, headers);
		yield return metedataRequest;
		
		string metaResponse = metedataRequest.text;
		
		// Unlike the publish coroutine, this parse has no try block, so a reply that is not JSON
		// ends the coroutine with an exception before publishCallback runs.
		Dictionary<string, string> metaResult = JsonConvert.DeserializeObject<Dictionary<string, string>>(metaResponse);
		
		if(metaResult.ContainsKey("ok") && string.Compare(metaResult["ok"], "True", true) == 0)
		{
			Debug.Log("Result OK");
		}
		else
		{
			Debug.LogError("Error uploading metadata: " + metaResponse);
		}
		
		if(publishCallback != null)
		{
			publishCallback();
		}
	}
	
	/// <summary>
	/// Sets the upload fields, saves the export and icon to cloud storage, builds the workshop
	/// parameters, and then updates the existing item when publish.txt holds a numeric ID or
	/// creates a new item otherwise. A visibility of None becomes Public, and the record is marked
	/// as published. When data is null, the callback is called with zeros and nothing else happens.
	/// </summary>
	public void RemotePublishAndUpdate(string filename, ExportData data, string updateComment, SteamUGCHandler.OnUGCItemUpdatedResult publishCallback)
	{
			string scenarioDir = ScenarioCreatorAPI.Instance.GetScenarioDataPath() + filename;
			
			string iconFileIfExists = string.Empty;
			
			uploadedPublish = LocalLoadPublish(filename);
			
			
			if(uploadedPublish == null)
			{
				uploadedPublish = new PublishData();
			}
			
			if(uploadedPublish.visibility == VisibilityStatus.None)
			{
				uploadedPublish.visibility = VisibilityStatus.Public;
			}
			
			uploadedPublish.hasPublished = 1;
			
			
			uploadedExport = data;
			if(uploadedExport == null)
			{
				if(publishCallback != null)
				{ publishCallback(0, false, false); }
				
				return;
			}
			
			uploadedFilename = filename;
			uploadedInfo = DataImporter.ImportScenarioInformation( uploadedExport.scenarioDataText );
			
			// Title and description come from the scenario's default language when it has one; a
			// lookup that finds only whitespace keeps the scenario's own text.
			string languageName = uploadedInfo.scenDefaultLanguage;
			
			string title = uploadedInfo.scenTitle;
			string desc = uploadedInfo.scenDescription;
			if(!string.IsNullOrEmpty(languageName))
			{
				// Keys loaded from a file are lower-cased, and a text not yet translated holds " ".
				Dictionary<string, string> langPairs = CLocalisationManager.GetImportedLanguagePairs(languageName);
				string text;
				if(langPairs.TryGetValue(title.ToLower(), out text) && !string.IsNullOrWhiteSpace(text)) { title = text; }
				if(langPairs.TryGetValue(desc.ToLower(), out text) && !string.IsNullOrWhiteSpace(text)) { desc = text; }
			}
			
			
			uploadediconFilename = uploadedInfo.scenIcon;
			// A name that is not a user-defined icon gets ".png" appended when it lacks it. For
			// example, "myicon" becomes "myicon.png", while a user-defined "myicon" stays as it
			// is. scenIcon must not be null here.
			if(!uploadedExport.HasUserDefinedIcon(uploadediconFilename) && !uploadediconFilename.EndsWith(".png"))
			{
				uploadediconFilename += ".png";
			}
			
			if(uploadedExport.HasUserDefinedIcon(uploadediconFilename))
			{
				Texture2D itexture = uploadedExport.TryGetUserUploadedIcon(uploadediconFilename);
				// A user-uploaded icon is written to cloud storage as PNG under its icon name,
				// next to the serialised export saved just below.
				CSavesSteam.SaveCloudData(uploadediconFilename, itexture.EncodeToPNG());
			}
			
			
			byte[] exportData = SerialiseScenario(uploadedExport);
			
			
			CSavesSteam.SaveCloudData(filename, exportData);
			
			// The preview path is set only for .png names; otherwise it stays empty.
			if(uploadediconFilename.EndsWith(".png"))
			{
				iconFileIfExists = System.IO.Path.Combine(scenarioDir, uploadediconFilename);
			}
			

            // Event stats are recomputed on every publish, which is why LocalSaveExport leaves
            // EventStats out of the metadata file it writes.
            SetMetaDataValue(MetaKeyType.EventStats, GetEventStats(uploadedExport.eventDataText));
			
			SteamUGCHandler.FileParams fileParams = new SteamUGCHandler.FileParams();
			fileParams.folderPath = scenarioDir;
			fileParams.previewPath = iconFileIfExists;
			fileParams.title = title;
			fileParams.description = desc;
			
			fileParams.visibility = (SteamUGCHandler.PublishedFileVisibility)uploadedPublish.visibility;
			fileParams.tags = GetTagsFromExport(uploadedExport, uploadedPublish);
			// Reads m_metaData as it stands, so the metadata sent is whatever the last
			// LocalMetaDataImport or LocalLoadExport loaded, plus the event stats set above.
			fileParams.metaData = MetaDataToString(m_metaData, null);
			
			// Added first, so it runs before publishCallback: it stores the ID it receives in
			// publish.txt and subscribes to the item, so the caller's callback already sees the
			// saved ID.
			SteamUGCHandler.OnUGCItemUpdatedResult combinedUpdateCallback = delegate(ulong publishID, bool success, bool isMyFile)
			{
				uploadedPublish.publishId = publishID.ToString();
				LocalSavePublish(uploadedFilename, uploadedPublish);			
				steamUGCHandler.SubscribeUGC(publishID);
            };
            combinedUpdateCallback += publishCallback;
            steamUGCHandler.onUGCWorshopLegalAgreement = onUGCWorkshopLegalAgreement;
			ulong publishIDParsed = 0;
			// An empty or non-numeric ID fails to parse, and a new item is created instead of an
			// existing one being updated.
			if(ulong.TryParse(uploadedPublish.publishId, out publishIDParsed))
			{
				steamUGCHandler.UpdateItem((ulong)publishIDParsed, fileParams, updateComment, combinedUpdateCallback);
			}
			else
			{
				steamUGCHandler.CreateItem(fileParams, combinedUpdateCallback);
			}
    }
	
	/// <summary>
	/// Saves the new visibility to publish.txt first and then asks the workshop to change it.
	/// Nothing is sent, and the callback is not called, when the stored ID does not parse.
	/// </summary>
	public void RemoteUpdateVisibility(string filename, VisibilityStatus visibility, ExportData data, SteamUGCHandler.OnUGCItemUpdatedResult visibilityCallback)
	{
		uploadedExport = data;
		// The file must have export data and a non-empty publish ID; otherwise the callback gets
		// zeros and nothing is changed.
		if(uploadedExport == null || !IsLocalFilePublished(filename))
		{ 
			if(visibilityCallback != null)
			{ visibilityCallback(0, false, false); }
			return; 
		}
		
		uploadedPublish = LocalLoadPublish(filename);
		uploadedPublish.visibility = visibility;
		uploadedFilename = filename;		
		LocalSavePublish(uploadedFilename, uploadedPublish);
		
		ulong publishIDParsed = 0;
        if (ulong.TryParse(uploadedPublish.publishId, out publishIDParsed))
        {
			steamUGCHandler.UpdateItemVisibility((ulong)publishIDParsed, (SteamUGCHandler.PublishedFileVisibility)visibility, visibilityCallback);
		}

	}
	
	/// <summary>
	/// Deletes the workshop item but leaves the local publish.txt as it is. ToPublishID throws when
	/// the stored ID is not numeric.
	/// </summary>
	public void RemoteDelete(string filename, SteamUGCHandler.OnUGCItemUpdatedResult onDeleteItemCallback)
	{
		ExportData data = LocalLoadExport(filename);
        if (data == null || !IsLocalFilePublished(filename)) { onScenarioPublishFailed(); return; }

        uploadedFilename = filename;

        PublishData publish = LocalLoadPublish(uploadedFilename);
        if (publish != null)
        {
			Steamworks.PublishedFileId_t publishID = ToPublishID(publish.publishId);
			steamUGCHandler.DeleteItem(publishID.m_PublishedFileId, onDeleteItemCallback);
        }
		
	}
	
	/// <summary>
	/// Unsubscribes from the item and makes it Private. The local record is cleared only when the
	/// workshop reports success. unpublishCallback is called without a null check inside the
	/// completion delegate, so it must be supplied.
	/// </summary>
	public void RemoteUnpublish(string filename, SteamUGCHandler.OnUGCItemUpdatedResult unpublishCallback)
	{
		ExportData data = LocalLoadExport(filename);
        if (data == null || !IsLocalFilePublished(filename)) { if(unpublishCallback != null) {unpublishCallback(0, false, false);} return; }
        uploadedFilename = filename;

        uploadedPublish = LocalLoadPublish(uploadedFilename);

        SteamUGCHandler.OnUGCItemUpdatedResult isUnpublishedCallback = delegate(ulong publishID, bool success, bool isMyFile)
		{
			if(success)
			{
				if(uploadedPublish != null)
				{
					// A copy is cleared, so the server step that follows still finds the publish ID.
					PublishData unpublished = LocalLoadPublish(uploadedFilename);
					unpublished.hasPublished = 0;
					unpublished.publishId = string.Empty;
					unpublished.visibility = VisibilityStatus.None;
					LocalSavePublish(uploadedFilename, unpublished);
				}
			}

            unpublishCallback(publishID, success, isMyFile);
			
		};
        ulong publishIDParsed = 0;
        if (ulong.TryParse(uploadedPublish.publishId, out publishIDParsed))
        {
			steamUGCHandler.UnsubscribeUGC((ulong)publishIDParsed);
			steamUGCHandler.UpdateItemVisibility((ulong)publishIDParsed, SteamUGCHandler.PublishedFileVisibility.Private, isUnpublishedCallback);
				
		}
		

	}

	/// <summary>
	/// Expects publish.txt to exist, because the loaded record is dereferenced; an ID that does not
	/// parse means no query is made and the callback is not called.
	/// </summary>
	public void RemoteMetaDataImport(string filename, SteamUGCHandler.OnUGCMetaDataQueryCompleted onMetaDataCallBack)
	{
		PublishData publishData = LocalLoadPublish(filename);
		ulong publishId = 0;
		if(ulong.TryParse(publishData.publishId, out publishId))
		{
			steamUGCHandler.QueryItemMetaData((ulong)publishId, delegate(ulong[] publishIds, string[] metaDatas, uint totalResults) {
				if(onMetaDataCallBack != null)
				{
					onMetaDataCallBack(publishIds, metaDatas, totalResults);
				}
			});
		}
	}
	
	/// <summary>
	/// The details query has to finish before the download starts, so the download is begun from
	/// the details delegate, which replaces any delegate set earlier. The result is only logged.
	/// </summary>
	public void RemoteFileDownload(string filename)
	{
		PublishData publishData = LocalLoadPublish(filename);
		if(publishData == null) { return; }
		
		ulong publishId = 0;
		if(ulong.TryParse(publishData.publishId, out publishId))
		{
			Debug.Log("Trying to download: " + filename);
			
			steamUGCHandler.onUGCSteamDetailsQueryCompleted = delegate(ulong[] publishFileIds, string[] titles, string[] descriptions, uint[] voteUps, uint[] voteDowns, float[] scores, bool[] subscriptionStatuses, uint totalResults) {
				steamUGCHandler.DownloadFile((ulong)publishId, 0, delegate(string folderPath, ulong forPublishFileID, bool isLegacy) {
				
					Debug.Log("downloaded to: " + folderPath + " " + isLegacy);
					Debug.Log("Export data: " + GetExportDataFromSteamUGCPath(folderPath, isLegacy).scenarioDataText);
				});
			};
			steamUGCHandler.QuerySelectedUGCContent((ulong)publishId);
		}
	}
	
	/// <summary>
	/// Same sequence as RemoteFileDownload but for the preview image; only its size is logged, and
	/// publish.txt must exist.
	/// </summary>
	public void RemotePreviewFileDownload(string filename)
	{
		PublishData publishData = LocalLoadPublish(filename);
		ulong publishId = 0;
		if(ulong.TryParse(publishData.publishId, out publishId))
		{	
			steamUGCHandler.onUGCSteamDetailsQueryCompleted = delegate(ulong[] publishFileIds, string[] titles, string[] descriptions, uint[] voteUps, uint[] voteDowns, float[] scores, bool[] subscriptionStatuses, uint totalResults) {
				steamUGCHandler.DownloadPreviewFile((ulong)publishId, 0, delegate(byte[] data, ulong forPublishFileID) {
				
					Debug.Log("downloaded preview size: " + data.Length);

					
				});
			};
			steamUGCHandler.QuerySelectedUGCContent((ulong)publishId);
		}
	}
	
	/// <summary>
	/// Returns null when there is no record, the ID does not parse, or the item is not downloading,
	/// so null means no progress to show.
	/// </summary>
	public float? RemoteDownloadProgress(string filename)
	{
		PublishData publishData = LocalLoadPublish(filename);
		ulong publishId = 0;
		if(publishData != null && ulong.TryParse(publishData.publishId, out publishId))
		{
			if(steamUGCHandler.IsItemDownloading((ulong)publishId))
			{
				return steamUGCHandler.ItemDownloadProgress((ulong)publishId);
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Queries the item's details first and then reads the user's vote from inside that delegate;
	/// the vote is only logged.
	/// </summary>
	public void RemoteGetVoteTest(string filename)
	{
		PublishData publishData = LocalLoadPublish(filename);
		ulong publishId = 0;
		if(ulong.TryParse(publishData.publishId, out publishId))
		{	
			steamUGCHandler.onUGCSteamDetailsQueryCompleted = delegate(ulong[] publishFileIds, string[] titles, string[] descriptions, uint[] voteUps, uint[] voteDowns, float[] scores, bool[] subscriptionStatuses, uint totalResults) {
				steamUGCHandler.GetUGCUserPublishedItemVoteType((ulong)publishId, delegate(int vote, ulong forPublishFileID) {
					
					Debug.Log("vote: " + vote);
					
				});
			};
			steamUGCHandler.QuerySelectedUGCContent((ulong)publishId);
		}
	}
	
	/// <summary>
	/// Sends the vote directly, without a details query, and logs when the call completes.
	/// </summary>
	public void RemoteSetVoteTest(string filename, int vote)
	{
		PublishData publishData = LocalLoadPublish(filename);
		ulong publishId = 0;
		if(ulong.TryParse(publishData.publishId, out publishId))
		{
			steamUGCHandler.SetItemVote((ulong)publishId, vote, delegate(ulong forPublishFileID) {
				
				Debug.Log("vote set");
				
			});
		}
	}
	
	/// <summary>
	/// The metadata file sits beside the scenario folder, not inside it. A missing or empty file
	/// sets m_metaData to null, which readers other than the MetaData getter must handle.
	/// </summary>
	public void LocalMetaDataImport(string filename)
	{
		string scenarioDir = GetScenarioDataPath();
		string scenarioData = GetFileData(scenarioDir, "/" + filename + "_metadata.txt");
		m_metaData = StringToMetaData(scenarioData);
	}
	
	/// <summary>
	/// Writes to the same location LocalMetaDataImport reads. When every entry is empty or ignored,
	/// the string is empty and WriteDeleteFile deletes the file.
	/// </summary>
	public void LocalMetaDataExport(string filename, MetaKeyType[] ignoreKeys = null)
	{
		string scenarioDir = GetScenarioDataPath();
		string metaDataWrite = MetaDataToString(m_metaData, ignoreKeys);
		
		Debug.Log("Save Meta Data: "+ filename + " " + metaDataWrite);
		
		WriteDeleteFile(metaDataWrite, scenarioDir, filename + "_metadata.txt");
	}
	
	/// <summary>
	/// Removes only the metadata file beside the folder; LocalDelete calls it before removing the
	/// folder's own files.
	/// </summary>
	public void LocalMetaDataDelete(string filename)
	{
		string scenarioDir = GetScenarioDataPath();
		string metaPath = Path.Combine(scenarioDir, filename + "_metadata.txt");
		if(File.Exists(metaPath))
		{ File.Delete(metaPath); }
	}
	
	/// <summary>
	/// Loads a saved folder over fresh defaults, so any section without a file keeps its shipped
	/// data. The steps are: flags from which texts exist, scenario information, the custom
	/// sections, the publish record, metadata, language cleanup and image counters, then
	/// onScenarioLoaded and a snapshot for scenarioHasChanged.
	/// </summary>
	public ExportData LocalImport(string filename)
    {
		ClearScenarioInformation();
		
		//Load it over the top of the existing
		LoadDefaults();
		
		m_exportData = LocalLoadExport(filename);
		if(m_exportData == null)
        {
            Debug.Log("Import Data Failed");
            return null;
        }

        // The world counts as custom only when both the countries file and the routes file exist;
        // with just one of them, the default world is kept and that single file is not parsed.
        useDefaultWorld = m_exportData.countryDataText == null || m_exportData.routeDataText == null;
        useDefaultDisease = m_exportData.diseaseDataText == null;
        useDefaultGovernmentActions = m_exportData.governmentActionsDataText == null &&
                                      m_exportData.govNeuraxDataText == null &&
                                      m_exportData.govNecroaDataText == null &&
                                      m_exportData.govVampireDataText == null &&
                                      m_exportData.govSimianDataText == null;
        useDefaultEvents = m_exportData.eventDataText == null;
        useDefaultAA = m_exportData.aaDataText == null;

        m_ScenarioData = DataImporter.ImportScenarioInformation(m_exportData.scenarioDataText);
        m_ScenarioData.filePath = filename;

        if (!useDefaultDisease)
        {
            //In case this is a custom Disease, clone the definition file to modify for handling parser upgrades
            InflateDisease((Disease.EDiseaseType)System.Enum.Parse(typeof(Disease.EDiseaseType), m_ScenarioData.scenPlagueType));
        }
        if (!useDefaultGovernmentActions)
        {
            InflateGovernmentActions();
        }
        if (!useDefaultWorld)
        {
            InflateWorld();
        }
        if (!useDefaultEvents)
        {
            InflateEvents();
        }
        if (!useDefaultAA)
        {
            InflateActiveAbilities();
        }
		
		
		// Saves without a publish.txt, or with one that cannot be read, get a fresh record, which
		// is written to disk at once.
		m_publishData = LocalLoadPublish(filename);
		if(m_publishData == null)
		{
			//Will only be here for old format saves
			m_publishData = DefaultPublishData();
			LocalSavePublish(filename, m_publishData);
		}		
		
		//NOTE this MUST happen after local save publish has been created!
		m_exportData.ClearCounter();
		// Reloads the metadata, as LocalLoadExport already did, so m_metaData matches this file.
		LocalMetaDataImport(filename);
		
		//Clean up local save data
		foreach(string item in CLocalisationManager.GetLanguages())
		{
			// A language with no imported file loses its stored import data from the publish
			// record; the change is only in memory until the record is saved.
			if(!CLocalisationManager.HasImportedLanguage(item))
			{
				if(!string.IsNullOrEmpty(m_publishData.GetImportDate(item)))
				{
					Debug.Log("Removing Data: " + item);
					m_publishData.RemoveData(item);
					
				}
			}
		}
		
		// Restores the counters that LocalSaveExport wrote as "key:count,". For example,
		// "bg:3,icon:1," sets bg to 3 and icon to 1; the empty piece after the last comma fails
		// and is only logged.
		if(!string.IsNullOrEmpty(m_publishData.imageCounterText))
		{
			string[] placementArray = m_publishData.imageCounterText.Split(","[0]);
			foreach (var placeStr in placementArray) 
			{
				string[] data = placeStr.Split(":"[0]);
				try
				{
					m_exportData.imageCounter[data[0]] = int.Parse(data[1]);
				}
				catch
				{
					Debug.Log("Error loading image counter");
				}
			}
			
		}
		
		if(onScenarioLoaded != null)
		{
			onScenarioLoaded();
		}

		// Taken last, so the change check compares later edits against the fully loaded data.
		m_ScenarioData_clone = ScenarioInformation.Instantiate(m_ScenarioData);
		
        return m_exportData;
    }

    /// <summary>
    /// Replaces only the export data and the scenario information; countries, disease, events and
    /// the other sections keep their current values.
    /// </summary>
    public void LocalForceImport(ExportData export)
    {
        m_exportData = export;
        m_ScenarioData = DataImporter.ImportScenarioInformation(m_exportData.scenarioDataText);
    }
	
	/// <summary>
	/// Reads the single-file format: a Base64 text file named after the scenario in the data
	/// folder, holding a binary-serialised export. The file name is recorded as the one being
	/// edited only when deserialisation succeeds.
	/// </summary>
	private ExportData LocalLoadCompressed(string filename)
	{
        filename = Path.GetFileName(filename);
        string filepath = Path.Combine(GetScenarioDataPath(), filename + ".txt");
		StreamReader readFile = File.OpenText( filepath );
		ExportData result = DeserialiseScenario( Convert.FromBase64String(readFile.ReadToEnd() ) );
		readFile.Close();
		
		if (result != null)
			currentlyEditingScenarioFileName = filename;
		
		return result;
	}
	
	/// <summary>
	/// A legacy item is one binary file at the given path. Otherwise the path is split into a
	/// parent folder and a folder name, and the folder is read like a local save.
	/// </summary>
	public ExportData GetExportDataFromSteamUGCPath(string folderPath, bool isLegacy)
	{
		ExportData result;
		if(isLegacy)
		{
			byte[] data = File.ReadAllBytes(folderPath);
			result = ExportData.DeserialiseScenario(data);
		}
		else
		{
			string filename = Path.GetFileName(folderPath);
			result = LocalLoadExport(filename, folderPath.Replace(filename, string.Empty));
		}
		
		return result;
	}

    /// <summary>
    /// Each section's text is null when its file is absent, and LocalImport relies on that null to
    /// choose defaults. As side effects, this replaces m_metaData from the data folder's metadata
    /// file and passes every PNG in the folder to PNGLoader, with AddUserUploadedIcon as the
    /// callback. Directory.GetFileSystemEntries throws when the folder does not exist.
    /// </summary>
    public ExportData LocalLoadExport(string filename, string customFolderPath = "")
    {
		filename = Path.GetFileName(filename);
		ExportData result = new ExportData();
		string dir = string.IsNullOrEmpty(customFolderPath) ? Path.Combine(GetScenarioDataPath(), filename) : Path.Combine(customFolderPath, filename);

        result.scenarioDataText = GetFileData(dir, "/scenario.txt");

		result.countryDataText = GetFileData( dir, "/countries.txt" );
		result.diseaseDataText = GetFileData( dir, "/disease.txt" );
		result.routeDataText = GetFileData( dir, "/routes.txt" );
        result.governmentActionsDataText = GetFileData(dir, "/govactions_standard.txt");
        result.govNeuraxDataText = GetFileData(dir, "/govactions_neurax.txt");
        result.govNecroaDataText = GetFileData(dir, "/govactions_zombie.txt");
        result.govSimianDataText = GetFileData(dir, "/govactions_simian_flu.txt");
        result.govVampireDataText = GetFileData(dir, "/govactions_vampire.txt");
        result.eventDataText = GetFileData(dir, "/events.txt");
		
		result.localisationText = CLocalisationManager.LoadLocalCustomLanguages(dir);
        result.aaDataText = GetFileData(dir, "/aa.txt");
		
		LocalMetaDataImport(filename);
		
        string[] localPNGs = Instance.GetLocalFiles(filename, ".png", customFolderPath);
        foreach (var png in localPNGs)
        {
            PNGLoader.instance.LocalLoadPNG(png, dir, result.AddUserUploadedIcon);
        }

        return result;
    }

    /// <summary>
    /// Joins the two strings without adding a separator, so callers pass names that start with "/".
    /// A missing file returns null, not an empty string.
    /// </summary>
    protected string GetFileData(string filepath, string filename)
    {
        if (File.Exists(filepath + filename))
        {
            StreamReader reader = File.OpenText(filepath + filename);
            string output = reader.ReadToEnd();
            reader.Close();
            return output;
        }
        return null;
    }
	
	/// <summary>
	/// Reads publish.txt in either format. Text without "has_published" is treated as the old
	/// Base64 format, converted and saved back in the new format. New-format text that fails to
	/// parse is also tried as the old format. Returns null for an empty name, a missing file, or a
	/// failed conversion.
	/// </summary>
	public PublishData LocalLoadPublish(string filename)
	{
        if (string.IsNullOrEmpty(filename))
        {
            return null;
        }
		filename = Path.GetFileName(filename);
        string dir = Path.Combine(GetScenarioDataPath(), filename);

		if(File.Exists(dir + "/publish.txt"))
		{
			StreamReader readFile = File.OpenText( dir + "/publish.txt" );
			string dataText = readFile.ReadToEnd();
			readFile.Close();
			
			
			//Backwards compatibility check to upgrade to new save system
			if(!dataText.Contains("has_published"))
			{
			
			try
			{
				PublishData data = ConvertPublishText(dataText);
				// Saving back goes through LocalSavePublish, which also replaces m_publishData
				// when this is the file being edited.
				LocalSavePublish(filename, data);
				return data;
			}
			catch{}
				
				return null;
				
			}
			
			
			try
			{
				PublishData result = new PublishData();
				DataImporter.UnserializeData(result, dataText, "publish");
				result.CreateLanguageData();
				return result;
			}
			catch(System.Exception ex)
			{
			
			Debug.Log(ex);
			
			try
			{
				PublishData data = ConvertPublishText(dataText);
				data.CreateLanguageData();
				LocalSavePublish(filename, data);
				return data;
			}
			catch(System.Exception ex2)
			{Debug.Log(ex2);Debug.Log("Publish Upgrade failed");}
				
			}
		}
        
        return null;
	}
	
	/// <summary>
	/// The old format is Base64 of UTF-8 text holding "visibility,publishId". For example, decoded
	/// text "Public,123" gives visibility Public and ID "123", while "Public," gives an empty ID
	/// and visibility None. Text without a comma throws an index exception, which LocalLoadPublish
	/// catches.
	/// </summary>
	protected PublishData ConvertPublishText(string publishEncoded)
	{
		//Old format publish data is just decoded and splits by comma
		byte[] publishBytes = Convert.FromBase64String(publishEncoded);
		string oldData = System.Text.Encoding.UTF8.GetString(publishBytes);
		string[] oldValues = oldData.Split(","[0]);
		
		PublishData result = DefaultPublishData();
		result.publishId = oldValues[1];
		
		if(string.IsNullOrEmpty(result.publishId))
		{ result.visibility = VisibilityStatus.None; }
		else
		{ result.visibility = (VisibilityStatus)Enum.Parse(typeof(VisibilityStatus), oldValues[0]); }
		
		return result;
	}
	
	/// <summary>
	/// Does nothing until a file name has been set by a save, a compressed load or
	/// CheckScenarioPathExists.
	/// </summary>
	public void LocalSaveEditing()
	{
		if(!string.IsNullOrEmpty(currentlyEditingScenarioFileName))
		{
			LocalSaveCurrent(currentlyEditingScenarioFileName);
		}
	}
	
    /// <summary>
    /// The order matters: defaults are filled in, a publish record is ensured, the current screen's
    /// PreSaveHook runs, the state is exported and written, and only then is the snapshot taken.
    /// Without the hook, edits still held by the screen could miss the export.
    /// </summary>
    public void LocalSaveCurrent(string filename)
    {
		Debug.Log("SAVE CURRENT AS: " + filename);
		
		SupplyDefaults();
		if(m_publishData == null)
		{
			m_publishData = DefaultPublishData();
		}
		
		CUIManager.instance.GetCurrentScreen().PreSaveHook();
		
		LocalSaveExport(filename, LocalExport());
        	m_ScenarioData_clone = ScenarioInformation.Instantiate(m_ScenarioData);
	}
	
	/// <summary>
	/// Writes m_publishData to the file being edited; LocalSavePublish then assigns the same object
	/// back to the field.
	/// </summary>
	public void LocalSaveEditingPublish()
	{
		if(!string.IsNullOrEmpty(currentlyEditingScenarioFileName))
		{
			LocalSavePublish(currentlyEditingScenarioFileName, m_publishData);
		}
	}

    /// <summary>
    /// Rebuilds every section's text in m_exportData from the current state and returns that same
    /// object. A section whose default flag is set gets null text, which makes LocalSaveExport
    /// delete its file.
    /// </summary>
    private ExportData LocalExport()
    {
        m_exportData.scenarioDataText = ScenarioDataExporter.StartExport(m_selectedDisease, DiseaseNexus, m_ScenarioData);

        if (useDefaultDisease || m_selectedDisease == null)
        {
            m_exportData.diseaseDataText = null;
        }
        else
        {
            m_exportData.diseaseDataText = DiseaseExporter.StartExport(m_selectedDisease);
        }

        if (useDefaultGovernmentActions)
        {
            m_exportData.governmentActionsDataText = null;
            m_exportData.govNeuraxDataText = null;
            m_exportData.govNecroaDataText = null;
            m_exportData.govSimianDataText = null;
            m_exportData.govVampireDataText = null;
        }
        else
        {
            // Only the action types used by the scenario's allowed disease types are exported; the
            // text of other types keeps whatever value m_exportData already held, such as text
            // from an import.
            HashSet<Disease.EDiseaseType> scenTypes = Instance.ScenarioData.GetDiseaseTypes();
            HashSet<GovernmentAction.EActionDiseaseType> actionTypes = new HashSet<GovernmentAction.EActionDiseaseType>();
            foreach (Disease.EDiseaseType type in scenTypes)
            {
                GovernmentAction.EActionDiseaseType actionType = CGameManager.GetGovActionType(type);
                if (!actionTypes.Contains(actionType)) { actionTypes.Add(actionType); }
            }

            foreach (GovernmentAction.EActionDiseaseType type in actionTypes)
            {
                switch (type)
                {
                    case GovernmentAction.EActionDiseaseType.STANDARD:
                        m_exportData.governmentActionsDataText = GovActionsExporter.StartExport(m_governmentActions[GovernmentAction.EActionDiseaseType.STANDARD]);
                        break;
                    case GovernmentAction.EActionDiseaseType.NEURAX:
                        m_exportData.govNeuraxDataText = GovActionsExporter.StartExport(m_governmentActions[GovernmentAction.EActionDiseaseType.NEURAX]);
                        break;
                    case GovernmentAction.EActionDiseaseType.NECROA:
                        m_exportData.govNecroaDataText = GovActionsExporter.StartExport(m_governmentActions[GovernmentAction.EActionDiseaseType.NECROA]);
                        break;
                    case GovernmentAction.EActionDiseaseType.SIMIAN_FLU:
                        m_exportData.govSimianDataText = GovActionsExporter.StartExport(m_governmentActions[GovernmentAction.EActionDiseaseType.SIMIAN_FLU]);
                        break;
                    case GovernmentAction.EActionDiseaseType.VAMPIRE:
                        m_exportData.govVampireDataText = GovActionsExporter.StartExport(m_governmentActions[GovernmentAction.EActionDiseaseType.VAMPIRE]);
                        break;
                }
            }
        }

        if (useDefaultWorld)
        {
            m_exportData.countryDataText = null;
            m_exportData.routeDataText = null;
        }
        else
        {
            // A country is marked as having an airport when any selected air route starts there or
            // ends there. For example, with a single route from A to B, both A and B are marked,
            // and every other country is cleared.
            for (int i = 0; i < m_countries.Count; ++i)
            {
                m_countries[i].airport = (m_selectedAirRoutes.Find(a => (a.source.id == m_countries[i].id || (a.destination != null && a.destination.id == m_countries[i].id))) != null);
            }
            m_exportData.routeDataText = RouteExporter.StartExport(m_selectedAirRoutes, m_selectedSeaRoutes);
            m_exportData.countryDataText = CountryExporter.StartExport(m_countries);
        }
        if (useDefaultEvents)
        {
            m_exportData.eventDataText = null;
        }
        else
        {
            // Events are written as indented XML with "\n" line breaks and no declaration. Several
            // attributes and elements with fixed values ("NONE" operators, a "SELF" target, false
            // flags, zero random chance and roll) are then removed by plain text replacement;
            // Chance="1" is removed only where it is directly followed by LogicalOp="ALWAYS".
            AllEvents events = new AllEvents();
            events.gameEvents = m_events.ToArray();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineHandling = NewLineHandling.Replace;
            settings.NewLineChars = "\n";
            settings.Encoding = System.Text.Encoding.UTF32;
            settings.OmitXmlDeclaration = true;

            XmlSerializer serializer = new XmlSerializer(typeof(AllEvents));
            StringWriter textWriter = new StringWriter();
            XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings);
            serializer.Serialize(xmlWriter, events);

            string evtString = textWriter.ToString();
            evtString = evtString.Replace(" CombineOp=\"NONE\"", string.Empty);
            evtString = evtString.Replace(" Comp=\"NONE\"", string.Empty);
            evtString = evtString.Replace(" Op=\"NONE\"", string.Empty);
            evtString = evtString.Replace(" Target=\"SELF\"", string.Empty);
            evtString = evtString.Replace("Chance=\"1\" LogicalOp=\"ALWAYS\"", "LogicalOp=\"ALWAYS\"");
            evtString = evtString.Replace("<AnyTechResearched>false</AnyTechResearched>", string.Empty);
            evtString = evtString.Replace("<AnyEventFired>false</AnyEventFired>", string.Empty);
            evtString = evtString.Replace(" RandomChance=\"0\" RandomRoll=\"0\"", string.Empty);
            m_exportData.eventDataText = evtString;
        }
		
		
		
        // The abilities section is custom only when its exported text differs from the export of
        // the shipped abilities, so useDefaultAA here follows content rather than any earlier
        // setting.
        string aaDataText = ActiveAbilityExporter.StartExport(m_activeAbilities);
        string defaultAA = ActiveAbilityExporter.StartExport(GetDefaultActiveAbilities());
        if (!aaDataText.Equals(defaultAA))
        {
            m_exportData.aaDataText = aaDataText;
            useDefaultAA = false;
        }
        else
        {
            m_exportData.aaDataText = null;
            useDefaultAA = true;
        }
		
		// For the main language, the saved translations and the texts now in use are culled
		// against each other and then merged into the language data stored under that language's
		// name.
		string mainLanguage = m_ScenarioData.scenMainLanguage;
		
		if(!string.IsNullOrEmpty(mainLanguage))
		{
			
			Dictionary<string, string> importedPairs = CLocalisationManager.GetImportedLanguagePairs(mainLanguage);
			Dictionary<string, string> currentDict = GetCustomLanguagePairs(mainLanguage, true);
			
			
			
			//remove all strings save to txt that exist in the import pairs
			CullLanguagePairs(ref importedPairs, ref currentDict);
			
			
			Debug.Log("*** Old Strings ***");
			foreach(string o in importedPairs.Keys)
			{
				Debug.Log(o);
			}
			
			Debug.Log("*** New Strings ***");
			foreach(string o in currentDict.Keys)
			{
				Debug.Log(o);
			}
			
			m_exportData.localisationText[mainLanguage] = CLocalisationManager.LanguagePairsToData(mainLanguage, importedPairs, currentDict);
			
		}
		
        return m_exportData;
    }
	
	/// <summary>
	/// Records the name as the file being edited even when the folder does not exist, so a later
	/// LocalSaveEditing targets it.
	/// </summary>
	public bool CheckScenarioPathExists(string fileName)
    {
		fileName = Path.GetFileName(fileName);
		
			string defaultLocation = GetScenarioDataPath();
		
        string dir = Path.Combine(defaultLocation, fileName);
        currentlyEditingScenarioFileName = fileName;
        if (!Directory.Exists(dir))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the export as one file per section inside the scenario folder and creates the folder
    /// when needed. A save under a different name starts a fresh publish record, so the copy does
    /// not carry the original's publish ID. Each save sets hasPublished back to 0 but keeps the ID.
    /// An exception stops the remaining writes and is only logged.
    /// </summary>
    public void LocalSaveExport(string filename, ExportData export)
    {
		filename = Path.GetFileName(filename);
		
        string defaultLocation = GetScenarioDataPath();
		
        string dir = Path.Combine(defaultLocation, filename);
		
		if(currentlyEditingScenarioFileName != filename)
		{
			m_publishData = DefaultPublishData();
		}
		
        currentlyEditingScenarioFileName = filename;
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
		

		
		//Store updated counter from event screen before save
		m_publishData.imageCounterText = string.Empty;
        // Counters are stored as "key:count," with a trailing comma, the format LocalImport parses
        // back.
        foreach (KeyValuePair<string, int> entry in export.imageCounter)
        {
			m_publishData.imageCounterText += entry.Key + ":" + entry.Value + ",";
		}
		
		try
		{
			// EventStats is left out of the saved metadata because RemotePublishAndUpdate
			// recomputes it on publish.
			LocalMetaDataExport(filename, new MetaKeyType[] {MetaKeyType.EventStats});
			WriteDeleteFile(export.scenarioDataText, dir, "scenario.txt");
			WriteDeleteFile(export.diseaseDataText, dir, "disease.txt");
			WriteDeleteFile(export.routeDataText, dir, "routes.txt");
			WriteDeleteFile(export.countryDataText, dir, "countries.txt");
			WriteDeleteFile(export.eventDataText, dir, "events.txt");
            WriteDeleteFile(export.governmentActionsDataText, dir, "govactions_standard.txt");
            WriteDeleteFile(export.govNeuraxDataText, dir, "govactions_neurax.txt");
            WriteDeleteFile(export.govNecroaDataText, dir, "govactions_zombie.txt");
            WriteDeleteFile(export.govSimianDataText, dir, "govactions_simian_flu.txt");
            WriteDeleteFile(export.govVampireDataText, dir, "govactions_vampire.txt");
            WriteDeleteFile(export.aaDataText, dir, "aa.txt");
			
			string mainLanguage = m_ScenarioData.scenMainLanguage;
			if(!string.IsNullOrEmpty(mainLanguage))
			{
				// The main language's text is saved in a file named after its language code, taken
				// from the stored localisation text.
				string code = CLocalisationManager.GetLanguageCode(mainLanguage);
				WriteDeleteFile(m_exportData.localisationText[mainLanguage], dir, code + ".txt");
			}
			
			// Every PNG in the folder is deleted first, so icons the user removed do not survive;
			// the export's current icons are then written again with a .png extension.
			string[] oldimgs = Directory.GetFiles(dir, "*.png");
            foreach (var img in oldimgs)
            {
                File.Delete(img);
            }

            foreach (var ximg in export.GetCustomIcons())
            {
                byte[] bytes = ximg.Value.EncodeToPNG();
                string sname = ximg.Key;
                if (!sname.EndsWith(".png")) { sname += ".png"; }
                FileStream file = File.Open(Path.Combine(dir, sname), FileMode.Create);
                BinaryWriter binary = new BinaryWriter(file);
                binary.Write(bytes);
                file.Close();
            }
			
			m_publishData.hasPublished = 0;
			LocalSavePublish(filename, m_publishData);
		}
		catch(System.Exception ex)
		{
			Debug.Log(ex);
		}

    }
	
	/// <summary>
	/// Keeps m_publishData in step with the file being edited, then writes the record; an empty
	/// export text deletes publish.txt instead.
	/// </summary>
	public void LocalSavePublish(string filename, PublishData publish)
	{
        filename = Path.GetFileName(filename);
        if (filename == currentlyEditingScenarioFileName) { m_publishData = publish; }
        string defaultLocation = GetScenarioDataPath();

        string dir = Path.Combine(defaultLocation, filename);

		string publishText = PublishDataExporter.StartExport(publish);
		
		WriteDeleteFile(publishText, dir, "publish.txt");
	}
	
	/// <summary>
	/// Passing null to WriteDeleteFile deletes publish.txt when it exists.
	/// </summary>
	public void LocalDeletePublish(string filename)
	{
        filename = Path.GetFileName(filename);
        string defaultLocation = GetScenarioDataPath();

        string dir = Path.Combine(defaultLocation, filename);

		WriteDeleteFile(null, dir, "publish.txt");
	}

    /// <summary>
    /// Deletes a local file based on a specified fileName.
    /// </summary>
    /// <param name="filename">Filename to delete.</param>
    public bool LocalDelete(string filename)
    {
		// The metadata file lives beside the folder, so it is removed first. A folder that does
		// not exist counts as deleted. Attributes are reset because File.Delete refuses read-only
		// files.
		LocalMetaDataDelete(filename);
		
        filename = Path.GetFileName(filename);
        string defaultLocation = GetScenarioDataPath();

        string dir = Path.Combine(defaultLocation, filename);

        if (!Directory.Exists(dir))
        { return true; }

        string[] files = Directory.GetFiles(dir);
        foreach (var f in files)
        {
            File.SetAttributes(f, FileAttributes.Normal);
            File.Delete(f);
        }

		System.Threading.Thread.Sleep(100);
		
		if(currentlyEditingScenarioFileName == filename)
		{
			currentlyEditingScenarioFileName = null;
		}
        try
        {
            // A non-recursive delete fails when anything is left in the folder, such as a
            // subfolder; that case is logged and returns false.
            Directory.Delete(dir, false);
			} catch
			{
				Debug.Log("Cannot Delete Directory");
				return false;
			}
			return true;
    }

    /// <summary>
    /// The length check matters because an empty name combines to the data folder itself, which
    /// always exists after GetScenarioDataPath.
    /// </summary>
    public bool LocalExists(string filename)
    {
        filename = Path.GetFileName(filename);
        string defaultLocation = GetScenarioDataPath();
        string dir = Path.Combine(defaultLocation, filename);
        return filename.Length > 0 && Directory.Exists(dir);
    }

    public bool LocalScenarioInfoExists(string filename)
    {
        filename = Path.GetFileName(filename);
        string defaultLocation = GetScenarioDataPath();
        string dir = Path.Combine(defaultLocation, filename);
        return File.Exists(dir+"/scenario.txt");
    }

    /// <summary>
    /// Published means the record exists and has a non-empty ID; RemoteUnpublish clears the ID, so
    /// an unpublished item counts as not published.
    /// </summary>
    public bool IsLocalFilePublished(string filename)
    {
        PublishData data = LocalLoadPublish(filename);
        if (data == null) { return false; }
        return !string.IsNullOrEmpty(data.publishId);
    }

    /// <summary>
    /// False when the file has no readable publish record, whatever status is asked for.
    /// </summary>
    public bool IsLocalFileVisibility(string filename, VisibilityStatus status)
    {
        PublishData data = LocalLoadPublish(filename);
        return data != null && data.visibility == status;
    }

    /// <summary>
    /// Reads only scenario.txt and tags the result with the folder name; returns null when the file
    /// is absent.
    /// </summary>
    public ScenarioInformation GetScenarioInformation(string filename)
    {
        filename = System.IO.Path.GetFileName(filename);
        string dir = System.IO.Path.Combine(GetScenarioDataPath(), filename);

        if (File.Exists(dir + "/scenario.txt"))
        {
            StreamReader readFile = File.OpenText(dir + "/scenario.txt");
            ScenarioInformation info = DataImporter.ImportScenarioInformation(readFile.ReadToEnd());
            readFile.Close();
			info.filePath = filename;
            return info;
        }
        return null;
    }

	/// <summary>
	/// A null image name returns at once, without calling onTextureLoaded; a name without an
	/// extension gets ".png" added.
	/// </summary>
	public void GetLocalImageFromFile(string filename, string image, PNGLoader.TextureLoaded onTextureLoaded)
	{
		if(image == null) { return; }
		if(!image.EndsWith(".png"))  { image += ".png"; }
				
		PNGLoader.instance.LocalLoadPNG(image, System.IO.Path.Combine(GetScenarioDataPath(), filename), onTextureLoaded);
	}

	/// <summary>
	/// Rebuilds the in-memory publish record from a workshop item's tags without saving it. Tags
	/// are matched to the known category and language names without regard to case, and the first
	/// matching category wins.
	/// </summary>
	public void LocalCreatePublish(string publishID, VisibilityStatus vis, IList<string> tags){
		m_publishData = DefaultPublishData();
		m_publishData.publishId = publishID;
		m_publishData.hasPublished = 1;
		m_publishData.visibility = vis;
		
		List<string> languageTags = CLocalisationManager.GetLanguages().ToList();
		List<string> categoryTags = new List<string>(CSCategoryTags.categoryTags);
		
		
		List<string> foundCategoryTags = tags.Where(t => categoryTags.Contains(t, StringComparer.CurrentCultureIgnoreCase)).ToList();
		List<string> foundLanguageTags = tags.Where(t => languageTags.Contains(t, StringComparer.CurrentCultureIgnoreCase)).ToList();
		
		m_publishData.categoryTag = foundCategoryTags.Count > 0 ? foundCategoryTags[0] : string.Empty;
		m_publishData.languageTags = foundLanguageTags;
		
	}

    /// <summary>
    /// Writes each section's text to fixed file names on the desktop; any exception is logged, and
    /// the remaining writes are skipped.
    /// </summary>
    private void LocalDump(ExportData export)
    {
        string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        try
        {
            File.WriteAllText(dir + "/scenario_dump.txt", export.scenarioDataText);
            File.WriteAllText(dir + "/country_dump.txt", export.countryDataText);
            File.WriteAllText(dir + "/disease_dump.txt", export.diseaseDataText);
            File.WriteAllText(dir + "/routes_dump.txt", export.routeDataText);
            File.WriteAllText(dir + "/governmentActionsStandard_dump.txt", export.governmentActionsDataText);
            File.WriteAllText(dir + "/governmentActionsNeurax_dump.txt", export.govNeuraxDataText);
            File.WriteAllText(dir + "/governmentActionsNecroa_dump.txt", export.govNecroaDataText);
            File.WriteAllText(dir + "/governmentActionsSimian_dump.txt", export.govSimianDataText);
            File.WriteAllText(dir + "/aa.txt", export.aaDataText);
			
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        Debug.Log("dumped data to: " + dir);
    }

    /// <summary>
    /// Serialises the whole export with BinaryFormatter into memory; the result is what
    /// RemotePublishAndUpdate saves to cloud storage.
    /// </summary>
    private byte[] SerialiseScenario(ExportData export)
    {
        using (MemoryStream memStream = new MemoryStream())
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binForm = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            binForm.Serialize(memStream, export);
            byte[] result = memStream.GetBuffer();
            binForm = null;
            return result;
        }
    }

    /// <summary>
    /// Returns null when deserialisation throws or when the object is not an ExportData.
    /// </summary>
    public ExportData DeserialiseScenario(byte[] data)
    {
        try
        {
            object obj = null;
            using (MemoryStream memStream = new MemoryStream(data))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binForm = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                obj = binForm.Deserialize(memStream);
            }

            return obj as ExportData;
        }
        catch
        {
            Debug.Log("Local File Deserialisation Failed!");
            return null;
        }
    }

    /// <summary>
    /// Returns bare file names matching the extension in the scenario folder, or in the given
    /// folder; a missing folder makes Directory.GetFileSystemEntries throw.
    /// </summary>
    public string[] GetLocalFiles(string savename, string extension = ".txt", string customFolderPath = "")
    {
        savename = System.IO.Path.GetFileName(savename);
        string[] strArr = System.IO.Directory.GetFileSystemEntries(string.IsNullOrEmpty(customFolderPath)
                                                                   ? System.IO.Path.Combine(GetScenarioDataPath(), savename)
                                                                   : System.IO.Path.Combine(customFolderPath, savename)
                                                                   , "*" + extension);
        for (int i = 0; i < strArr.Length; ++i)
        {
            strArr[i] = System.IO.Path.GetFileName(strArr[i]);
        }

        return strArr;
    }

    /// <summary>
    /// Returns the folder names, newest first by scenario.txt's last write time. A folder without
    /// scenario.txt gets the earliest time the call can report, so it sorts last.
    /// </summary>
    public string[] GetLocalFolders()
    {
        string defaultLocation = GetScenarioDataPath();
        string[] strArr = System.IO.Directory.GetDirectories(defaultLocation);
		
        string[] resArr = new string[strArr.Length];
        long[] timeArr = new long[strArr.Length];
        for (int i = 0; i < resArr.Length; ++i)
        {
            resArr[i] = System.IO.Path.GetFileName(strArr[i]);
			timeArr[i] = System.IO.File.GetLastWriteTime(strArr[i] + System.IO.Path.DirectorySeparatorChar + "scenario.txt").Ticks;
        }
		
		// Sorting the times also reorders the names; reversing the names gives descending order.
		// For example, times 5, 9, 1 for a, b, c become b, a, c.
		System.Array.Sort(timeArr, resArr);
		System.Array.Reverse(resArr);
		
        return resArr;
    }
	
	/// <summary>
	/// False when there is no record or the ID does not parse; otherwise the handler decides.
	/// </summary>
	public bool IsLegacyFile(string filename)
	{
		PublishData publishData = ScenarioCreatorAPI.Instance.LocalLoadPublish(filename);
		if(publishData != null)
		{
			ulong publishId = 0;
			if(ulong.TryParse(publishData.publishId, out publishId))
			{
				return steamUGCHandler.IsItemLegacy(publishId);
			}
		}
		return false;
	}

    /// <summary>
    /// Treated as the user's own file when there is no record, no numeric ID, or no cached owner (a
    /// zero ID); otherwise the cached owner is compared with the signed-in user.
    /// </summary>
    public bool IsMyPublishedFile(string filename)
	{
		PublishData publishData = ScenarioCreatorAPI.Instance.LocalLoadPublish(filename);
		if(publishData != null)
		{
			ulong publishId = 0;
			if(ulong.TryParse(publishData.publishId, out publishId))
			{
				Steamworks.CSteamID itemOwner = steamUGCHandler.GetCachedUGCFileOwnerSteamID(publishId);
				if(itemOwner.m_SteamID == 0)
				{
					return true;
				}
				else
				{
					return itemOwner.m_SteamID == Steamworks.SteamUser.GetSteamID().m_SteamID;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns an empty string unless the record holds a numeric ID.
	/// </summary>
	public string GetSteamDirectoryPath(string filename)
	{
		PublishData publishData = ScenarioCreatorAPI.Instance.LocalLoadPublish(filename);
		if(publishData != null)
		{
			ulong publishId = 0;
			if(ulong.TryParse(publishData.publishId, out publishId))
			{
				return steamUGCHandler.GetSteamDirectoryPath(publishId);
			}
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Loads a folder from anywhere and writes its binary-serialised export to the cache as
	/// "&lt;name&gt;_data". Through LocalLoadExport, this also replaces m_metaData from the data
	/// folder's metadata file. Nothing is written when serialisation gives no bytes.
	/// </summary>
	public void CopyFolderToCacheDirectory(string folderPath, string cacheDirectory)
	{
		string filename = Path.GetFileName(folderPath);
		folderPath = folderPath.Replace(filename, string.Empty);
		string cacheFilePath = Path.Combine(cacheDirectory, filename);
		cacheFilePath += "_data";
		
		
		
		
		ExportData export = ScenarioCreatorAPI.Instance.LocalLoadExport(filename, folderPath);
		if(export != null)
		{
			byte[] data = ExportData.SerialiseScenario(export);
			if(data.Length > 0)
			{
				File.WriteAllBytes(cacheFilePath, data);
			}
		}
	}
	
	/// <summary>
	/// Returns the scenario folder under the user's local application data, with a trailing
	/// separator, so callers can append a name directly, and creates it on every call when it is
	/// missing.
	/// </summary>
	public string GetScenarioDataPath()
	{
		char delimiter = Path.DirectorySeparatorChar;
        string defaultLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
		defaultLocation = defaultLocation + delimiter + "Elvotix Creations" + delimiter + "Plague Inc. Evolved" + delimiter + "Scenario Creator" + delimiter;
		if(!(Directory.Exists(defaultLocation)))
		{
			Directory.CreateDirectory(defaultLocation);
		}

		return defaultLocation;    
    }
	
	/// <summary>
	/// Public and FriendsOnly map to their workshop values; any other status, None included,
	/// becomes Private.
	/// </summary>
	private Steamworks.ERemoteStoragePublishedFileVisibility GetVisibility(VisibilityStatus status)
	{
		switch(status)
		{
		case VisibilityStatus.Public:
			return Steamworks.ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
		
		case VisibilityStatus.FriendsOnly:
			return Steamworks.ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityFriendsOnly;
		
		default:
			return Steamworks.ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
		}
	}
	
	/// <summary>
	/// ulong.Parse throws for an empty or non-numeric ID, so callers must pass a stored numeric ID.
	/// </summary>
	private Steamworks.PublishedFileId_t ToPublishID(string scenarioID)
	{
		return new Steamworks.PublishedFileId_t(ulong.Parse(scenarioID));
	}

    /// <summary>
    /// Parses the shipped abilities again on every call; LocalExport and GetCustomLanguagePairs
    /// compare the scenario's abilities against this result.
    /// </summary>
    public IDictionary<EAbilityType, ActiveAbility> GetDefaultActiveAbilities()
    {
        string dataset = "Game/aa";
        string dataText = CUtils.LoadData(dataset);
        return DataImporter.ImportAbilities(dataText);
    }
	
/////// Government /////////////////
	
    public List<GovernmentAction> LoadDefaultGovActions(GovernmentAction.EActionDiseaseType actionType)
    {
        // ALL loads each of the five concrete types into both maps and returns null. A single type
        // is imported twice, once for the default map and once for the edited map, and the edited
        // list is returned. A type with no data file returns null.
        if (actionType == GovernmentAction.EActionDiseaseType.ALL)
        {
            LoadDefaultGovActions(GovernmentAction.EActionDiseaseType.STANDARD);
            LoadDefaultGovActions(GovernmentAction.EActionDiseaseType.NEURAX);
            LoadDefaultGovActions(GovernmentAction.EActionDiseaseType.NECROA);
            LoadDefaultGovActions(GovernmentAction.EActionDiseaseType.SIMIAN_FLU);
            LoadDefaultGovActions(GovernmentAction.EActionDiseaseType.VAMPIRE);
        }
        else
        {
            string actionData = GetActionDataFile(actionType);
            if (string.IsNullOrEmpty(actionData)) { return null; }
            string govDir = "World/GovernmentActions/";
            //Keep actionData around for safe diff comparisons of default data vs custom saved data
            string gData = CUtils.LoadData(govDir + actionData);
            m_defaultActions[actionType] = DataImporter.ImportGovernmentActions(gData, GovernmentAction.EActionDiseaseType.ALL);
            m_governmentActions[actionType] = DataImporter.ImportGovernmentActions(gData, GovernmentAction.EActionDiseaseType.ALL);

            return m_governmentActions[actionType];
        }
        return null;
    }

    /// <summary>
    /// Null when the type has never been loaded, for example ALL.
    /// </summary>
    public List<GovernmentAction> GetGovActionsList(GovernmentAction.EActionDiseaseType actionType)
    {
        if (m_governmentActions.ContainsKey(actionType))
        {
            return m_governmentActions[actionType];
        }
        return null;
    }
    /// <summary>
    /// Null when the type has never been loaded; callers compare these lists against the edited
    /// ones.
    /// </summary>
    public List<GovernmentAction> GetDefaultGovActionsList(GovernmentAction.EActionDiseaseType actionType)
    {
        if (m_defaultActions.ContainsKey(actionType))
        {
            return m_defaultActions[actionType];
        }
        return null;
    }

    /// <summary>
    /// The same base names are used for the shipped data and for the files saved in a scenario
    /// folder, NECROA included; ALL and other values give an empty string.
    /// </summary>
    private string GetActionDataFile(GovernmentAction.EActionDiseaseType actionType)
    {
        switch (actionType)
        {
            case GovernmentAction.EActionDiseaseType.STANDARD:
                return "govactions_standard";
            case GovernmentAction.EActionDiseaseType.NEURAX:
                return "govactions_neurax";
            case GovernmentAction.EActionDiseaseType.NECROA:
                return "govactions_zombie";
            case GovernmentAction.EActionDiseaseType.SIMIAN_FLU:
                return "govactions_simian_flu";
            case GovernmentAction.EActionDiseaseType.VAMPIRE:
                return "govactions_vampire";
            default:
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Non-empty data overwrites the file, and null or empty data deletes any existing file. A
    /// failed delete is logged as a warning, while a failed write throws to the caller.
    /// </summary>
    private void WriteDeleteFile(string data, string path, string file)
    {
        string dfile = path + "/" + file;
        if (!string.IsNullOrEmpty(data))
        {

			data.Replace("\r\n", System.Environment.NewLine);
			data.Replace("\n", System.Environment.NewLine);
			data.Replace("\r", System.Environment.NewLine);
            File.WriteAllText(dfile, data);
        }
		else if(File.Exists(dfile))
		{
            try
            {
                File.Delete(dfile);
            }
            catch
            {
                Debug.LogWarning("Failed To Delete File: " + dfile);
            }
		}
    }
	
	/// <summary>
	/// Returns null for a type without a listed description.
	/// </summary>
	public string GetDiseaseDescription(Disease.EDiseaseType disease)
    {
        string output = null;
        switch (disease)
		{
            case Disease.EDiseaseType.BACTERIA:
				output = "Most common cause of Plague. Unlimited potential";
				break;
			case Disease.EDiseaseType.BIO_WEAPON:
				output = "Exceptionally lethal pathogen that kills everything it touches";
				break;
			case Disease.EDiseaseType.FUNGUS:
				output = "Fungal spores struggle to travel long distances without special effort";
				break;
			case Disease.EDiseaseType.NANO_VIRUS:
				output = "Out of control, microscopic machine with a built in kill switch";
				break;
			case Disease.EDiseaseType.NECROA:
				output = "Unclassified. Early analysis suggests extreme regenerative abilities.";
				break;
			case Disease.EDiseaseType.NEURAX:
				output = "Manipulative organism that burrows into the brain";
				break;
			case Disease.EDiseaseType.PARASITE:
				output = "Parasitic lifestyle prevents DNA alteration from every day infection";
				break;
			case Disease.EDiseaseType.PRION:
				output = "Slow, subtle and extremely complex pathogen hidden inside the brain";
				break;
			case Disease.EDiseaseType.SIMIAN_FLU:
				output = "Genetically modified. Increases ape intelligence but untested on humans...";
				break;
			case Disease.EDiseaseType.VIRUS:
				output = "A rapidly mutating pathogen which is extremely hard to control";
				break;
			case Disease.EDiseaseType.VAMPIRE:
				output = "Sentient, mutagenic pathogen. Triggers a powerful thirst for blood!";
				break;
        }

        return output;
    }

    /// <summary>
    /// Returns an empty string for a type without a listed icon.
    /// </summary>
    public string GetDiseaseIcon(Disease.EDiseaseType type)
    {
        string iconName = string.Empty;
        switch (type)
        {
            case Disease.EDiseaseType.BACTERIA:
                iconName = "Bacteria";
                break;
            case Disease.EDiseaseType.BIO_WEAPON:
                iconName = "Bio_weapon";
                break;
            case Disease.EDiseaseType.FUNGUS:
                iconName = "Fungus";
                break;
            case Disease.EDiseaseType.NANO_VIRUS:
                iconName = "Nano_virus";
                break;
            case Disease.EDiseaseType.NECROA:
                iconName = "Necroa";
                break;
            case Disease.EDiseaseType.NEURAX:
                iconName = "Neurax";
                break;
            case Disease.EDiseaseType.PARASITE:
                iconName = "Parasite";
                break;
            case Disease.EDiseaseType.PRION:
                iconName = "Prion";
                break;
            case Disease.EDiseaseType.SIMIAN_FLU:
                iconName = "Simian_flu";
                break;
            case Disease.EDiseaseType.VAMPIRE:
                iconName = "Vampire";
                break;
            case Disease.EDiseaseType.VIRUS:
                iconName = "Virus";
                break;
        }
        return iconName;
    }
	
	/// <summary>
	/// Records the main language and stores its data under that name, the key LocalExport and
	/// LocalSaveExport read.
	/// </summary>
	public void SetMainCustomLanguage(string languageName, string data){
		m_ScenarioData.scenMainLanguage = languageName;
		m_exportData.localisationText[languageName] = data;
	}

    /// <summary>
    /// After the call, current holds only texts with no saved translation, and imported holds only
    /// saved translations whose text is still in use; keys are matched without regard to case. For
    /// example, imported {"title": "T", "old": "O"} and current {"Title": "Title", "Desc": "Desc"}
    /// become {"title": "T"} and {"Desc": "Desc"}.
    /// </summary>
    public void CullLanguagePairs(ref Dictionary<string, string> imported, ref Dictionary<string, string> current)
    {
        if (imported == null) { imported = new Dictionary<string, string>(); }
        if (current == null) { current = new Dictionary<string, string>(); }

        var culledCurrent = new Dictionary<string, string>();
        var culledImported = new Dictionary<string, string>();
        // Keys loaded from a file are lower-cased (CLocalisationManager.LanguageDataToPairs), the scenario's are not.
        var importedKeys = new HashSet<string>(imported.Keys, StringComparer.CurrentCultureIgnoreCase);
        var currentKeys = new HashSet<string>(current.Keys, StringComparer.CurrentCultureIgnoreCase);
        foreach (var pair in current)
        {
            if (!importedKeys.Contains(pair.Key))
            {
                culledCurrent[pair.Key] = pair.Value;
            }
        }

        foreach (var pair in imported)
        {
            if (currentKeys.Contains(pair.Key))
            {
                culledImported[pair.Key] = pair.Value;
            }
        }

        imported = culledImported;
        current = culledCurrent;

    }
	
	/// <summary>
	/// Get all text used in the scenario to be translated
	/// </summary>
	/// <param name="isMain">Plague 15th anniversary - had been overriding strings to a space - now have to add strings to main missing language to avoid this.</param>
	public Dictionary<string, string> GetCustomLanguagePairs(string languageName, bool isMain)
	{
        // Starts a new set of texts on each call, so AddText only works during this method. Every
        // non-empty text is collected from the scenario, disease, countries, actions, events and
        // abilities. m_countries and m_activeAbilities must be non-null.
        usedLanguageTags = new HashSet<string>();
        Dictionary<string, string> returnDict = new Dictionary<string, string>();
		
		ScenarioInformation Scenario = this.m_ScenarioData;
        Disease Disease = this.m_selectedDisease;
        List<Country> Countries = this.m_countries;
		
		#region Scenario details
        if (Scenario != null)
        {
            AddText(Scenario.scenTitle);
            AddText(Scenario.scenDescription);

            AddText(Scenario.scenInitPopup1Text);
            AddText(Scenario.scenInitPopup1Title);

            AddText(Scenario.scenInitPopup2Text);
            AddText(Scenario.scenInitPopup2Title);

            AddText(Scenario.scenEndMessageText);
            AddText(Scenario.scenEndMessageTitle);

            AddText(Scenario.scenEndGameTagline);
        }
		
		#endregion
		
		#region Disease
		if (Disease != null)
        {
            foreach (Technology tec in Disease.technologies)
            {
                if (tec == null) { continue; }
                AddText(tec.name);
                AddText(tec.description);
            }

        }
		
		#endregion
		#region Countries
		foreach (Country country in Countries)
        {
			
			if(country == null) { continue;}
           
            AddText(country.name);
            AddText(country.countryDescription);
            AddText(country.countryDescriptionExtended);
        }
		#endregion
		
		#region Government actions
		
		foreach (var actions in Instance.m_governmentActions)
		{
			var actionList = actions.Value;
			if (actionList == null) { continue; }

			foreach (var action in actionList)
			{
				if (action == null) { continue; }
				AddText(action.actionName);
				AddText(action.newsContent);
			}
		}
			
		#endregion
		
		#region GameEvents
		
		foreach (GameEvent ge in Instance.GameEvents)
		{
            if (ge == null) { continue; }
			foreach (EventOutcome eo in ge.eventOutcomes)
			{
                if (eo == null) { continue; }

                if (eo.popupTitle != null && !string.IsNullOrEmpty(eo.popupTitle.text)) { AddText(eo.popupTitle.text); }
				if (eo.popupMessage != null && !string.IsNullOrEmpty(eo.popupMessage.text)) { AddText(eo.popupMessage.text); }
				
				if (eo.newsMessages != null)
				{
                    for (int i = 0; i < eo.newsMessages.Count; ++i)
                    {
                        if (eo.newsMessages[i] != null && !string.IsNullOrEmpty(eo.newsMessages[i].text))
                        {
                            AddText(eo.newsMessages[i].text);
                        }
                    }
				}
			}
		}
		#endregion
		
		
		IDictionary<EAbilityType, ActiveAbility> defaultAA = GetDefaultActiveAbilities();
        foreach(KeyValuePair<EAbilityType, ActiveAbility> pairA in m_activeAbilities)
		{
            ActiveAbility Ability = pairA.Value;
            // Every ability key must also exist in the shipped abilities, because the indexer
            // throws for an absent key. Only texts that differ from the shipped ones are
            // collected.
            ActiveAbility defaultAbility = defaultAA[pairA.Key];
			if (Ability == null) { continue; }

            if (defaultAbility == null || Ability.aaTitle != defaultAbility.aaTitle) { AddText(Ability.aaTitle); }
            if (defaultAbility == null || Ability.aaDescription != defaultAbility.aaDescription) { AddText(Ability.aaDescription); }
            if (defaultAbility == null || Ability.aaDescriptionPc != defaultAbility.aaDescriptionPc) { AddText(Ability.aaDescriptionPc); }

		}
		
		HashSet<string> culledTags = new HashSet<string>();
		foreach(string str in usedLanguageTags)
		{
			if(string.IsNullOrEmpty(str)) { continue;}
			string lower = str.ToLower();
			if(!culledTags.Contains(lower))
			{
				// Texts whose lower-case form the localisation manager already knows as a tag are
				// skipped.
				if(!CLocalisationManager.LanguageHasLowerTag(lower))
				{
					// The main language maps each text to itself, and other languages map it to a
					// single space. For example, "My Title" gives ("My Title", "My Title") or ("My
					// Title", " ").
					returnDict[str] = isMain ? str : " ";
				}
			}
		}
		Dictionary<string,string> sorted = new Dictionary<string, string>();
		foreach(KeyValuePair<string, string> pair in returnDict)
		{
			sorted[pair.Key] = pair.Value;
		}
		return sorted;
	}
	
	/// <summary>
	/// Set to a new set at the start of each GetCustomLanguagePairs; AddText fills it and skips
	/// null, empty and repeated texts.
	/// </summary>
	HashSet<string> usedLanguageTags;
	void AddText(string text)
	{
		if(!string.IsNullOrEmpty(text))
		{
			if (!usedLanguageTags.Contains(text))
			{
				usedLanguageTags.Add(text);
			}
		}
	}
	
	/// <summary>
	/// True only for categories that are neither disabled nor required; FinialiseNewScenario uses
	/// it to decide which categories go into scenDefaultEvents.
	/// </summary>
	public bool IsCategoryAvailable(string category)
	{
		return !disabledCategories.Contains(category) && !requiredCategories.Contains(category);
	}
}
