/*
 * Exercises the scenario life cycle through the screens: creating a scenario from the title screen
 * with chosen labs, saving it through the save overlay, loading and deleting it through the load
 * overlay, and publishing it. Tests drive the UI with Session commands, then check the in-memory
 * state on ScenarioCreatorAPI.Instance and the files under the scenario data path. On disk, each
 * scenario is a folder, sometimes with a sibling file named after the scenario and ending in
 * "_metadata.txt". Folder and Files resolve against GetScenarioDataPath, so they only give the
 * right place once a session has set its home. Tests that need a restart run two Isolated blocks,
 * the second with sameHome, so that it reads only what the first wrote to disk.
 */
using System.IO;
using System.Linq;
using Xunit;
using ActionType = GovernmentAction.EActionDiseaseType;

/// <summary>Scenario data from the screens: new scenario, save, load and delete (jobs 2, 4, 17, 18, 19).</summary>
public class ScenarioDataTests
{
	/// <summary>A new scenario with the given labs ("disease", "world", "government", "events") on.</summary>
	static void SaveAs(Session s, string name)
	{
		// Opens the save overlay from the menu, types the name and saves; any modal the save
		// raises is left open for the caller to answer.
		s.Do("menu OpenOverlay Save_Overlay", "set Save_Overlay/m_filenameInput " + name, "click Save_Overlay/m_saveButton");
	}

	/// <summary>
	/// Path of a scenario's folder, or of a sibling file such as "First_metadata.txt", under the
	/// current home's scenario data path.
	/// </summary>
	static string Folder(string name) => Path.Combine(ScenarioCreatorAPI.Instance.GetScenarioDataPath(), name);

