/*
 * Exercises the disease tech trees of a new bacteria scenario on the transmission and symptom
 * panels. Hexes are addressed by their index among the tree container's clones. The tree panel's
 * AbilitiesVariables rows edit the selected tech, and the checks read CurrentDisease.technologies
 * through Tree and At. A click on a hex selects a grid position; Add, the template lists, the
 * right-click menu and the requirement rows then act on that position.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TechTreeTests
{
	/// <summary>
	/// Panel is the transmission tree screen; Rows is the group that holds its per-tech editing
	/// rows.
	/// </summary>
	const string Panel = "Transmissions_Panel/", Rows = Panel + "AbilitiesVariables/";

	/// <summary>A new scenario with the disease lab on (a bacteria), its transmission tree open.</summary>
	static Session NewScenario()
	{
		Session s = Session.NewScenario("diseaseToggle");
		s.Do("menu OpenScreen Transmissions_Panel");
		return s;
	}

	/// <summary>Clicks (or right-clicks) the hex at that grid position of the tree, the hexes being made in grid order.</summary>
	static void ClickHex(Session s, int position, string click = "click", string tree = "Transmissions_Panel")
	{
		s.Do(click + " " + tree + "/techTreeContainer/techHexPrefab(Clone)#" + position);
	}

	/// <summary>Picks the tech of that id (or "ui_none") in a requirement row's list.</summary>
	static void Require(Session s, string row, string id)
	{
		// Finds the enabled dropdown line ending in the id and clicks the path before ": button";
		// First throws if the id is missing or disabled.
		string line = s.Do("show " + Rows + row + "/list/containerTable").Split('\n').First(l => l.EndsWith(" - Element - " + id + ": button enabled"));
		s.Do("click " + line.Substring(0, line.IndexOf(": button")));
	}

	static Technology[] Tree(Technology.ETechType type = Technology.ETechType.transmission)
	{
		// Techs of the given grid type, kept in the disease's list order.
		return ScenarioCreatorAPI.Instance.CurrentDisease.technologies.Where(t => t.gridType == type).ToArray();
	}

	static Technology At(int position)
	{
		// The transmission tech at a grid position, or null if there is none; SingleOrDefault
		// throws if two techs share that position.
		return Tree().SingleOrDefault(t => t.gridPosition == position);
	}

	[Fact]
	public void TechsAreAddedOnTheClickedHexesMovedByTheirPositionAndRemoved() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		// The default bacteria transmission tree holds air_1, air_2 and water_1.
		Assert.Equal(new[] { "air_1", "air_2", "water_1" }, Tree().Select(t => t.id));

		// Selecting hex 5 and adding, then hex 9 and adding, grows the tree from 3 to 5 techs,
		// placed at positions 5 and 9.
		ClickHex(s, 5);
		s.Do("click " + Panel + "AddTechHexButton");
		ClickHex(s, 9);
		s.Do("click " + Panel + "AddTechHexButton");
		Technology added = At(9);
		Assert.Equal(5, Tree().Length);
		Assert.NotNull(At(5));
		// Setting TechGrid moves the selected tech, the one added at 9, to position 1.
		s.Do("set " + Panel + "TechGrid 1");
		Assert.Equal(1, added.gridPosition);
		// Remove acts on the selected tech, which is still the moved one.
		s.Do("click " + Panel + "RemoveTechHexButton");
		Assert.DoesNotContain(added, ScenarioCreatorAPI.Instance.CurrentDisease.technologies);
		Assert.Empty(Debug.errors);
	});

	[Fact]
	public void EachTreeShowsOnlyTheTechsOfItsType() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		s.Do("menu OpenScreen Symptoms_Panel");

		// Position 23 on the symptom tree shows Cough, and adding at 16 there creates a symptom
		// tech rather than a transmission one.
		ClickHex(s, 23, tree: "Symptoms_Panel");
		Assert.Equal("label \"Cough\"", s.Widget("Symptoms_Panel/TechSelectedName"));
		ClickHex(s, 16, tree: "Symptoms_Panel");
		s.Do("click Symptoms_Panel/AddTechHexButton");
		Assert.Equal(Technology.ETechType.symptom, ScenarioCreatorAPI.Instance.CurrentDisease.technologies.Last().gridType);
	});

	[Fact]
	public void TemplateTechsAreCopiedOntoTheHexAndTheRightClickMenuAddsAndDeletes() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		ClickHex(s, 2);
		// Picking a template from the sidebar copies its name and graphic onto hex 2 under an id
		// other than the template's.
		s.Do("click " + Panel + "sidebarDefaultTechList/containerTable/Element - cough");
		Technology copy = At(2);
		Assert.Equal(new[] { "Cough", "icon_cough" }, new[] { copy.name, copy.baseGraphic });
		Assert.NotEqual("cough", copy.id);
		// The right-click menu's list copies air_2 onto hex 4 without any AND requirements.
		ClickHex(s, 4, "rclick");
		s.Do("click " + Panel + "contextDefaultTechList/containerTable/Element - air_2");
		Assert.Equal(new[] { "Air 2", "tech_2" }, new[] { At(4).name, At(4).techOverlay });
		Assert.Empty(At(4).requiredTechAND);

		ClickHex(s, 3, "rclick");
		// AddEmptyTech and DeleteSelectedTech act on the hex that was last right-clicked.
		s.Do("menu CallFunction AddEmptyTech");
		Assert.NotNull(At(3));
		ClickHex(s, 2, "rclick");
		s.Do("menu CallFunction DeleteSelectedTech");
		Assert.DoesNotContain(copy, ScenarioCreatorAPI.Instance.CurrentDisease.technologies);
	});

	[Fact]
	public void PrerequisitesEndInTheListsAndTheStringsTheExporterWrites() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		ClickHex(s, 30);
		// The primary and secondary rows fill requiredTechAND, which is joined with commas into
		// techRequirementAnd; the alternative row sets techRequirementOr.
		Require(s, "53_Primary_Tech_Requirement", "air_1");
		Require(s, "54_Secondary_Tech_Requirement", "air_2");
		Require(s, "57_Primary_Alternative_Tech_Requirement", "cough");
		Technology water = At(30);
		Assert.Equal(new[] { "air_1", "air_2" }, water.requiredTechAND);
		Assert.Equal(new[] { "air_1,air_2", "cough" }, new[] { water.techRequirementAnd, water.techRequirementOr });

		// Removing the primary leaves an empty second slot in the array while the string drops it:
		// ["air_2", ""] gives "air_2".
		s.Do("click " + Rows + "53_Primary_Tech_Requirement/list/Remove_Button");
		Assert.Equal(new[] { "air_2", "" }, water.requiredTechAND);
		Assert.Equal("air_2", water.techRequirementAnd);
		// Choosing ui_none empties the OR string.
		Require(s, "57_Primary_Alternative_Tech_Requirement", "ui_none");
		Assert.Equal("", water.techRequirementOr);
	});

	[Fact]
	public void BackgroundAndAtlasIconsAreKeptOnTheTech() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		ClickHex(s, 30);
		// The NECROA row sets the hex type, and the numeral icon "Tech_Number_02" is stored as
		// "tech_2".
		s.Do("click " + Rows + "NECROA", "click " + Panel + "BaseIconSelection/grid/icon_air", "click " + Panel + "OverlayIconSelection/grid/overlay_1",
			"click " + Panel + "NumericalIconSelection/grid/Tech_Number_02");

		Technology water = At(30);
		Assert.Equal(Technology.EHexType.NECROA, water.techHexType);
		Assert.Equal(new[] { "icon_air", "overlay_1", "tech_2" }, new[] { water.baseGraphic, water.graphicOverlay, water.techOverlay });
	});

	[Fact]
	public void ANumeralNamedGraphicClearsOnlyTheOverlayPreviewNotTheBaseIconsChoice() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		ClickHex(s, 23);
		// The tech at hex 23 starts with icon_air chosen in the base selection.
		Assert.Equal("toggle on", s.Widget(Panel + "BaseIconSelection/grid/icon_air"));

		// A base graphic named "tech_2" matches no base icon, so selecting hex 30 leaves icon_air
		// toggled off.
		At(30).baseGraphic = "tech_2";
		ClickHex(s, 30);
		Assert.Equal("toggle off", s.Widget(Panel + "BaseIconSelection/grid/icon_air"));
	});

	[Fact]
	public void ABadPositionIsLoggedAndOneOfZeroOrLessMovesTheTechToTheFirstHexAndTheScenarioIsSaved() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		ClickHex(s, 23);
		// Non-numeric input is logged as a FormatException instead of escaping the command; 0 then
		// moves the selected tech, air_1, to position 1.
		s.Do("set " + Panel + "TechGrid abc");
		Assert.Contains(Debug.errors, e => e.StartsWith("System.FormatException"));
		s.Do("set " + Panel + "TechGrid 0");

		Assert.Equal("air_1", At(1).id);
		// Saving still works after these moves, writing scenario.txt under "Trees".
		s.Do("menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput Trees", "click Save_Overlay/m_saveButton");
		Assert.True(File.Exists(Path.Combine(ScenarioCreatorAPI.Instance.GetScenarioDataPath(), "Trees", "scenario.txt")));
	});

	[Fact]
	public void AnUploadedIconBecomesTheGraphicAndIsSavedWithTheScenarioAndALargerOneIsRefused() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		string folder = Directory.CreateTempSubdirectory("icons").FullName;
		// Two PNGs: the 78 by 78 one is accepted, while the one 79 pixels wide is refused.
		File.WriteAllBytes(Path.Combine(folder, "mine.png"), new Texture2D(78, 78).EncodeToPNG());
		File.WriteAllBytes(Path.Combine(folder, "large.png"), new Texture2D(79, 78).EncodeToPNG());
		ClickHex(s, 30);

		// The file dialog reads its answer from standard input, so a path line is queued before
		// the upload click.
		Console.SetIn(new StringReader(Path.Combine(folder, "mine.png") + "\n"));
		s.Do("click " + Panel + "BaseIconSelection/uploadButton");
		Assert.Equal("mine.png", At(30).baseGraphic);
		// Saving copies the uploaded file into the scenario folder under its own file name.
		s.Do("menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput Trees", "click Save_Overlay/m_saveButton", "click Error_Modal/Button_Action_A");
		Assert.True(File.Exists(Path.Combine(ScenarioCreatorAPI.Instance.GetScenarioDataPath(), "Trees", "mine.png")));

		Console.SetIn(new StringReader(Path.Combine(folder, "large.png") + "\n"));
		s.Do("click " + Panel + "OverlayIconSelection/uploadButton");
		// The larger image raises the icon warning and leaves graphicOverlay empty.
		Assert.Equal("label \"ui_icon_warning_title\"", s.Widget("Error_Modal/Text_Header"));
		Assert.Equal("", At(30).graphicOverlay);
	});

	[Fact]
	public void ClearEmptiesOnlyThisTreeAndResetRestoresItsDefaultsKeepingTheRestOfTheDisease() => Isolated.Run(() =>
	{
		Session s = NewScenario();
		Disease disease = ScenarioCreatorAPI.Instance.CurrentDisease;
		// A value outside the trees is set first, to check that clear and reset leave the rest of
		// the disease untouched.
		disease.cureRequirementBaseMultipler = 7;
		// Clear, once confirmed, empties the transmission tree, while the 3 symptom techs stay.
		s.Do("click " + Panel + "clearButton", "click Confirmation_Modal/Button_Action_A");
		Assert.Empty(Tree());
		Assert.Equal(3, Tree(Technology.ETechType.symptom).Length);

		// Default, once confirmed, puts the three default transmission techs back into the same
		// Disease object.
		s.Do("click " + Panel + "defaultButton", "click Confirmation_Modal/Button_Action_A");
		Assert.Equal(new[] { "air_1", "air_2", "water_1" }, Tree().Select(t => t.id));
		Assert.Equal(3, Tree(Technology.ETechType.symptom).Length);
		Assert.Same(disease, ScenarioCreatorAPI.Instance.CurrentDisease);
		Assert.Equal(7, disease.cureRequirementBaseMultipler);
	});
}
