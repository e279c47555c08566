using UnityEngine;

/// <summary>
/// Sea-route row of the sea routes screen: the country at the other end of the route, a toggle
/// that opens or closes the route, and its importance (the inverse of its frequency). Changes
/// are written straight into the route.
/// </summary>
public class SeaRoutePrefab : RecycleHelper
{
	/// <summary>
	/// Name of the country at the other end.
	/// </summary>
	public UILabel countryName;

	/// <summary>
	/// Open (on) or closed (off). A closed route has frequency -1, as ScenarioCreatorAPI marks a
	/// default route the scenario leaves out, and is not exported.
	/// </summary>
	public UIToggle routeToggle;

	/// <summary>
	/// Importance as a whole number of at least 1; frequency = 1 / importance.
	/// </summary>
	public UIInput routeImportance;

	private Country otherCountry;
	private TravelRoute travelRoute;

	public string CountryID
	{
		get { return otherCountry != null ? otherCountry.id : null; }
	}

	public void Initialise(Country other, TravelRoute route)
	{
		otherCountry = other;
		travelRoute = route;
		gameObject.name = "Route: " + other.id;

		EventDelegate.Remove(routeToggle.onChange, OnRouteToggled);
		EventDelegate.Remove(routeImportance.onChange, OnRouteImportanceChanged);

		if (countryName != null)
		{
			countryName.text = CLocalisationManager.GetText(other.name, true);
		}
		routeToggle.value = route.frequency > 0f;

		EventDelegate.Add(routeToggle.onChange, OnRouteToggled);
		EventDelegate.Add(routeImportance.onChange, OnRouteImportanceChanged);
	}

	private void OnRouteToggled()
	{
		if (travelRoute == null)
		{
			return;
		}
		travelRoute.frequency = routeToggle.value ? 1f / ReadImportance() : -1f;
	}

	private void OnRouteImportanceChanged()
	{
		if (travelRoute == null || !routeToggle.value)
		{
			return;
		}
		float importance = ReadImportance();
		// Showing a route's importance sets the input too; that must not round its frequency.
		if (travelRoute.frequency > 0f && Mathf.RoundToInt(1f / travelRoute.frequency) == Mathf.RoundToInt(importance))
		{
			return;
		}
		travelRoute.frequency = 1f / importance;
	}

	/// <summary>
	/// The importance typed in, as the air routes screen reads it: below 1 is set back to 1, and
	/// text that is not a number counts as 1.
	/// </summary>
	private float ReadImportance()
	{
		float importance;
		if (!float.TryParse(routeImportance.value, out importance))
		{
			return 1f;
		}
		if (importance < 1f)
		{
			importance = 1f;
			routeImportance.value = "1";
		}
		return importance;
	}
}
