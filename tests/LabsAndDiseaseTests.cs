/*
 * Checks what happens to scenario data when editor labs are switched off, and how a newly chosen
 * disease type reaches the disease panel, its abilities and existing events. Each test opens a new
 * scenario with the named labs on and acts through Session commands. It then reads results from
 * widgets, from ScenarioCreatorAPI and, in one case, from the saved scenario file.
 */
using System.IO;
using System.Linq;
using Xunit;

public class LabsAndDiseaseTests
{
	/// <summary>A new scenario with the labs named (diseaseToggle, worldToggle, governmentToggle, eventsToggle) on.</summary>
	static Country Brazil { get { return ScenarioCreatorAPI.Instance.Countries.Find(c => c.id == "brazil"); } }

	[Fact]
	public void TurningTheWorldLabOffWithAChangedCountryAsksThenRestoresTheDefaults() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario("worldToggle");
		s.Do("menu OpenScreen Country_Data_Panel", "click Country_Data_Panel/countryTable/brazil", "set Country_Data_Panel/countryName Brasil");

		// Switching the world lab off while a country is changed only asks at first; until the
		// answer, the edited name Brasil remains.
		s.Do("menu OpenOverlay Editor_Overlay", "click Editor_Overlay/worldToggle");
		Assert.True(s.Shown("Confirmation_Modal"));
		Assert.Equal("Brasil", Brazil.name);

		// Accepting restores the default country name, sets useDefaultWorld, returns to the
		// metadata panel and hides the sidebar's world section.
		s.Do("click Confirmation_Modal/Button_Action_A");
		Assert.Equal("Brazil", Brazil.name);
		Assert.True(ScenarioCreatorAPI.Instance.useDefaultWorld);
		Assert.True(s.Shown("Meta_Data_Panel"));
		Assert.Equal("Sidebar/worldSection (hidden)", s.Do("show Sidebar/worldSection").Trim());
	});

	[Fact]
	public void TurningTheGovernmentLabOffLeavesTheVampireActionsScreen() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario("governmentToggle");
		// Turning the lab off while its screen is open must move away from that screen to the
		// metadata panel.
		s.Do("menu OpenScreen Gov_Actions_Vampire", "menu OpenOverlay Editor_Overlay", "click Editor_Overlay/governmentToggle", "click Confirmation_Modal/Button_Action_A");

		Assert.False(s.Shown("Gov_Actions_Vampire"));
		Assert.True(s.Shown("Meta_Data_Panel"));
	});

	[Fact]
	public void NoToTurningTheDiseaseLabOffKeepsTheDiseaseAndTheEvents() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario("diseaseToggle", "eventsToggle");
		// Adding an event named Outbreak gives a single event whose type condition follows the
		// disease type; Necroa is then picked and confirmed.
		s.Do("menu OpenScreen Event_Standard", "click Select_Default_Events_Overlay/acceptButton",
			"click Event_Standard/eventList/table/ZZ_Action_Add", "set Create_New_Event_Modal/nameEntry Outbreak",
			"menu OpenScreen Disease_Panel", "click Disease_Panel/diseaseTemplateButton", "click Disease_Select_Overlay/NECROA",
			"click Disease_Select_Overlay/selectPlagueButton", "click Confirmation_Modal/Button_Action_A");

		// Button_Action_B declines turning the lab off, and the save that follows is read back
		// from disk below.
		s.Do("menu OpenOverlay Editor_Overlay", "click Editor_Overlay/diseaseToggle", "click Confirmation_Modal/Button_Action_B", "key Escape",
			"menu OpenOverlay Save_Overlay", "set Save_Overlay/m_filenameInput Kept", "click Save_Overlay/m_saveButton");

		Assert.Equal("label \"necroa virus\"", s.Widget("Disease_Panel/diseaseName").ToLower());
		// The saved scenario.txt under the scenario data path must still name NECROA as the plague
		// type.
		Assert.Contains("scen_plague_type:NECROA", File.ReadAllText(Path.Combine(ScenarioCreatorAPI.Instance.GetScenarioDataPath(), "Kept", "scenario.txt")));
		Assert.Equal(new[] { Disease.EDiseaseType.NECROA }, ScenarioCreatorAPI.Instance.GameEvents.Single().typeCondition.types);
	});

	[Fact]
	public void PickingAnotherDiseaseTypeChangesThePanelItsAbilitiesAndTheEvents() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario("diseaseToggle", "eventsToggle");
		s.Do("menu OpenScreen Event_Standard", "click Select_Default_Events_Overlay/acceptButton",
			"click Event_Standard/eventList/table/ZZ_Action_Add", "set Create_New_Event_Modal/nameEntry Outbreak");
		// Before a disease type is picked, the single event's type condition holds only BACTERIA.
		Assert.Equal(new[] { Disease.EDiseaseType.BACTERIA }, ScenarioCreatorAPI.Instance.GameEvents.Single().typeCondition.types);

		s.Do("menu OpenScreen Disease_Panel", "click Disease_Panel/diseaseTemplateButton", "click Disease_Select_Overlay/NECROA");
		// Name and description are localised, as on the disease panel.
		Assert.Equal("label \"" + CLocalisationManager.GetText("Necroa Virus") + ":\"", s.Widget("Disease_Select_Overlay/diseaseName"));
		Assert.Equal("label \"" + CLocalisationManager.GetText(ScenarioCreatorAPI.Instance.GetDiseaseDescription(Disease.EDiseaseType.NECROA)) + "\"", s.Widget("Disease_Select_Overlay/diseaseDescription"));
		s.Do("click Disease_Select_Overlay/selectPlagueButton", "click Confirmation_Modal/Button_Action_A");

		Assert.Equal(Disease.EDiseaseType.NECROA, ScenarioCreatorAPI.Instance.CurrentDisease.diseaseType);
		Assert.Equal("label \"necroa virus\"", s.Widget("Disease_Panel/diseaseName").ToLower());
		// Keeps the lines of the variable table dump that hold an ability title; the text between
		// the first pair of quotes is the title, lowered before comparing.
		string[] abilities = s.Do("show Disease_Panel/variableTable").Split('\n').Where(l => l.Contains("aaTitleLabel")).ToArray();
		Assert.Equal(new[] { "reanimate", "zombie horde" }, abilities.Select(l => l.Split('"')[1].ToLower()));
		// The event created under BACTERIA now follows the new type.
		Assert.Equal(new[] { Disease.EDiseaseType.NECROA }, ScenarioCreatorAPI.Instance.GameEvents.Single().typeCondition.types);
	});
}
