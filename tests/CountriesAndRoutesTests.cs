/*
 * Drives the editor's country and route screens of a new scenario through Session commands, then
 * checks the country names and the air and sea routes held by ScenarioCreatorAPI.Instance.
 * WorldScenario opens a screen and selects a country on it. AirRoutesOf flattens that country's
 * air routes into "source>destination:frequency" strings, so whole lists compare in order. The
 * asserted frequencies are the reciprocal of the importance typed: 5 gives 0.2, 2.5 gives 0.4 and
 * 4 gives 0.25.
 */
using System.Linq;
using Xunit;

public class CountriesAndRoutesTests
{
	/// <summary>
	/// Rows of a routes table are named "Route: " plus the destination id, or "Route: -" for a row
	/// added through addRouteButton.
	/// </summary>
	const string Air = "Air_Routes_Panel/routeTable/", Sea = "Sea_Routes_Panel/routeTable/";

	static Session WorldScenario(string screen, string country)
	{
		Session s = Session.NewScenario("worldToggle");
		s.Do("menu OpenScreen " + screen, "click " + screen + "/countryTable/" + country);
		return s;
	}

	static string[] AirRoutesOf(string country)
	{
		// A route counts for the country whether it is the source or the destination. A missing
		// destination prints "-", as in "japan>-:0.025".
		return ScenarioCreatorAPI.Instance.SelectedAirRoutes.Where(r => r.source.id == country || (r.destination != null && r.destination.id == country))
			.Select(r => r.source.id + ">" + (r.destination == null ? "-" : r.destination.id) + ":" + r.frequency).ToArray();
	}

	[Fact]
	public void ACountryIsRenamedAndResetToDefault() => Isolated.Run(() =>
	{
		Session s = WorldScenario("Country_Data_Panel", "brazil");
		Assert.Equal("label \"Brazil\"", s.Widget("Country_Data_Panel/selectedCountryTitle"));

		s.Do("set Country_Data_Panel/countryName Brasil");
		Assert.Equal("Brasil", ScenarioCreatorAPI.Instance.Countries.Find(c => c.id == "brazil").name);
		Assert.Equal("label \"Brasil\"", s.Widget("Country_Data_Panel/countryTable/brazil/Text"));

		// The reset restores the shipped name both in the model and in the country table's label.
		s.Do("click Country_Data_Panel/countryResetButton");
		Assert.Equal("Brazil", ScenarioCreatorAPI.Instance.Countries.Find(c => c.id == "brazil").name);
		Assert.Equal("label \"Brazil\"", s.Widget("Country_Data_Panel/countryTable/brazil/Text"));
	});

	[Fact]
	public void AnAirRouteIsAddedRedirectedGivenAnImportanceAndDeleted() => Isolated.Run(() =>
	{
		Session s = WorldScenario("Air_Routes_Panel", "egypt");
		Assert.Equal(new[] { "egypt>france:0.025", "egypt>germany:0.05" }, AirRoutesOf("egypt"));

		s.Do("click Air_Routes_Panel/addRouteButton", "click " + Air + "Route: -/destination/toggleButton", "click " + Air + "Route: -/destination/containerTable/Element - japan");
		Assert.Contains("egypt>japan:0.025", AirRoutesOf("egypt"));

		// The added row keeps its "Route: -" name after japan is picked, so the same path
		// redirects it: bolivia replaces japan rather than joining it.
		s.Do("click " + Air + "Route: -/destination/toggleButton", "click " + Air + "Route: -/destination/containerTable/Element - bolivia");
		Assert.Equal(new[] { "egypt>france:0.025", "egypt>germany:0.05", "egypt>bolivia:0.025" }, AirRoutesOf("egypt"));

		// Importance 5 is stored as frequency 1/5 = 0.2.
		s.Do("set " + Air + "Route: -/routeImportance 5");
		Assert.Contains("egypt>bolivia:0.2", AirRoutesOf("egypt"));

		s.Do("click " + Air + "Route: -/removeButton");
		Assert.Equal(new[] { "egypt>france:0.025", "egypt>germany:0.05" }, AirRoutesOf("egypt"));
	});

