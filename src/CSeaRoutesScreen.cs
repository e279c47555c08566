/*
 * Shows the sea routes that touch the selected country as a table of row prefabs. SelectCountry
 * finds the country's mesh, then, inside RunWithoutEvents, shows the table, destroys the old rows
 * and builds new ones from the scenario's selected sea routes. A coroutine repositions the table
 * at the end of the frame. The rows are kept in routeObjects: ClearRoutesTable empties it, and
 * InitialiseRoutesFromData reads each row's open state and count back from the route data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSeaRoutesScreen : CBaseCountryScreen
{
	public SeaRoutePrefab routePrefab;
	public UITable routeTable;
	public UIScrollView routeScrollView;

	public GameObject routesInstructionObject;
	public GameObject noRoutesObject;

	public GameObject noCountrySelected;

	/// <summary>
	/// Rows now in the table; they are destroyed and the list is cleared before each rebuild, so
	/// rows from a previously selected country do not remain.
	/// </summary>
	List<SeaRoutePrefab> routeObjects = new List<SeaRoutePrefab>();

	public override void Initialise()
	{
		base.Initialise();
		noCountrySelected.SetActive(true);
		EnableRouteEditor(false);
	}

	public override void Enter()
	{
		base.Enter();
		if (CurrentCountry == null)
			selectedCountryTitle.text = string.Empty;
		else
			selectedCountryTitle.text = CurrentCountry.name;
	}

	protected override void InitialiseUIFromData()
	{
		// An index of -1 means no country is selected, so the table is hidden before the base
		// class fills the UI.
		if (m_currentCountryIndex == -1)
			EnableRouteEditor(false);

		base.InitialiseUIFromData();
	}

	public override void SelectCountry(string id, bool force = false)
	{
		// Selecting the mesh that is already selected is ignored unless force is set, which avoids
		// rebuilding the same table.
		if (!force && selectedMesh != null && selectedMesh.name == id)
			return;

		selectedMesh = countryMeshes.Find(go => go.name == id);

		if (selectedMesh == null)
			return;

		Country c = ScenarioCreatorAPI.Instance.Countries.Find(g => g.id == id);

		selectedCountryTitle.text = c.name;

		// Clearing runs before PopulateRoutes, so the table holds only the new country's rows.
		RunWithoutEvents(() => { EnableRouteEditor(true); ClearRoutesTable(); PopulateRoutes(); });
		routeScrollView.UpdateScrollbars(true);

		noCountrySelected.SetActive(false);
	}

	void InitialiseRoutesFromData()
	{
		foreach (SeaRoutePrefab routeObject in routeObjects)
		{
			string otherCountry = routeObject.CountryID;

			// A route matches in either direction, because a stored route may list the current
			// country as its source or as its destination.
			TravelRoute route = ScenarioCreatorAPI.Instance.SelectedSeaRoutes.Find(tr => (tr.source.id == otherCountry && tr.destination.id == CurrentCountry.id) || (tr.destination.id == otherCountry && tr.source.id == CurrentCountry.id));

			// A positive frequency is an open route, as SeaRoutePrefab reads it; -1 marks a closed
			// one. For example a frequency of 0.25 gives a count of 4.
			bool open = route != null && route.frequency > 0f;
			if (open)
			{
				int counts = Mathf.RoundToInt(1.0f / route.frequency);
				routeObject.routeImportance.value = counts.ToString();
			}
			routeObject.routeToggle.value = open;
			
		}
	}

	void PopulateRoutes()
	{
		if (selectedMesh == null)
			return;

		m_currentCountryIndex = ScenarioCreatorAPI.Instance.Countries.FindIndex(g => g.id == selectedMesh.name);

		countryButtons.Find(b => b.name == CurrentCountry.id).GetComponent<UIToggle>().value = true;

		List<TravelRoute> routes = ScenarioCreatorAPI.Instance.SelectedSeaRoutes;
		List<TravelRoute> thisCountryRoutes = new List<TravelRoute>();

		// Add all connecting countries
		foreach (TravelRoute r in routes)
		{
			// Routes are collected whichever end the current country is on; the other end becomes
			// the row's country below.
			if (r.destination.id == CurrentCountry.id || r.source.id == CurrentCountry.id)
				thisCountryRoutes.Add(r);
		}
		
		// Exactly one of the instruction text and the empty-state text is shown, depending on
		// whether any route was found.
		if (thisCountryRoutes.Count > 0)
		{
			noRoutesObject.SetActive(false);
			routesInstructionObject.SetActive(true);
		}
		else
		{
			noRoutesObject.SetActive(true);
			routesInstructionObject.SetActive(false);
		}

		foreach (TravelRoute route in thisCountryRoutes)
		{
			SeaRoutePrefab prefab = RecycleHelper.InstanciatePrefab<SeaRoutePrefab>(routePrefab.gameObject, routeTable.transform).GetComponent<SeaRoutePrefab>();

			Country other = null;
			if (route.destination.id == CurrentCountry.id)
				other = route.source;
			else if (route.source.id == CurrentCountry.id)
				other = route.destination;

			if (other != null)
			{
				prefab.Initialise(other, route);
				routeObjects.Add(prefab);
				routeScrollView.UpdateScrollbars(true);
				// The displayed count is the rounded inverse of the frequency: 0.3 gives 1/0.3 ≈
				// 3.33, which is shown as 3.
				int counts = Mathf.RoundToInt((1.0f / route.frequency));
				prefab.routeImportance.value = counts.ToString();
			}
		}

		StartCoroutine(RepositionRouteTable());
		EnableRouteEditor(true);
	}

	TravelRoute FindCurrentRoute(string to)
	{
		string from = CurrentCountry.id;
		List<TravelRoute> routes = ScenarioCreatorAPI.Instance.SelectedSeaRoutes;
		// Matches either direction, like InitialiseRoutesFromData, and returns null when no route
		// joins the two countries.
		return routes.Find(tr => ((from == tr.source.id && to == tr.destination.id) || (to == tr.source.id && from == tr.destination.id)));
	}

	void ClearRoutesTable()
	{
		foreach (SeaRoutePrefab route in routeObjects)
			Destroy(route.gameObject);

		routeObjects.Clear();
	}

	private void EnableRouteEditor(bool state)
	{
		NGUITools.SetActive(this.routeTable.gameObject, state);
	}

	IEnumerator RepositionRouteTable()
	{
		// Reposition runs at the end of the frame, after the rows instantiated during this frame.
		yield return new WaitForEndOfFrame();
		routeTable.Reposition();
	}
}
