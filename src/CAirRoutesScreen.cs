/*
 * Edits the air routes of the selected country, which live in ScenarioCreatorAPI's shared
 * SelectedAirRoutes list, and shows one AirRoutePrefab row for each route that touches that
 * country. Selecting a country rebuilds the rows from the list. Adding a row creates only the row;
 * the TravelRoute itself is made or changed when a destination is picked in the row's dropdown.
 * Each row keeps the id of the route's other end in countryID, or "-" for a random route, which is
 * stored with a null destination. FindRouteOrReciprocal turns that id back into the route in
 * either direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CAirRoutesScreen : CBaseCountryScreen
{
    private List<AirRoutePrefab> routeObjects = new List<AirRoutePrefab>();
	
	public AirRoutePrefab routePrefab;
	public GameObject RouteEditor;
	public GameObject RouteEditorInstructions;
	
	public UIButton addRouteButton;
	public UITable routeTable;
	public UIScrollView routeScrollView;
	
	/// <summary>
	/// True between AddEventDelegates and RemoveEventDelegates. The row handlers return early while
	/// it is false, so values set while rows are rebuilt are not written back to routes.
	/// </summary>
	private bool eventsEnabled;

    public override void Initialise()
    {
        base.Initialise();

        EnableRouteEditor(false);
    }

    public override void Enter()
    {
        base.Enter();

        // Cleared so that the next SelectCountry for the same country is not skipped by its
        // same-mesh check.
        selectedMesh = null;

        minimap.ResetCountries();

		if(CurrentCountry == null){
			selectedCountryTitle.text = string.Empty;
		}
		else{
			selectedCountryTitle.text = CurrentCountry.name;
		}
    }

    protected override void AddEventDelegates()
    {
        base.AddEventDelegates();

        eventsEnabled = true;

        EventDelegate.Add(addRouteButton.onClick, onAddRouteClicked);
		
    }

    protected override void RemoveEventDelegates()
    {
        base.RemoveEventDelegates();

        eventsEnabled = false;

        EventDelegate.Remove(addRouteButton.onClick, onAddRouteClicked);
    }
	
	protected override void InitialiseUIFromData()
    {
		// With no country selected, the instructions replace the editor. Otherwise the base call
		// reselects the country with force, and SelectCountry turns the editor on.
		if(m_currentCountryIndex == -1){
			EnableRouteEditor(false);
		}
		
		base.InitialiseUIFromData();		
	}
	
	public override void SelectCountry(string id, bool force = false)
	{
        if (!force && selectedMesh != null && selectedMesh.name == id)
		{
			return;
		}

        selectedMesh = countryMeshes.Find(go => go.name == id);

        if (selectedMesh == null)
		{
			return;
		}

        // Unlike the base version, this leaves m_currentCountryIndex to PopulateRoutes, which
        // derives it from selectedMesh.
        Country selectedCountry = ScenarioCreatorAPI.Instance.Countries.Find(g => g.id == id);
		selectedCountryTitle.text = selectedCountry.name;

		// Rows are rebuilt with events off, so values set on the new rows do not reach the route
		// handlers.
		RunWithoutEvents(() => {
			EnableRouteEditor(true);
	        ClearRoutesTable();
	        PopulateRoutes();
	    });

		routeScrollView.UpdateScrollbars (true);

	}
	
	/// <summary>
	/// If a random route from this country already exists, the new row gets the first country in id
	/// order that is not this country and has no route with it in either direction. If every
	/// country is taken, nothing is added. Otherwise the row starts as a random destination. Only
	/// the row is made here, and its label shows the none text until a destination is picked.
	/// </summary>
	private void onAddRouteClicked()
	{
        Country newCountry = null;
        Country baseCountry = CurrentCountry;

        if (FindRouteOrReciprocal(baseCountry.id, "-") != null)
        {
            List<Country> cl = new List<Country>(ScenarioCreatorAPI.Instance.Countries);

            cl.Sort((a, b) => a.id.CompareTo(b.id));

            foreach (Country c in cl)
            {
                if (c.id != baseCountry.id && FindRouteOrReciprocal(baseCountry.id, c.id) == null)
                {
                    newCountry = c;
                    break;
                }
            }

            if (newCountry == null) return;
        }

        AirRoutePrefab route = AddRouteToTable(newCountry);

        route.destination.titleLabel.text = CLocalisationManager.GetText("UI_None");
		
		StartCoroutine(RepositionRouteTable());
    }

    /// <summary>
    /// Takes a row from the recycler, fills its dropdown and selects the destination id, or "-" for
    /// null. The two handlers are attached only after that selection, so it does not reach
    /// OnRouteDestinationSelected. Callers set countryID when the row stands for an existing route.
    /// </summary>
    private AirRoutePrefab AddRouteToTable(Country destination)
    {
        AirRoutePrefab route = RecycleHelper.InstanciatePrefab<AirRoutePrefab>(routePrefab.gameObject, routeTable.transform).GetComponent<AirRoutePrefab>();

        routeObjects.Add(route);

        routeScrollView.UpdateScrollbars(true);

        PopulateDestinationDropdown(route);

        string c = string.Empty;
        if (destination == null)
        {
            c = "-";
            Debug.Log("Found Random:- " + CurrentCountry.id);
        }
        else
        {
            c = destination.id;
        }

        route.destination.SetByValue(c);
        route.gameObject.name = "Route: " + c;

        route.ShowRemoveButton();

        EventDelegate.Add(route.routeImportance.onChange, OnRouteImportanceChanged);
        EventDelegate.Add(route.destination.onSelect, OnRouteDestinationSelected);

        return route;
    }

    /// <summary>
    /// Rebuilds a row's dropdown with a Random entry plus one entry per country. Each entry gets
    /// state true only when no route joins the current country to that value, so ends already in
    /// use get state false.
    /// </summary>
    private void PopulateDestinationDropdown(AirRoutePrefab route)
    {
        route.destination.Clear();

        bool state = FindRouteOrReciprocal(CurrentCountry.id, "-") == null;

        route.destination.AddElement(CLocalisationManager.GetText("Random"), state, "-", false, true);

        foreach (Country c in ScenarioCreatorAPI.Instance.Countries)
        {
			state = FindRouteOrReciprocal(CurrentCountry.id, c.id) == null;
            route.destination.AddElement(CLocalisationManager.GetText(c.name), state, c.id, true);
        }
    }
	
	/// <summary>
	/// Finds the route through the countryID of the input's parent row, so the event source must be
	/// a UIInput whose parent holds the AirRoutePrefab.
	/// </summary>
	private void OnRouteImportanceChanged()
	{
		if(!eventsEnabled)
		{
			return;
		}		
		string selectedRoute = UIInput.current.transform.parent.GetComponent<AirRoutePrefab>().countryID;
		
        TravelRoute tRoute = FindRouteOrReciprocal(CurrentCountry.id, selectedRoute);

		if(tRoute != null)
		{
			float imp;
            if (float.TryParse(UIInput.current.value, out imp))
            {
                // The value shown is the inverse of frequency and has a floor of 1: an input of 4
                // gives frequency 0.25, and 0 is reset to 1. Text that does not parse counts as
                // the floor.
                if (imp<1){imp=1; UIInput.current.value="1";}
                tRoute.frequency = 1f / imp;
            }
			else{
            	tRoute.frequency=1f;
            }
		}
	}
	

	/// <summary>
	/// Other-end id of the row being changed, set through SetLastRoute. OnRouteDestinationSelected
	/// uses it to find the route as it was before the new pick.
	/// </summary>
	private string lastRouteSelected = string.Empty;
	public void SetLastRoute(string lastRoute)
	{
		lastRouteSelected = lastRoute;
	}
	
	/// <summary>
	/// If this country is the route's source, the destination is replaced. If it is the
	/// destination, the source is replaced; a random pick instead turns the route round, so this
	/// country becomes the source with a null destination, the form random routes are stored in. If
	/// no route is found, CreateRoute adds one. A random pick passes "-" to FindCountryForID, and
	/// its null result stands for random.
	/// </summary>
	private void OnRouteDestinationSelected()
	{
		if(!eventsEnabled)
		{
			return;
		}		
		
		string selectedRouteDestination = UIDropdownPopupList.current.Value;
		
        TravelRoute tRoute = FindRouteOrReciprocal(CurrentCountry.id, lastRouteSelected);
        AirRoutePrefab rp = NGUITools.FindInParents<AirRoutePrefab>(UIDropdownPopupList.current.List.transform);

        if (tRoute!=null && CurrentCountry.id == tRoute.source.id)
        {
            Debug.Log("Found Existing  Route - Modifying");
            tRoute.destination = FindCountryForID(selectedRouteDestination);
        }
        else if (tRoute!=null && CurrentCountry.id == tRoute.destination.id)
        {
            Debug.Log("Found Existing  Route - Modifying");

            Country crntCountry = FindCountryForID(selectedRouteDestination);
            // Random
            if (crntCountry == null)
            {
                tRoute.source = tRoute.destination;
                tRoute.destination = null;
            }
            else
            {
                tRoute.source = crntCountry;
            }
        }
        else
        {
            Debug.Log("Adding new route prefab");
            CreateRoute(rp.gameObject, FindCountryForID(selectedRouteDestination));
			
        }
        // The row finds its route by the other end's id, so it follows the change.
        rp.countryID = selectedRouteDestination;

		UpdateAllDestinationDropdowns();	
	}
	
	/// <summary>
	/// Removes the route from the shared list and recycles the row, then refreshes every dropdown
	/// so the freed end shows as available again.
	/// </summary>
	public void DeleteRoute(AirRoutePrefab route)
	{
		Country baseCountry = CurrentCountry;
		string cid = route.countryID;		
        TravelRoute tRoute = FindRouteOrReciprocal(baseCountry.id, cid);
		ScenarioCreatorAPI.Instance.SelectedAirRoutes.Remove(tRoute);
		
		// The recycled row comes back from the next AddRouteToTable, whose SetByValue must not fire these.
		EventDelegate.Remove(route.routeImportance.onChange, OnRouteImportanceChanged);
		EventDelegate.Remove(route.destination.onSelect, OnRouteDestinationSelected);
		route.Recycle();
		
		routeObjects.Remove(route);

		UpdateAllDestinationDropdowns();
		
		StartCoroutine(RepositionRouteTable());
	}
	
	private void UpdateAllDestinationDropdowns()
	{
		foreach(AirRoutePrefab rp in routeObjects){
			PopulateDestinationDropdown(rp);
		}
	}
	
	private Country FindCountryForID(string id)
	{
        return ScenarioCreatorAPI.Instance.Countries.Find(c => c.id == id);
    }
    /// <summary>
    /// Adds a row for each route that has a source and touches the current country. A random route
    /// from it shows "-", a route ending at it shows its source, and a route starting at it shows
    /// its destination. A random route from another country gets no row.
    /// </summary>
    private void PopulateRoutes()
    {
		m_currentCountryIndex = ScenarioCreatorAPI.Instance.Countries.FindIndex(g => g.id == selectedMesh.name);

        countryButtons.Find(go => go.name == CurrentCountry.id).GetComponent<UIToggle>().value = true;

        foreach (TravelRoute route in ScenarioCreatorAPI.Instance.SelectedAirRoutes)
        {
			if(route.source == null){
				continue;
			}
			AirRoutePrefab routePrefab = null;
			if(route.destination == null ){			
				if(route.source.id == CurrentCountry.id){
					routePrefab = AddRouteToTable(route.destination);
					routePrefab.countryID = "-";
				}
			}
			else  if (route.destination.id == CurrentCountry.id)
			{
				routePrefab = AddRouteToTable(route.source);
				routePrefab.countryID = route.source.id;
			}
			else if (route.source.id == CurrentCountry.id)
			{
				routePrefab = AddRouteToTable(route.destination);
				routePrefab.countryID = route.destination.id;
			}
						
			if(routePrefab == null){continue;}

            // The field shows the rounded inverse of frequency: 0.025 shows 40, and 0.3 shows 3.
            int importance = Mathf.RoundToInt(1f / route.frequency);
            routePrefab.routeImportance.value = importance.ToString();
            EventDelegate.Add(routePrefab.routeImportance.onChange, OnRouteImportanceChanged);
        }
		
		StartCoroutine(RepositionRouteTable());
    }

    /// <summary>
    /// Destroys the rows rather than recycling them, and empties routeObjects so that later
    /// dropdown refreshes skip them.
    /// </summary>
    private void ClearRoutesTable()
    {		
        foreach (AirRoutePrefab c in routeObjects)
        {
            Destroy(c.gameObject);
        }
        routeObjects.Clear();
    }

	/// <summary>
	/// New routes start from this country, and a null newCountry makes a random route. The row was
	/// created before the route existed, so its countryID and importance are filled in here.
	/// </summary>
	private void CreateRoute(GameObject go, Country newCountry)
	{
        TravelRoute newRoute = new TravelRoute(.025f);
        newRoute.destination = newCountry;
        newRoute.source = CurrentCountry;

        int importance = Mathf.RoundToInt(1f / newRoute.frequency);

        go.GetComponent<AirRoutePrefab>().countryID = newCountry == null ? "-" : newCountry.id;
        go.GetComponent<AirRoutePrefab>().routeImportance.value = importance.ToString();

        ScenarioCreatorAPI.Instance.SelectedAirRoutes.Add(newRoute);
	}
	
	//Finds the original route no matter which coming from the origin or destination	
    private TravelRoute FindRouteOrReciprocal(string sourceID, string destID)
    {
        // Lookup is by source and destination, then the reverse direction; a "-" destination only
        // matches random routes from this source. Routes with no source match nothing, as
        // PopulateRoutes skips them.
        if (sourceID == "-")
        {
            return null;
        }

        TravelRoute route;
        if (destID == "-")
        {
            route = ScenarioCreatorAPI.Instance.SelectedAirRoutes.Find(tr => (tr.source != null && sourceID == tr.source.id && tr.destination == null));
        }
        else
        {
            route = ScenarioCreatorAPI.Instance.SelectedAirRoutes.Find(tr => (tr.destination != null && tr.source != null && tr.destination.id == destID && tr.source.id == sourceID));

            if (route == null)
            {
                route = ScenarioCreatorAPI.Instance.SelectedAirRoutes.Find(tr => (tr.destination != null && tr.source != null && tr.source.id == destID && tr.destination.id == sourceID));
            }
        }
        return route;
    }
	
	private void EnableRouteEditor(bool state)
	{
        NGUITools.SetActive(RouteEditor, state);
		NGUITools.SetActive(RouteEditorInstructions, !state);
	}
	
	/// <summary>
	/// Waits until the end of the frame so that rows added or recycled this frame are in place
	/// before the table lays them out.
	/// </summary>
	private IEnumerator RepositionRouteTable(){
		yield return new WaitForEndOfFrame();
		routeTable.Reposition();
	}
}