	[Fact]
	public void ANameAndAnImportanceStayAsTypedAfterAVisitToAnotherScreen() => Isolated.Run(() =>
	{
		Session s = WorldScenario("Air_Routes_Panel", "brazil");
		// After each edit the test changes screens or countries before asserting, so the typed
		// values must survive leaving their fields. 2.5 stays as 1/2.5 = 0.4.
		s.Do("set " + Air + "Route: france/routeImportance 2.5", "menu OpenScreen Country_Data_Panel", "click Country_Data_Panel/countryTable/germany",
			"set Country_Data_Panel/countryName Deutschland", "menu OpenScreen Air_Routes_Panel", "menu OpenScreen Country_Data_Panel");

		Assert.Equal("Deutschland", ScenarioCreatorAPI.Instance.Countries.Find(c => c.id == "germany").name);
		Assert.Equal(new[] { "brazil>france:0.4", "brazil>japan:0.05" }, AirRoutesOf("brazil"));
	});

	[Fact]
	public void AnAddAfterADeleteMakesNoRouteUntilADestinationIsPicked() => Isolated.Run(() =>
	{
		Session s = WorldScenario("Air_Routes_Panel", "egypt");
		// The row added after germany is deleted has no destination, so it puts no route into the
		// data.
		s.Do("click " + Air + "Route: germany/removeButton", "click Air_Routes_Panel/addRouteButton");

		Assert.Equal(new[] { "egypt>france:0.025" }, AirRoutesOf("egypt"));
	});

	[Fact]
	public void ResettingACountryResetsItsOwnAirRoutesAlone() => Isolated.Run(() =>
	{
		Session s = WorldScenario("Air_Routes_Panel", "egypt");
		// Egypt gains japan and loses germany. Then japan's "Route: -" row is removed and japan is
		// reset. The reset brings back japan>-:0.025 but leaves egypt's two edits in place.
		s.Do("click Air_Routes_Panel/addRouteButton", "click " + Air + "Route: -/destination/toggleButton", "click " + Air + "Route: -/destination/containerTable/Element - japan",
			"click " + Air + "Route: germany/removeButton", "click Air_Routes_Panel/countryTable/japan", "click " + Air + "Route: -/removeButton", "click Air_Routes_Panel/countryResetButton");

		Assert.Equal(new[] { "egypt>france:0.025", "egypt>japan:0.025" }, AirRoutesOf("egypt"));
		Assert.Contains("japan>-:0.025", AirRoutesOf("japan"));
	});

	[Fact]
	public void AnAirRouteImportanceThatIsNotANumberCountsAsTheFloorOfOne() => Isolated.Run(() =>
	{
		Session s = WorldScenario("Air_Routes_Panel", "egypt");
		// "many" is no number and is stored as frequency 1, the same as importance 1.
		s.Do("set " + Air + "Route: france/routeImportance many");

		Assert.Contains("egypt>france:1", AirRoutesOf("egypt"));
	});

	[Fact]
	public void TheSeaRoutesOfACountryAreShownWithTheirState() => Isolated.Run(() =>
	{
		Session s = WorldScenario("Sea_Routes_Panel", "egypt");
		// show prints one widget per line. The third "/"-separated part of a routeToggle line is
		// its row, so "Sea_Routes_Panel/routeTable/Route: brazil/routeToggle: toggle on" yields
		// "Route: brazil".
		Assert.Equal(new[] { "Route: brazil", "Route: france", "Route: japan" }, s.Do("show " + Sea.TrimEnd('/')).Split('\n').Where(l => l.EndsWith("routeToggle: toggle on"))
			.Select(l => l.Split('/')[2]).ToArray());

		s.Do("click " + Sea + "Route: japan/routeToggle", "set " + Sea + "Route: france/routeImportance 4");
		// Brazil is selected and then egypt again, so the rows read below belong to a freshly
		// selected egypt.
		s.Do("click Sea_Routes_Panel/countryTable/brazil", "click Sea_Routes_Panel/countryTable/egypt");

		Assert.Equal("toggle off", s.Widget(Sea + "Route: japan/routeToggle"));
		Assert.Equal("toggle on", s.Widget(Sea + "Route: france/routeToggle"));
		Assert.Equal("input \"4\"", s.Widget(Sea + "Route: france/routeImportance"));
		// Importance 4 on france reads 1/4 = 0.25, and the route switched off reads -1.
		Assert.Equal(new[] { 1f, 0.25f, -1f }, ScenarioCreatorAPI.Instance.SelectedSeaRoutes.Where(r => r.source.id == "egypt" || r.destination.id == "egypt").Select(r => r.frequency));
	});
}
