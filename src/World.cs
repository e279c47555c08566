/*
 * Holds the shared state of one simulated game: countries, diseases, news, popups, vehicles, bonus
 * icons and per-turn change lists that other code reads and then clears. Initialise must run
 * first. It prefers scenario data over the text it is given, sets the static instance, imports
 * countries and routes, creates the event and government-action managers and totals the
 * population. Subclasses supply the turn logic through DoGameUpdate and the other abstract
 * members. GameUpdate and EventUpdate advance two separate turn counters. Population movement,
 * including horde apes held in a per-disease stash while they travel between countries, always
 * goes through Country.TransferPopulation.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using BravoVel;

public abstract class World 
{
	/// <summary>
	/// Created in Initialise. LoadEvents, LoadGovernmentActions, DoEventUpdate and
	/// CheckGovernmentActions use these managers, so they stay null until Initialise has run.
	/// </summary>
	[NonSerialized]
	public GameEventManager eventManager;
	[NonSerialized]
	public GovernmentActionManager governmentActionManager;

	/// <summary>
	/// A country's index here equals the countryNumber that AddCountry gives it, and
	/// GetCountry(int) indexes this list directly.
	/// </summary>
	[NonSerialized]
	public List<Country>	countries	= new List<Country> ();

	/// <summary>
	/// A disease's index here equals the id that AddDisease assigns. GetDisease and the per-disease
	/// arrays on ape hordes use that index.
	/// </summary>
	[NonSerialized]
	public List<Disease>	diseases	= new List<Disease> ();

	[NonSerialized]
	public List<IGame.NewsItem>	news	= new List<IGame.NewsItem> ();

	[NonSerialized]
	public List<PopupMessage> popupMessages = new List<PopupMessage>();

	[NonSerialized]
	public Disease winner = null;

	// CREATED/DESTROYED FORT TRACKING
	[NonSerialized]
	public List<Country>	createdForts	= new List<Country> ();
	[NonSerialized]
	public List<Country>	destroyedForts	= new List<Country> ();
	/// <summary>
	/// Forts still standing. UpdateDestroyedForts moves destroyed ones from this list into
	/// destroyedForts.
	/// </summary>
	[NonSerialized]
	public List<Country>	fortCountries	= new List<Country> ();

	[NonSerialized]
	public List<Country> updatedLabs	= new List<Country> ();
	[NonSerialized]
	public List<Country> updatedCoopLabs = new List<Country>();

	[NonSerialized]
	public List<Country> updatedColonies = new List<Country>();

	[NonSerialized]
	public List<LocalDisease> updatedCastles = new List<LocalDisease>();

	[NonSerialized]
	public List<Vampire> destroyedVampires = new List<Vampire> ();

	/// <summary>
	/// Private, so it is reached only through AddVehicle, GetVehicles and ClearVehicles.
	/// GetVehicles hands out the live list.
	/// </summary>
	List<Vehicle> vehicles = new List<Vehicle>();

	public List<BonusIcon> bonusIcons = new List<BonusIcon> ();

	public List<DynamicNewsItem> dynamicNews = new List<DynamicNewsItem>();
	/// <summary>
	/// Clear empties this list, but it leaves dynamicNews alone; only LoadDynamicNews replaces that
	/// list.
	/// </summary>
	public List<string> dynamicNewsSeen = new List<string>();

	public List<EAchievement> achievements = new List<EAchievement> ();

	/// <summary>
	/// A set, so calling SetNexus repeatedly for the same country keeps a single entry.
	/// </summary>
	public HashSet<Country> nexusCountries = new HashSet<Country>();

	[NonSerialized]
	public float scenarioScoreMultiplier = 1.0f;

	/// <summary>
	/// Both Initialise and Clear keep this at 1 or more. apeTotalPopulation gets no such floor in
	/// Initialise, and Clear does not reset it.
	/// </summary>
	[NonSerialized]
	public long totalPopulation = 1;
	[NonSerialized]
	public long apeTotalPopulation = 1;

	/// <summary>
	/// Set by Initialise. GetHordeFromCountry and GetHordeToCountry read trackedHordes through this
	/// static rather than through the receiver.
	/// </summary>
	public static World instance;

	public bool scenarioEventRestriction;
	public bool isScenario;

	public bool isSpeedRun;

	public long startDate;

	public int landRoutesMult = 11;

	[NonSerialized]
	internal bool testWinGame = false;

	public bool gameWon = false;
	public bool gameEnded = false;
	public IGame.EndGameResult gameEndResult;
	public int turnsUntilGameEnd = 0;

	public int eventTurn = 0;

	private int diseaseTurn = 0;

	/// <summary>
	/// The setter applies the same offset to diseaseTurn and _dt2, so changes made through the
	/// property keep them equal. SetDiseaseTurn writes only diseaseTurn. Example: both are 5, and
	/// SetDiseaseTurn(8) gives 8 against 5. Setting DiseaseTurn to 9 then adds 1 to each, giving 9
	/// against 6, so the gap remains.
	/// </summary>
	public int DiseaseTurn { 
		get { return diseaseTurn; }
		set {
			int offset = value - diseaseTurn;
			diseaseTurn += offset;
			_dt2 += offset;
		}
	}

	private int _dt2 = 0;

	internal void SetDiseaseTurn(int toTurn){
		diseaseTurn = toTurn;
	}

	internal bool CheckDiseaseTurn()
	{
		// True only while the two counters agree, which means no SetDiseaseTurn call has moved
		// diseaseTurn alone.
		bool ret = (diseaseTurn == _dt2);
		return ret;
	}

	internal IDictionary<string, IDictionary<int, int>> firedEvents = new Dictionary<string, IDictionary<int, int>> ();

	internal List<Vehicle> trackedHordes = new List<Vehicle>();

	internal List<Vehicle> trackedLabPlanes = new List<Vehicle> ();

	/// <summary>
	/// Cleared by Clear along with the other per-game collections.
	/// </summary>
	internal IDictionary<int, Country.PopulationPipe> countryTransferPipes = new Dictionary<int, Country.PopulationPipe> ();

    protected World(){

	}

	public abstract void StartSimulation();

	public abstract void DoGameUpdate(int turn);

	public abstract void UseActiveAbility(EAbilityType abilityType, Disease disease, IList<Vector3> positions, IList<Country> targetCountries, int presetInt = -1);

	public abstract Disease CreateDisease();

	public abstract Country CreateCountry();

	/// <summary>
	/// The scenario's countryData and routeData replace the passed text only when they are
	/// non-empty. countryOrderText always comes from the caller. instance is assigned before
	/// DataImporter.ImportWorld runs.
	/// </summary>
	public static World Initialise(World world, Scenario scenario, string countryText, string routeText, string countryOrderText)
	{
		if (scenario != null && !string.IsNullOrEmpty (scenario.countryData)) {
			countryText = scenario.countryData;
		}
		if (scenario != null && !string.IsNullOrEmpty (scenario.routeData)) {
			routeText = scenario.routeData;
		}

		instance = world;

		DataImporter.ImportWorld(world, countryText, routeText, countryOrderText);

		// These lines overwrite the scenario and speed-run flags, so any scenario options have to
		// be set after Initialise returns.
		world.isSpeedRun = false;
		world.scenarioEventRestriction = false;
		world.scenarioScoreMultiplier = 1.0f;
		world.isScenario = false;
		world.trackedHordes.Clear ();

		world.eventManager = new GameEventManager ();
		Debug.Log ("EVENT MANAGER CREATED");

		world.governmentActionManager = new GovernmentActionManager ();

		// The totals are rebuilt from each country's original populations after
		// Country.Initialise. With no countries, totalPopulation is clamped to 1 while
		// apeTotalPopulation stays 0.
		world.totalPopulation = 0;
		world.apeTotalPopulation = 0;

		foreach (Country c in world.countries)
		{
			c.Initialise ();
			world.totalPopulation += c.originalPopulation;
			world.apeTotalPopulation += c.apeOriginalPopulation;
		}
		if (world.totalPopulation < 1) 
		{
			world.totalPopulation = 1;
		}

		// Vehicle and BonusIcon counters restart from 0 for every world initialised here.
		Vehicle.ResetCounter (0);
		BonusIcon.ResetCounter (0);

		world.testWinGame = false;

		return world;	
	}

	/// <summary>
	/// Resets both turn counters and empties most collections. achievements, dynamicNews,
	/// trackedLabPlanes, updatedColonies, destroyedVampires, apeTotalPopulation, the managers and
	/// the scenario flags are left as they are. Setting DiseaseTurn to 0 goes through the property,
	/// so any gap left by SetDiseaseTurn carries over.
	/// </summary>
	public virtual void Clear(){
		countries.Clear ();

		eventTurn = 0;

		DiseaseTurn = 0;

		totalPopulation = 1;

		testWinGame = false;

		winner = null;
		gameWon = false;
		gameEnded = false;
		turnsUntilGameEnd = 0;

		dynamicNewsSeen.Clear();

		diseases.Clear ();
		news.Clear ();
		popupMessages.Clear();
		vehicles.Clear ();
		bonusIcons.Clear ();

		createdForts.Clear ();
		destroyedForts.Clear ();
		fortCountries.Clear ();

		firedEvents.Clear ();

		nexusCountries.Clear ();
		trackedHordes.Clear ();
		updatedLabs.Clear ();
		updatedCastles.Clear ();
		updatedCoopLabs.Clear ();

		countryTransferPipes.Clear ();
	}

	public void LoadDynamicNews(string newsData)
	{
		dynamicNews = DataImporter.ImportDynamicNews(newsData);
	}

	/// <summary>
	/// Both overloads forward to eventManager. The string overload defaults to STANDARD events with
	/// achievements disallowed.
	/// </summary>
	public void LoadEvents(string eventData = null, GameEvent.EEventDiseaseType eventType = GameEvent.EEventDiseaseType.STANDARD, bool allowAchievements = false, string categories = null) {
		eventManager.LoadEvents(eventData, eventType, allowAchievements, categories);
	}

	public void LoadEvents(byte[] eventData, GameEvent.EEventDiseaseType eventType, bool allowAchievements, string categories = null)
	{
		eventManager.LoadEvents(eventData, eventType, allowAchievements, categories);
	}

	public void LoadGovernmentActions(String actionData, GovernmentAction.EActionDiseaseType actionType) {
		governmentActionManager.LoadActions(actionData, actionType);
	}

    /// <summary>
    /// Registers the nexus country. If the disease has fewer than one infected there, one healthy
    /// person is moved across to seed it. For vampires that person goes to DEAD rather than
    /// INFECTED. The TURBO cheat then moves every remaining healthy person in the nexus to
    /// INFECTED.
    /// </summary>
    public virtual void SetNexus(Disease forDisease, Country forCountry) {
		forDisease.SetNexus (forCountry);
		nexusCountries.Add (forCountry);
		LocalDisease ld = forDisease.GetLocalDisease (forCountry);
		if (ld.allInfected < 1L) {
			Debug.Log ("INITIAL TRANSFER OF POP: " + forDisease.name + " in " + forCountry.name);
			if (forDisease.diseaseType == Disease.EDiseaseType.VAMPIRE) {
				// pop is added to dead since vampires are undead
				forDisease.nexus.TransferPopulation ((double)1, Country.EPopulationType.HEALTHY, forDisease, Country.EPopulationType.DEAD, (double)0);
			} else {
				forDisease.nexus.TransferPopulation ((double)1, Country.EPopulationType.HEALTHY, forDisease, Country.EPopulationType.INFECTED, (double)0);
			}
		}
		if (forDisease.HasCheat (Disease.ECheatType.TURBO)) {
			forDisease.nexus.TransferPopulation ((double)forDisease.nexus.totalHealthy, Country.EPopulationType.HEALTHY, forDisease, Country.EPopulationType.INFECTED, (double)0);
		}
	}

	/// <summary>
	/// Works like SetNexus for the second nexus, but it does not add the country to nexusCountries
	/// and has no vampire branch.
	/// </summary>
	public void SetSecondNexus(Disease forDisease, Country forCountry) {
		forDisease.secondNexus = forCountry;
		LocalDisease ld = forDisease.GetLocalDisease (forCountry);
		if (ld.allInfected < 1L) {
			Debug.Log ("INITIAL TRANSFER OF POP: " + forDisease.name + " in " + forCountry.name);
			forDisease.secondNexus.TransferPopulation ((double)1, Country.EPopulationType.HEALTHY, forDisease, Country.EPopulationType.INFECTED, (double)0);
		}
		if (forDisease.HasCheat(Disease.ECheatType.TURBO))
		{
			forDisease.secondNexus.TransferPopulation((double)forDisease.secondNexus.totalHealthy,Country.EPopulationType.HEALTHY, forDisease, Country.EPopulationType.INFECTED, (double)0);
		}
	}

	public virtual void CheckAndUpdateNexus(Disease forDisease, Country forCountry)
	{
		// by default do nothing.
		return;
	}

	public Disease GetDisease(int id) {
		// An out-of-range id is logged and returns null instead of throwing.
		if (id < 0 || id >= diseases.Count) {
			Debug.Log ("Invalid disease access");
			return null;
		}
		return diseases [id];
	}

	public void EventUpdate() {
		DoEventUpdate (eventTurn + 1);
	}

	/// <summary>
	/// Each turn the evaluation order rotates across diseases. Example: with 3 diseases at turn 4,
	/// (i + 4) % 3 evaluates indices 1, 2 and then 0. With no diseases the loop body never runs, so
	/// the modulo is never reached.
	/// </summary>
	public void DoEventUpdate(int turn) {
		eventTurn = turn;
		for (int i = 0; i < diseases.Count; i++)
		{
			eventManager.Evaluate(this, diseases[(i + eventTurn) % diseases.Count]);
		}
	}

	public void GameUpdate() {
		// The pre-increment goes through the DiseaseTurn property, so both counters advance
		// together before the new turn is passed on.
		this.DoGameUpdate (++DiseaseTurn);
	}

	public void CheckGovernmentActions(Country forCountry) {
		governmentActionManager.CheckGovernmentActions(forCountry);
	}

	/// <summary>
	/// The id is assigned before the Add, so it equals the list index. Disease.Initialise runs
	/// before the disease is in the list. isSpeedRun is copied when the disease is added, so later
	/// changes to the world flag do not reach it.
	/// </summary>
	public void AddDisease(Disease disease) {
		disease.id = diseases.Count;
		disease.isSpeedRun = isSpeedRun;
		disease.Initialise ();
		diseases.Add(disease);
	}

	public void AddCountry(Country country) {
		country.Initialise ();
		// countryNumber equals the list index the country is about to take.
		country.countryNumber = countries.Count;
		countries.Add(country);
	}

	public Country GetCountry(String id) {
		// Returns the first country whose id matches, or null when none does.
		return countries.Find (a => a.id == id);
	}

	public Country GetCountry(int number) {
		// There is no range check, so an out-of-range number throws ArgumentOutOfRangeException.
		return countries [number];
	}

	// draw some message on screen
	public void ShowGameEndMessage(Disease disease) {
		// Both the news item and the popup are built from the disease's end-message fields.
		AddNewsItem(new IGame.NewsItem(disease.endMessageTitle, disease, null, 3));
		popupMessages.Add(new PopupMessage(disease.endMessageImage, disease.endMessageTitle, CGameManager.GetDisplayDate(), disease.endMessageText, disease, null, PopupMessage.PopupType.Default));
	}

	public void AddNewsItem(IGame.NewsItem newsItem) {
		// Stamps the current disease turn onto the item before storing it.
		newsItem.turn = DiseaseTurn;
		news.Add(newsItem);
	}

    public List<IGame.NewsItem> GetNewsItems() {
		return news;
	}

	public void ClearNewsItems() {
		news.Clear ();
	}

	public void AddVehicle(Vehicle vehicle) {
		vehicles.Add (vehicle);
	}

	public List<Vehicle> GetVehicles() {
		return vehicles;
	}

	public void ClearVehicles() {
		vehicles.Clear ();
	}

	public Vehicle GetHordeFromCountry(Country country){
		// Returns the first tracked horde currently in the country, or null when none is.
		for (int i = 0; i < instance.trackedHordes.Count; i++) {
			Vehicle horde = instance.trackedHordes [i];
			if (horde.currentCountry == country) {
				return horde;
			}
		}
		return null;
	}

	public Vehicle GetHordeToCountry(Country country){
		for (int i = 0; i < instance.trackedHordes.Count; i++) {
			Vehicle horde = instance.trackedHordes [i];
			if (horde.destination == country) {
				return horde;
			}
		}
		return null;
	}

	public void TrackHorde(Vehicle vehicle){
		// Only ZombieHorde vehicles are tracked. Any other type is logged and ignored.
		if (vehicle.type == Vehicle.EVehicleType.ZombieHorde) {
			trackedHordes.Add (vehicle);
		} else {
			 Debug.LogWarning ("Unable to track vehicle : " + vehicle.type);
		}
	}

	public void TrackLabPlane(Vehicle vehicle){
		// Only airplanes of the ApeLabPlane subtype are tracked.
		if (vehicle.type == Vehicle.EVehicleType.Airplane && vehicle.subType == Vehicle.EVehicleSubType.ApeLabPlane) {
			trackedLabPlanes.Add (vehicle);
		} else {
			Debug.LogWarning ("Unable to track plane vehicle : " + vehicle.type);
		}
	}

	public void VehicleArrived(Vehicle vehicle, int presetInt = -1) {
		// A replay event is recorded unless a replay is playing or the vehicle is a MiniFort. The
		// destination then handles the arrival, the vehicle is destroyed, and it is removed from
		// both tracked lists. Remove does nothing when the vehicle is absent.
		if (!CGameManager.game.IsReplayActive && vehicle.subType != Vehicle.EVehicleSubType.MiniFort)
		{
			CGameManager.game.ReplayData.AddEvent(ReplayData.ReplayEventType.VEHICLE_ARRIVED, DiseaseTurn, eventTurn, null, vehicle.id);
		}
		vehicle.destination.VehicleArrived(vehicle, presetInt);
		vehicle.Destroy ();
		trackedHordes.Remove (vehicle);
		trackedLabPlanes.Remove(vehicle);
	}

	public void DroneStartCircling(Vehicle v) {
        if (!CGameManager.game.IsReplayActive)
        {
            CGameManager.game.ReplayData.AddEvent(ReplayData.ReplayEventType.DRONE_CIRCLE, World.instance.DiseaseTurn, World.instance.eventTurn, v.actingDisease, v.id);
        }
		// The subtype switches only after the replay event has been recorded.
		v.subType = Vehicle.EVehicleSubType.TargetingDrone_Circular;
	}

	public void DroneDestroyed(Vehicle v) {
        if (!CGameManager.game.IsReplayActive)
        {
            CGameManager.game.ReplayData.AddEvent(ReplayData.ReplayEventType.DRONE_DESTROYED, World.instance.DiseaseTurn, World.instance.eventTurn, v.actingDisease, v.id);
        }
        Debug.Log("DRONE DESTROYED IN: " + v.destination.id);
		// When the drone is destroyed, the disease's local state in the destination has its
		// consume flag reset and its vampire activity raised by 15.
		LocalDisease ld = v.actingDisease.GetLocalDisease (v.destination);
		ld.consumeFlag = 0;
		ld.localVampireActivity += 15f;
    }

    public void ResetDroneData(Vehicle droneVehicle)
    {
        Disease disease = droneVehicle.actingDisease;
        disease.daysSinceGlobalDrone = 0;
		// The threshold grows by 4% and is truncated. Example: 100 becomes 104, but 10 stays 10
		// because 10.4 truncates back to 10.
		disease.droneThreshold = (int)(disease.droneThreshold * 1.04f);
	}

    /// <summary>
    /// Unlike VehicleArrived, no replay event is recorded, the destination is not notified and
    /// trackedLabPlanes is left untouched.
    /// </summary>
    public void VehicleDisappeared(Vehicle vehicle) {
		vehicle.Destroy ();
		trackedHordes.Remove (vehicle);
	}
	
	public virtual void AddBonusIcon(BonusIcon bonusIcon) {
		bonusIcon.bornTurn = DiseaseTurn;
		bonusIcons.Add (bonusIcon);
	}

	public List<BonusIcon> GetBonusIcons() {
		return bonusIcons;
	}

	public void ClearBonusIcons() {
		bonusIcons.Clear ();
	}

	// returns true if the click on the icon was handled
	public bool ClickBonusIcon(BonusIcon bonusIcon, Disease clicker) {
		// Checks are made in order: the owner clicking, then in co-op any click acting for the
		// owner, then stealing. A click by someone else outside co-op succeeds only if CanSteal
		// allows it.
		if (clicker == bonusIcon.disease) {
			clicker.OnBonusIconClicked (bonusIcon);
			return true;
		} else if (CGameManager.IsCoopMPGame) {
            bonusIcon.disease.OnBonusIconClicked(bonusIcon);
            return true;
        } else if (clicker.CanSteal (bonusIcon)) {
			Debug.Log ("Bonus icon: " + bonusIcon.id + " stolen by: " + clicker.id);
			clicker.StealBonusIcon (bonusIcon);
			return true;
		} else {
			Debug.Log ("Bonus icon: " + bonusIcon.id + " clicked by: " + clicker.id  
				+ " - owner: " + (bonusIcon.disease == null ? "null" : bonusIcon.disease.id.ToString ()) 
				+ " clicker: " + (clicker == null ? "null" : clicker.id.ToString ()) + " but unable to steal");
			return false;
		}
	}

	public void HideBonusIcon(BonusIcon bonusIcon) {
		bonusIcon.disease.OnBonusIconHidden(bonusIcon);
	}



	public void AddNeuraxBubble(Country inCountry, Disease disease) {
		// AddBonusIcon stamps the current disease turn as the icon's birth turn.
		this.AddBonusIcon(new BonusIcon(disease, inCountry, BonusIcon.EBonusIconType.NEURAX));
	}

    public void AddAchievement(EAchievement achievement) {
		// Achievements are recorded when no game exists, when the game is not a tutorial, or once
		// the tutorial's Free Play section is complete.
		if (CGameManager.game == null || CGameManager.gameType != IGame.GameType.Tutorial || TutorialSystem.IsModuleSectionComplete ("Free Play")) {
			achievements.Add (achievement);
		}
	}

    public void ClearAchievements() {
        achievements.Clear ();
	}

	public void UpdateApeLab(Country country) {
		updatedLabs.Add (country);
	}

	public void UpdateCoopLab(Country country) {
		updatedCoopLabs.Add (country);
	}

	public void UpdateCastle(LocalDisease ld) {
		updatedCastles.Add(ld);
	}

	public void ClearApeLabs() {
		updatedLabs.Clear ();
	}

	public void ClearCoopLabs() {
		updatedCoopLabs.Clear ();
	}

	public void ClearCastles() {
		updatedCastles.Clear();
	}

	public List<Country> GetUpdatedLabs() {
		return updatedLabs;
	}

	public List<Country> GetUpdatedCoopLabs() {
		return updatedCoopLabs;
	}

	public List<LocalDisease> GetUpdatedCastles() {
		return updatedCastles;
	}

	// COLONIES
	public void UpdateApeColony(Country country) {
		updatedColonies.Add(country);
	}

	public void ClearApeColonies() {
		updatedColonies.Clear ();
	}

	public List<Country> GetUpdatedColonies() {
		return updatedColonies;
	}

	// FORTS
	public void AddFort(Country country) {
		fortCountries.Add (country);
		createdForts.Add (country);
	}

	/// <summary>
	/// Uses two passes so that fortCountries is not changed while it is being scanned. Destroyed
	/// forts stay in destroyedForts until ClearForts empties it.
	/// </summary>
	public void UpdateDestroyedForts() {
		List<Country> forts = new List<Country> ();

		for (int i = 0; i < fortCountries.Count; i++) {
			if (fortCountries [i].fortState == EFortState.FORT_DESTROYED) {
				forts.Add (fortCountries [i]);
			}
		}

		for (int i = 0; i < forts.Count; i++) {
			fortCountries.Remove (forts [i]);
			destroyedForts.Add (forts [i]);
		}
	}

	/// <summary>
	/// Returns copies, so a caller can call ClearForts while still holding the result.
	/// </summary>
	public Country[] GetCreatedForts() {
		return createdForts.ToArray ();
	}

	public Country[] GetDestroyedForts() {
		return destroyedForts.ToArray ();
	}

	public void ClearForts() {
		createdForts.Clear ();
		destroyedForts.Clear ();
	}

	/// <summary>
	/// The dead total sums over diseases. GetTotalHealthy, by contrast, sums over countries.
	/// </summary>
	public long GetTotalDead() {
		long total = 0;
		for (int i = 0; i < diseases.Count; i++) {
			total += diseases [i].GetCurrentTotalKilled ();
		}
		return total;
	}

	public long GetTotalInfected() {
		long total = 0;
		for (int i = 0; i < diseases.Count; i++) {
			total += diseases [i].GetCurrentTotalControlledInfected ();
		}
		return total;
	}

	public long GetTotalHealthy() {
		long total = 0;
		for (int i = 0; i < countries.Count; i++) {
			total += countries [i].totalHealthy;
		}
		return total;
	}

	public void HordeKilled(Vehicle horde) {
		// Applies only to a horde between countries that has a last country. For each disease, the
		// horde's apes, capped at that disease's apeHordeStash, become APE_DEAD in the last
		// country and are taken out of the stash. Example: 500 apes with a stash of 300 kills 300
		// and leaves the stash at 0.
		if (horde.currentCountry == null && horde.lastHordeCountry != null) {
			for (int j = 0; j < horde.apes.Length; j++) {
				long foundAtJ = horde.apes [j];
				if (foundAtJ > 0) {

					Disease dis = GetDisease (j);
					if (foundAtJ > dis.apeHordeStash) {
						foundAtJ = dis.apeHordeStash;
					}

					horde.lastHordeCountry.TransferPopulation((double)foundAtJ, Country.EPopulationType.NONE, dis, Country.EPopulationType.APE_DEAD, (double)0);
					dis.apeHordeStash -= foundAtJ;
				}
			}
		}

		VehicleDisappeared (horde);

	}

	public void ChangeApeHordeCountry(Vehicle apeHorde, Country from, Country to) {
		// The moving flag is cleared only when from is the country the horde is currently in.
		if (from == apeHorde.currentCountry && from != null) {
			from.apeHordeMoving = false;
		}

		// A horde with no apes array logs an error and returns before any population moves.
		if (apeHorde.apes == null) {
			Debug.LogError ("HORDE CHANGING COUNTRY WITH NO APES! ID " + apeHorde.id);
			return;
		}

		for (int j = 0; j < apeHorde.apes.Length; j++) {
			long foundAtJ = apeHorde.apes [j];
			if (foundAtJ > 0) {
				float enteredDeadPopulation = apeHorde.apesEnteringDead[j];
				float hordeRatio = apeHorde.apesHordeRatio[j];
				long stashed = apeHorde.apesStashed[j];
				Disease dis = GetDisease (j);
				// Leaving into transit: the horde's count first drops by the ape deaths since it
				// entered, scaled by hordeRatio. Example: 1000 apes, apeDeadPopulation 250,
				// entered at 50, ratio 0.5 gives 1000 − 200 × 0.5 = 900. The stash then gains that
				// amount minus the value TransferPopulation returns.
				if (from != null && to == null) {
					LocalDisease ld = from.GetLocalDisease (dis);
                    foundAtJ = (long)(foundAtJ - Mathf.Max(0f, ld.apeDeadPopulation - enteredDeadPopulation) * hordeRatio);
                    stashed = foundAtJ;

                    stashed = (long)(stashed - from.TransferPopulation((double)stashed,
						Country.EPopulationType.APE_INFECTED,
						dis,
						Country.EPopulationType.NONE, (double)0));
					dis.apeHordeStash += stashed;

                } else if (from == null && to != null) {
					to.TransferPopulation((double)stashed,
						Country.EPopulationType.NONE,
						dis,
						Country.EPopulationType.APE_INFECTED,
						(double)0);
					LocalDisease toLd = to.GetLocalDisease (dis);
					enteredDeadPopulation = toLd.apeDeadPopulation;
					dis.apeHordeStash -= stashed;
					stashed = 0;
                    
                } else if (from != null && to != null) {

					LocalDisease fromLd = from.GetLocalDisease (dis);
					foundAtJ = (long)(foundAtJ - Mathf.Max(0f, fromLd.apeDeadPopulation - enteredDeadPopulation) * hordeRatio);
					long moveAmount = foundAtJ;

					moveAmount = (long)(moveAmount - from.TransferPopulation((double)moveAmount, 
						Country.EPopulationType.APE_INFECTED, 
						dis, 
						Country.EPopulationType.NONE, (double)0));
					to.TransferPopulation((double)moveAmount, 
						Country.EPopulationType.NONE, 
						dis, 
						Country.EPopulationType.APE_INFECTED,
						(double)0);

					LocalDisease toLd2 = to.GetLocalDisease (dis);
					enteredDeadPopulation = toLd2.apeDeadPopulation;

                }

				// The horde's arrays are written back for this disease. hordeRatio itself is never
				// changed here.
				apeHorde.apesHordeRatio [j] = hordeRatio;
				apeHorde.apesEnteringDead [j] = enteredDeadPopulation;
				apeHorde.apes [j] = foundAtJ;
				apeHorde.apesStashed [j] = stashed;
			}
		}
	}

	public void EvolveRandomTech(Disease disease, string[] randomTech, Country country) {
		Technology tech = disease.EvolveRandomTech (randomTech);

		// mutatedThisTurn is set whenever a tech evolves, even if no popup is shown. string.Format
		// fills only {0} with the grid type and leaves the %s markers untouched.
		if (tech != null) {
			disease.mutatedThisTurn = true;
			StringParameter diseaseName = new StringParameter ("disease.name", null);
			StringParameter techName = new StringParameter (null, tech.name);
			String message = string.Format ("%s has mutated and developed the %s {0} without using DNA points", tech.gridType);

			ParameterisedString popupTextString = new ParameterisedString (message, diseaseName, techName);
			ParameterisedString popupTitleString = new ParameterisedString (string.Format ("%s {0} mutated", tech.gridType), techName);

			// Standard
			if (!CGameManager.IsMultiplayerGame) {
				string img = "popup_disease";
				if (disease.diseaseType == Disease.EDiseaseType.VAMPIRE) {
					img = "vamp_shadow_plague";
				}
				popupMessages.Add (new PopupMessage (img, popupTitleString, CGameManager.GetDisplayDate (), popupTextString, disease, country, PopupMessage.PopupType.Default));
			}
			// MP
			else if (disease == CNetworkManager.network.LocalPlayerInfo.disease){
				popupMessages.Add (new PopupMessage ("Mp_popup_disease", popupTitleString, CGameManager.GetDisplayDate (), popupTextString, disease, country, PopupMessage.PopupType.Default));
			}
		}
	}

	public void DeEvolveRandomTech(Disease disease) {
		Technology tech = disease.DeEvolveRandomTech (null);

		if (tech != null) {
			disease.mutatedThisTurn = true;
			StringParameter diseaseName = new StringParameter ("disease.name", null);
			StringParameter techName = new StringParameter (null, tech.name);

			// The title and text tags are built from the grid type name plus fixed prefixes and
			// suffixes.
			string msgTitleTag = "MP_Mutation_Devolve_" + tech.gridType.ToString () + "_Title";
			string msgTag = "MP_Mutation_Devolve_" + tech.gridType.ToString () + "_Text";

			ParameterisedString popupTitleString = new ParameterisedString (msgTitleTag, techName);
			ParameterisedString popupTextString = new ParameterisedString (msgTag, diseaseName, techName);

			// The warning popup is added only when the de-evolved disease belongs to the local
			// player.
			if (disease == CNetworkManager.network.LocalPlayerInfo.disease) {
				popupMessages.Add (new PopupMessage ("Mp_popup_disease", popupTitleString, CGameManager.GetDisplayDate (), popupTextString, disease, null, PopupMessage.PopupType.Warning));
			}
		}
	}
}