	/// <summary>
	/// Bare file names in the folder, sorted ordinally so that comparing with an expected array
	/// depends neither on directory order nor on culture; throws if the folder does not exist.
	/// </summary>
	static string[] Files(string name) => Directory.GetFiles(Folder(name)).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal).ToArray();

	[Fact]
	public void NewWithTheDiseaseLabOpensTheOverviewWithTheDiseaseAndTheDefaults() => Isolated.Run(() =>
	{
		// Only the disease lab is switched on; the world, government and events parts come from
		// defaults, as the flags at the end confirm.
		Session s = Session.NewScenario("diseaseToggle");
		ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;

		Assert.True(s.Shown("Meta_Data_Panel"));
		// The sidebar's show output tags hidden sections with "(hidden)": the disease section is
		// visible and the world section is not.
		string sidebar = s.Do("show Sidebar");
		Assert.DoesNotContain("diseaseSection (hidden)", sidebar);
		Assert.Contains("worldSection (hidden)", sidebar);
		Assert.Equal(Disease.EDiseaseType.BACTERIA, api.CurrentDisease.diseaseType);
		Assert.Equal("BACTERIA", api.ScenarioData.scenPlagueType);
		// Distinct over gridType gives the tree types in order of first appearance: transmission,
		// then symptom, then ability.
		Assert.Equal(new[] { Technology.ETechType.transmission, Technology.ETechType.symptom, Technology.ETechType.ability },
			api.CurrentDisease.technologies.Select(t => t.gridType).Distinct());
		// The default world has these six country ids in this order, with 8 air routes and 6 sea
		// routes selected.
		Assert.Equal(new[] { "bolivia", "brazil", "egypt", "france", "germany", "japan" }, api.Countries.Select(c => c.id));
		Assert.Equal(8, api.SelectedAirRoutes.Count);
		Assert.Equal(6, api.SelectedSeaRoutes.Count);
		// Every government-action kind in this array has a non-empty default list.
		foreach (ActionType type in new[] { ActionType.STANDARD, ActionType.NEURAX, ActionType.NECROA, ActionType.SIMIAN_FLU, ActionType.VAMPIRE })
			Assert.NotEmpty(api.GetGovActionsList(type));
		Assert.Equal(8, api.ActiveAbilities.Count);
		// useDefaultDisease is false because the disease lab was chosen; the other three parts
		// stay on their defaults.
		Assert.False(api.useDefaultDisease);
		Assert.True(api.useDefaultWorld && api.useDefaultGovernmentActions && api.useDefaultEvents);
	});

	[Fact]
	public void CreateOnTheTitleScreenWithAScenarioOpenAsksFirst() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario("worldToggle");
		// Renaming Japan gives the open scenario an edit before the title screen is reopened.
		s.Do("menu OpenScreen Country_Data_Panel", "click Country_Data_Panel/countryTable/japan", "set Country_Data_Panel/countryName Nippon");
		s.Do("menu OpenScreen Title_Screen", "click Title_Screen/createScenarioButton");

		// With a scenario open, Create raises a confirmation first, and the new overlay appears
		// only once that is accepted.
		Assert.True(s.Shown("Confirmation_Modal"));
		Assert.False(s.Shown("New_Overlay"));
		s.Do("click Confirmation_Modal/Button_Action_A");
		Assert.True(s.Shown("New_Overlay"));
		// The new scenario starts from the defaults again.
		s.Do("click New_Overlay/createScenarioButton");
		Assert.Equal("Japan", ScenarioCreatorAPI.Instance.Countries.Find(c => c.id == "japan").name);
	});

	[Fact]
	public void BackFromNewLeavesTheTitleScreenWithoutTheSidebarAndNothingToSave() => Isolated.Run(() =>
	{
		// Built directly instead of through NewScenario, so no scenario exists; Escape backs out
		// of the new overlay after a lab toggle was clicked.
		Session s = new Session().AcceptTerms();
		s.Do("click Title_Screen/createScenarioButton", "click New_Overlay/worldToggle", "key Escape");

		Assert.True(s.Shown("Title_Screen"));
		Assert.False(s.Shown("Sidebar"));

		// With no scenario, Save opens with no name and nothing to save until one is typed.
		s.Do("menu CallFunction SaveScenario");
		// Debug.errors collects logged errors, so an empty list means calling Save with nothing
		// open logged none.
		Assert.Empty(UnityEngine.Debug.errors);
		Assert.Equal("button disabled", s.Widget("Save_Overlay/m_saveButton"));
	});

	[Fact]
	public void SaveAsWritesTheChangedSectionsAndAsksBeforeOverwriting() => Isolated.Run(() =>
	{
		// The private email is set so that the save also writes the sibling metadata file checked
		// below.
		Session s = Session.NewScenario("diseaseToggle", "worldToggle");
		s.Do("set Meta_Data_Panel/privateEmail author@example.com");
		SaveAs(s, "First");

		// A completed save ends with the message modal shown.
		Assert.True(s.Shown("Error_Modal"));
		// The disease and world labs add the disease, countries and routes files; scenario,
		// publish and the default icon are written alongside them.
		Assert.Equal(new[] { "countries.txt", "disease.txt", "publish.txt", "routes.txt", "scenario.txt", "scenario_DEFAULT.png" }, Files("First"));
		Assert.True(File.Exists(Folder("First_metadata.txt")));

		s.Do("click Error_Modal/Button_Action_A", "menu OpenScreen Country_Data_Panel", "click Country_Data_Panel/countryTable/japan", "set Country_Data_Panel/countryName Nippon");
		SaveAs(s, "First");
		// Saving again under an existing name asks before overwriting; button B declines, so the
		// file still lacks the new name.
		Assert.True(s.Shown("Confirmation_Modal"));
		s.Do("click Confirmation_Modal/Button_Action_B");
		Assert.DoesNotContain("Nippon", File.ReadAllText(Path.Combine(Folder("First"), "countries.txt")));

		SaveAs(s, "First");
		// Button A accepts the overwrite, and the countries file then holds the renamed entry as "
		// name:Nippon".
		s.Do("click Confirmation_Modal/Button_Action_A");
		Assert.Contains(" name:Nippon", File.ReadAllText(Path.Combine(Folder("First"), "countries.txt")));
	});

	[Fact]
	public void LoadRestoresARenamedCountryAnAddedEventActionAndTech()
	{
		// Two runs share one home: the first edits and saves, the second restarts and loads from
		// disk, so only what was written survives.
		Isolated.Run(() =>
		{
			Session s = Session.NewScenario("diseaseToggle", "worldToggle", "governmentToggle", "eventsToggle");
			// The verbatim string keeps a literal backslash followed by n in the name, checking
			// that it round-trips through the file unchanged.
			s.Do("menu OpenScreen Country_Data_Panel", "click Country_Data_Panel/countryTable/france", @"set Country_Data_Panel/countryName Francia\nord",
				"menu OpenScreen Event_Standard", "click Event_Standard/eventList/table/ZZ_Action_Add", "set Create_New_Event_Modal/nameEntry Outbreak",
				"menu OpenScreen Gov_Actions_Standard", "click Gov_Actions_Standard/actionsList/table/ZZ_Action_Add", "set Gov_Actions_Standard/actionNameInput Lockdown");
			// A tech as the tech screen's Add would leave it: a copy of a template under an id of its own.
			Technology tech = ScenarioCreatorAPI.Instance.GetTemplateTech("cough").Clone();
			// The new id and the OR string let the load step turn "cough,fever" back into the two
			// entries of requiredTechOR.
			tech.id = "sneeze";
			tech.name = "Sneeze";
			tech.techRequirementOr = "cough,fever";
			ScenarioCreatorAPI.Instance.CurrentDisease.technologies.Add(tech);
			SaveAs(s, "Changed");
		});
		Isolated.Run(() =>
		{
			Session s = new Session(sameHome: true);
			// With a single saved scenario, the list holds one "Scenario Button".
			s.Do("click Title_Screen/loadScenarioButton", "click Load_Overlay/m_scenarioListContainer/Scenario Button", "click Load_Overlay/m_loadButton");
			ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;

			Assert.True(s.Shown("Meta_Data_Panel"));
			Assert.Equal(@"Francia\nord", api.Countries.Find(c => c.id == "france").name);
			// The events list holds just the added event.
			Assert.Equal(new[] { "Outbreak" }, api.GameEvents.Select(e => e.name));
			Assert.Contains("Lockdown", api.GetGovActionsList(ActionType.STANDARD).Select(a => a.actionName));
			Assert.Equal(new[] { "cough", "fever" }, api.CurrentDisease.GetTechnology("sneeze").requiredTechOR);
			// What was saved loads back equal: exported again, each section is the file it came from.
			string folder = Folder("Changed");
			// Each exporter's output is compared with the saved text, so any field dropped or
			// reformatted on load shows as a difference.
			Assert.Equal(File.ReadAllText(Path.Combine(folder, "disease.txt")), DiseaseExporter.StartExport(api.CurrentDisease));
			Assert.Equal(File.ReadAllText(Path.Combine(folder, "countries.txt")), CountryExporter.StartExport(api.Countries));
			Assert.Equal(File.ReadAllText(Path.Combine(folder, "routes.txt")), RouteExporter.StartExport(api.SelectedAirRoutes, api.SelectedSeaRoutes));
			Assert.Equal(File.ReadAllText(Path.Combine(folder, "govactions_standard.txt")), GovActionsExporter.StartExport(api.GetGovActionsList(ActionType.STANDARD)));
		});
	}

	[Fact]
	public void SavingFromTheMenuAfterAPublishSavesTheOpenScenarioWithItsWorkshopLink() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session s = Session.NewScenario("worldToggle");
		// Two scenarios are saved, then "Open" is loaded by typed name, making it the open
		// scenario while "Other" is the newer one on disk.
		SaveAs(s, "Open");
		s.Do("click Error_Modal/Button_Action_A");
		SaveAs(s, "Other");
		s.Do("click Error_Modal/Button_Action_A", "menu OpenOverlay Load_Overlay", "set Load_Overlay/m_filenameInput Open", "click Load_Overlay/m_loadButton");
		// "Other", the newest, heads the publish list.
		s.Do("menu OpenScreen Title_Screen", "click Title_Screen/publishScenarioButton", "click Publish_Overlay/m_scenarioListContainer/Scenario Button", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton", "key Escape");
		// The edit is saved from the menu without naming a scenario, and it goes to the open
		// scenario rather than the one just published.
		s.Do("menu OpenScreen Country_Data_Panel", "click Country_Data_Panel/countryTable/japan", "set Country_Data_Panel/countryName Nippon", "menu CallFunction SaveScenario", "click Error_Modal/Button_Action_A");

		Assert.Contains(" name:Nippon", File.ReadAllText(Path.Combine(Folder("Open"), "countries.txt")));
		Assert.DoesNotContain("Nippon", File.ReadAllText(Path.Combine(Folder("Other"), "countries.txt")));

		// Now "Open" heads the list: published while open, its next save keeps the link and offers to republish.
		s.Do("menu OpenScreen Title_Screen", "click Title_Screen/publishScenarioButton", "click Publish_Overlay/m_scenarioListContainer/Scenario Button", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton", "key Escape");
		// The publishId read from the local publish data after the second publish, compared again
		// after the next save.
		string id = ScenarioCreatorAPI.Instance.LocalLoadPublish("Open").publishId;
		s.Do("menu CallFunction SaveScenario");
		// Saving a published scenario asks for a comment before republishing, and the stored link
		// is unchanged.
		Assert.True(s.Shown("Comment_Modal"));
		Assert.Equal(id, ScenarioCreatorAPI.Instance.LocalLoadPublish("Open").publishId);
	});

	[Fact]
	public void ClearedEmailsAreRemovedFromTheMetadataFile() => Isolated.Run(() =>
	{
		string[] emails = { "Meta_Data_Panel/privateEmail", "Meta_Data_Panel/01AAAAA_Public_Email/publicEmail" };
		Session s = Session.NewScenario();
		// Both addresses are set, saved and then reloaded, so that clearing them below acts on a
		// loaded scenario.
		s.Do(emails.Select(e => "set " + e + " me@example.com").ToArray());
		SaveAs(s, "Mail");
		s.Do("click Error_Modal/Button_Action_A", "menu OpenOverlay Load_Overlay", "click Load_Overlay/m_scenarioListContainer/Scenario Button", "click Load_Overlay/m_loadButton");

		// Each email field is set to blank.
		s.Do(emails.Select(e => "set " + e + " ").ToArray());
		s.Do("menu CallFunction SaveScenario");

		// With both emails empty, saving removes the metadata file instead of leaving it behind.
		Assert.False(File.Exists(Folder("Mail_metadata.txt")));
	});

	[Fact]
	public void TheLoadListShowsAScenariosIconFileAndItsAtlasIconWhenTheFileIsMissing() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario();
		SaveAs(s, "Drawn");
		s.Do("click Error_Modal/Button_Action_A");
		SaveAs(s, "Bare");
		// Deleting the icon file from "Bare" leaves its list entry with no file to show; the wait
		// lets time pass before the entries are inspected.
		File.Delete(Path.Combine(Folder("Bare"), "scenario_DEFAULT.png"));
		s.Do("click Error_Modal/Button_Action_A", "menu OpenOverlay Load_Overlay", "wait 2");

		// "Bare", the newest, heads the list.
		Assert.Contains("/texture (hidden)", s.Do("show Load_Overlay/m_scenarioListContainer/Scenario Button#1"));
		Assert.Contains("/sprite (hidden)", s.Do("show Load_Overlay/m_scenarioListContainer/Scenario Button#2"));
	});

	[Fact]
	public void DeleteRemovesTheFolderAndItsMetadataFile() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario();
		s.Do("set Meta_Data_Panel/privateEmail author@example.com");
		SaveAs(s, "Gone");
		// Delete is on a settings tab that appears once an entry is selected; button A confirms
		// the deletion.
		s.Do("click Error_Modal/Button_Action_A", "menu OpenOverlay Load_Overlay", "click Load_Overlay/m_scenarioListContainer/Scenario Button",
			"click Load_Overlay/m_settingsTab/TabDelete", "click Confirmation_Modal/Button_Action_A");

		// Both the folder and its sibling metadata file are gone, and the list no longer holds any
		// entry.
		Assert.False(Directory.Exists(Folder("Gone")));
		Assert.False(File.Exists(Folder("Gone_metadata.txt")));
		Assert.DoesNotContain("Scenario Button", s.Do("show Load_Overlay/m_scenarioListContainer"));
	});

	[Fact]
	public void DeletePressedAgainAfterADeleteLeavesTheOtherScenario() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario();
		s.Do("set Meta_Data_Panel/privateEmail author@example.com");
		SaveAs(s, "Kept");
		s.Do("click Error_Modal/Button_Action_A");
		SaveAs(s, "Gone");
		s.Do("click Error_Modal/Button_Action_A", "menu OpenOverlay Load_Overlay", "click Load_Overlay/m_scenarioListContainer/Scenario Button");

		// Delete is pressed twice after a single selection, and the second press must not reach
		// "Kept", which keeps its files and its metadata.
		for (int i = 0; i < 2; i++)
			s.Do("click Load_Overlay/m_settingsTab/TabDelete", "click Confirmation_Modal/Button_Action_A");

		Assert.False(Directory.Exists(Folder("Gone")));
		Assert.NotEmpty(Files("Kept"));
		Assert.True(File.Exists(Folder("Kept_metadata.txt")));
	});

	[Fact]
	public void LoadAndDeleteNeedTheNameOfASavedScenario() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario();
		SaveAs(s, "Kept");
		s.Do("click Error_Modal/Button_Action_A", "menu OpenOverlay Load_Overlay");

		// A typed name with no folder behind it disables Load and keeps the settings tab, which
		// holds Delete, hidden.
		s.Do("set Load_Overlay/m_filenameInput Missing");
		Assert.Equal("button disabled", s.Widget("Load_Overlay/m_loadButton"));
		Assert.Contains("m_settingsTab (hidden)", s.Do("show Load_Overlay"));
	});
}
