/*
 * Drives the editor's event screen and its overlays through Session text commands, then reads the
 * resulting GameEvent objects from ScenarioCreatorAPI.Instance. The constants and helpers such as
 * Row, Handle, Picker and Pick compose the widget paths those commands name, so a renamed widget
 * or a change in row numbering must be mirrored there. Round-trip tests run two Isolated.Run calls
 * in order. Save, inside the first, saves "events" and writes an XML snapshot of the events into
 * the home folder. LoadsBackEqual, in a second run on the same home, loads the scenario and
 * compares its XML with that snapshot.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12 to 14: the event list, conditions and outcomes, built from the event screen and its overlays.
/// </summary>
public class EventTests
{
	const string List = "Event_Standard/eventList/";
	const string Local = "Event_Standard/localConditionsPanel/";
	const string Expressions = "Expression_Editor_Overlay/";
	/// <summary>
	/// This is the first row of the comparison's left side. Right is the same row on the other
	/// side.
	/// </summary>
	const string Left = Expressions + "leftExpression/table/1. Expression Row/";
	const string Right = Expressions + "rightExpression/table/1. Expression Row/";
	/// <summary>
	/// Rows are named by a three-digit zero-based index and a one-based statement number. The first
	/// outcome is therefore "000. Statement 1", and Row(panel, 1) gives "001. Statement 2".
	/// </summary>
	const string Outcome = "Event_Standard/outcomesPanel/container/table/000. Statement 1/";
	const string Effects = Outcome + "effects/table/";

	/// <summary>A new scenario with the events lab, on the event screen (its default categories still open), with these events.</summary>
	static Session Events(params string[] names)
	{
		Session s = Session.NewScenario("eventsToggle");
		s.Do("menu OpenScreen Event_Standard");
		// No accept click follows the typed name, yet later steps still find each event by that
		// name.
		foreach (string name in names)
			s.Do("click " + List + "table/ZZ_Action_Add", "set Create_New_Event_Modal/nameEntry " + name);
		return s;
	}

	/// <summary>
	/// Event list rows are named "Game Item: " plus the event's name, so a rename changes the path
	/// that selects the event.
	/// </summary>
	static string Event(string name) => List + "table/Game Item: " + name;

	/// <summary>Writes a PNG of each name into the home folder and gives their paths to the file dialog, one an upload.</summary>
	static void Icons(Session s, params string[] names)
	{
		// Each file holds a real PNG named after the icon. As the asserts show, an upload of b.png
		// becomes custom_b.png.
		foreach (string name in names)
			File.WriteAllBytes(Path.Combine(s.home, name + ".png"), new Texture2D(8, 8).EncodeToPNG());
		// Paths go to standard input one per line, in the order given, so the first upload click
		// gets the first name. Icons must run before the clicks that consume them.
		System.Console.SetIn(new StringReader(string.Join("\n", names.Select(name => Path.Combine(s.home, name + ".png"))) + "\n"));
	}

	/// <summary>Sets a news on the outcome's first effect with the next icon of the file dialog.</summary>
	static string[] NewsWithIcon(string outcome) => new[] { "click " + outcome + "effects/table/000. Statement 1/effect/menuButton",
		"click Event_Standard/outcomesPanel/expressionMenu/ClickedSetNews", "click News_Overlay/uploadIconButton", "click News_Overlay/okButton" };

	/// <summary>The uploaded icons saved in the folder of the scenario "events".</summary>
	static string[] SavedIcons() => Directory.GetFiles(Path.Combine(ScenarioCreatorAPI.Instance.GetScenarioDataPath(), "events"), "custom_*").Select(Path.GetFileName).Order().ToArray();

	/// <summary>
	/// Single throws when no event or more than one event has the name, so duplicate names fail
	/// here.
	/// </summary>
	static GameEvent Named(string name) => ScenarioCreatorAPI.Instance.GameEvents.Single(e => e.name == name);

	/// <summary>A row of the panel's conditions.</summary>
	static string Row(string panel, int index) => panel + "container/table/" + index.ToString("000") + ". Statement " + (index + 1) + "/";

	/// <summary>The menu button of a row's expression, shown while the row holds one.</summary>
	static string Handle(string panel, int index) => Row(panel, index) + "table/subconditions/inlineCondition/menuButton";

	/// <summary>The variable picker's row (or category) of this name; their numbers follow the shipped variable list.</summary>
	static string Picker(string name)
	{
		// Only direct children of the picker's table are scanned, in child order. The first name
		// ending in ": " plus the given text wins, so "Category: country" finds the country
		// category.
		foreach (Transform t in GameObject.Find("UI Root (2D)/Camera").transform.Find("Variable_Select_Overlay/table"))
			if (t.name.EndsWith(": " + name))
				return "Variable_Select_Overlay/table/" + t.name;
		// Pick and the tests build their command arrays before running any command, so Picker runs
		// before the clicks that open the picker. The rows must already be in the table at that
		// point.
		return null;
	}

	/// <summary>Picks a variable in the variable picker, opened from a row's variable handle.</summary>
	static string[] Pick(string row, string category, string variable) => new[] {
		"click " + row + "variableView/variable", "click " + Expressions + "expressionDropdown/ClickedVariable",
		"click " + Picker("Category: " + category) + "/toggle", "click " + Picker("Row: " + variable) + "/toggle", "click Variable_Select_Overlay/okButton" };

	/// <summary>Fills a new row of the local conditions with "event Second has been triggered".</summary>
	static void SecondTriggered(Session s, int index)
	{
		// The index must be that of the row the addAndButton click creates, which equals the
		// number of rows already present: 0 on an empty panel, 1 after one row.
		s.Do("click " + Local + "addAndButton", "click " + Handle(Local, index), "click " + Local + "expressionMenu/ClickedEventTrigger",
			"click Event_Trigger_Overlay/addTriggered", "click Event_Trigger_Overlay/triggeredTable/00_Element/list/containerTable/00_02 - Element - Second",
			"click Event_Trigger_Overlay/okButton");
	}

	static string Xml(object o)
	{
		StringWriter writer = new StringWriter();
		// Serializing by the runtime type turns the whole event array into one string, so the
		// comparison requires both field values and event order to match.
		new XmlSerializer(o.GetType()).Serialize(writer, o);
		return writer.ToString();
	}

	/// <summary>Saves the scenario as "events", keeping the events as they were saved for the next session.</summary>
	static void Save(Session s)
	{
		s.Do("menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput events", "click Save_Overlay/m_saveButton");
		// The snapshot is written into the home folder, which a later Session built with sameHome:
		// true reuses, so LoadsBackEqual reads it there.
		File.WriteAllText(Path.Combine(s.home, "saved-events.xml"), Xml(ScenarioCreatorAPI.Instance.GameEvents.ToArray()));
	}

	/// <summary>Restarts the program on the same home, loads "events" and checks that its events are the saved ones.</summary>
	static void LoadsBackEqual()
	{
		Isolated.Run(() =>
		{
			// The new Session starts at the title screen, and sameHome: true gives it the folder
			// holding both the saved scenario and the snapshot.
			Session s = new Session(sameHome: true);
			s.Do("click Title_Screen/loadScenarioButton", "set Load_Overlay/m_filenameInput events", "click Load_Overlay/m_loadButton");
			Assert.Equal(File.ReadAllText(Path.Combine(s.home, "saved-events.xml")), Xml(ScenarioCreatorAPI.Instance.GameEvents.ToArray()));
			// The load must also log no error, so a matching round trip that reports errors still
			// fails.
			Assert.Empty(Debug.errors);
		});
	}

	[Fact]
	public void EventsAreCreatedRenamedDuplicatedLimitedAndDeletedAndTheDefaultCategoriesChosenAreKept() => Isolated.Run(() =>
	{
		Session s = Events("First", "Second");
		// The default-events overlay is still open from scenario creation. Unticking news and
		// accepting drops news from the comma-separated scenDefaultEvents, while cure stays.
		s.Do("click Select_Default_Events_Overlay/table/001 news/toggle", "click Select_Default_Events_Overlay/acceptButton");
		Assert.DoesNotContain("news", ScenarioCreatorAPI.Instance.ScenarioData.scenDefaultEvents.Split(','));
		Assert.Contains("cure", ScenarioCreatorAPI.Instance.ScenarioData.scenDefaultEvents.Split(','));

		// First becomes Renamed and is duplicated. The NECROA tick lands on Renamed, not on the
		// copy, so the original stays selected after a duplicate. Second is then selected and
		// deleted.
		s.Do("click " + Event("First"), "click " + List + "ClickedRename", "click " + List + "ClickedRename", "set Edit_Name_Modal/nameEntry Renamed", "click Edit_Name_Modal/acceptButton",
			"click " + List + "ClickedDuplicate", "click Event_Standard/advancedScreen/plagueToggleContainer/04_NECROA/toggle",
			"click " + Event("Second"), "click " + List + "ClickedDelete");
		Assert.Equal(new[] { "Renamed", "Renamed - Copy" }, ScenarioCreatorAPI.Instance.GameEvents.Select(e => e.name));
		Assert.Contains(Disease.EDiseaseType.NECROA, Named("Renamed").typeCondition.types);
		Assert.DoesNotContain(Disease.EDiseaseType.NECROA, Named("Renamed - Copy").typeCondition.types);

		// Delete-all asks for confirmation, and Button_Action_A confirms it, emptying the list.
		s.Do("click " + List + "ClickedDeleteAll", "click Confirmation_Modal/Button_Action_A");
		Assert.Empty(ScenarioCreatorAPI.Instance.GameEvents);

		// A category ticked after a save is no longer chosen once that save is loaded back.
		const string Defaults = "Select_Default_Events_Overlay";
		// The save brings up an Error_Modal, which is closed with Button_Action_A before the
		// defaults overlay is opened.
		s.Do("menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput events", "click Save_Overlay/m_saveButton", "click Error_Modal/Button_Action_A",
			"menu OpenOverlay " + Defaults, "click " + Defaults + "/table/001 news/toggle", "click " + Defaults + "/acceptButton",
			"menu OpenOverlay Load_Overlay", "set Load_Overlay/m_filenameInput events", "click Load_Overlay/m_loadButton",
			"menu OpenOverlay " + Defaults, "click " + Defaults + "/table/003 cure/toggle", "click " + Defaults + "/acceptButton");
		Assert.DoesNotContain("news", ScenarioCreatorAPI.Instance.ScenarioData.scenDefaultEvents.Split(','));
	});

	[Fact]
	public void AConditionOfADiseaseVariableAndAnEventTriggerIsSavedAndLoadsBackEqual()
	{
		Isolated.Run(() =>
		{
			Session s = Events("First", "Second");
			// The preset expression gets globalSeverity on its left, ">" as comparator and the
			// literal 5 on its right. Together these fill rows[0], checked below.
			s.Do("click " + Event("First"), "click " + Local + "addAndButton", "click " + Handle(Local, 0), "click " + Local + "expressionMenu/ClickedExpressionPreset");
			s.Do(Pick(Left, "disease", "globalSeverity"));
			s.Do("click " + Expressions + "comparatorDropdownButton", "click " + Expressions + "comparatorDropdown/>",
				"click " + Right + "variableView/variable", "click " + Expressions + "expressionDropdown/ClickedLiteral", "set " + Right + "literalEditor/input 5",
				"click " + Expressions + "okButton");
			SecondTriggered(s, 1);

			// A comparison row keeps its comparator in combinationOperation, its left side at
			// parameterConditions[0] and its right side at [1]. The trigger row holds exactly one
			// entry.
			ParameterCondition[] rows = Named("First").localCondition.parameterConditions;
			Assert.Equal(ParameterCondition.ECombinationOp.GREATER_THAN, rows[0].combinationOperation);
			Assert.Equal("globalSeverity", rows[0].parameterConditions[0].field.fieldName);
			Assert.Equal(EReflectionTarget.DISEASE, rows[0].parameterConditions[0].target);
			Assert.Equal("5", rows[0].parameterConditions[1].literal.val);
			Assert.Equal("Second", rows[1].parameterConditions.Single().eventTrigger.eventID);
			Assert.True(rows[1].parameterConditions.Single().eventTrigger.triggered);
			Save(s);
		});
		LoadsBackEqual();
	}

	[Fact]
	public void AnIfOutcomeAddingToACountryVariableWithNewsIsSavedAndLoadsBackEqual()
	{
		Isolated.Run(() =>
		{
			Session s = Events("First", "Second");
			s.Do("click " + Event("First"));
			SecondTriggered(s, 0);
			// Switching to advanced mode needs the confirmation's A button. The outcome tab then
			// adds the IF outcome, the single outcome asserted below.
			s.Do("click Event_Standard/advancedModeToggle", "click Confirmation_Modal/Button_Action_A",
				"click Event_Standard/addOutcomeButton/toggle", "click Event_Standard/tab_add_outcome/addIfOutcomeButton");
			// The condition editor's random-chance preset puts a random entry into the outcome's
			// diseaseCondition.
			s.Do("click " + Outcome + "condition/editButton", "click Condition_Editor_Overlay/globalConditionsPanel/addAndButton",
				"click " + Handle("Condition_Editor_Overlay/globalConditionsPanel/", 0), "click Condition_Editor_Overlay/globalConditionsPanel/expressionMenu/ClickedRandomChancePreset",
				"click " + Expressions + "okButton", "click Condition_Editor_Overlay/okButton");
			s.Do("click " + Effects + "000. Statement 1/effect/menuButton", "click Event_Standard/outcomesPanel/expressionMenu/ClickedAssignment",
				"click Outcome_Expression_Editor_Overlay/variable", "click " + Picker("Category: country") + "/toggle", "click " + Picker("Row: wealthy") + "/toggle", "click Variable_Select_Overlay/okButton");
			// A variable that may only be set offers only "="; the one picked after it is kept.
			Assert.Contains("+= (hidden)", s.Do("show Outcome_Expression_Editor_Overlay/comparatorDropdown/+="));
			// The variable is picked again on the same effect, so the += chosen next applies to
			// medicalBudget, and the literal 2 becomes the effect's single parameter.
			s.Do("click Outcome_Expression_Editor_Overlay/variable", "click " + Picker("Category: country") + "/toggle", "click " + Picker("Row: medicalBudget") + "/toggle", "click Variable_Select_Overlay/okButton",
				"click Outcome_Expression_Editor_Overlay/comparatorDropdownButton", "click Outcome_Expression_Editor_Overlay/comparatorDropdown/+=",
				"click Outcome_Expression_Editor_Overlay/expression/table/1. Expression Row/variableView/variable", "click Outcome_Expression_Editor_Overlay/expressionDropdown/ClickedLiteral",
				"set Outcome_Expression_Editor_Overlay/expression/table/1. Expression Row/literalEditor/input 2", "click Outcome_Expression_Editor_Overlay/okButton");
			// The news set on the second effect row lands in the outcome's newsMessages, not in
			// its parameterEffects, which still hold one effect.
			s.Do("click " + Effects + "000. Statement 1/effect/addButton", "click " + Effects + "001. Statement 2/effect/menuButton", "click Event_Standard/outcomesPanel/expressionMenu/ClickedSetNews",
				"set News_Overlay/variableTable/newsText/input Hospitals are full", "click News_Overlay/okButton");

			EventOutcome outcome = Named("First").eventOutcomes.Single();
			Assert.Equal(EventOutcome.ELogicalOp.IF, outcome.logicalOp);
			Assert.NotNull(outcome.diseaseCondition.parameterConditions.Single().parameterConditions[0].random);
			ParameterEffect effect = outcome.localEffect.parameterEffects.Single();
			Assert.Equal(("medicalBudget", EReflectionTarget.COUNTRY, ParameterEffect.EOperator.PLUS, "2"), (effect.fieldName, effect.target, effect.op, effect.parameters.Single().literal.val));
			Assert.Equal("Hospitals are full", outcome.newsMessages.Single().text);
			Save(s);
		});
		LoadsBackEqual();
	}

	[Fact]
	public void RowsLeftAfterAnEventTriggerIsDeletedKeepTheirEventTitle() => Isolated.Run(() =>
	{
		Session s = Events("First", "Second", "Third");
		s.Do("click " + Event("First"), "click " + Local + "addAndButton", "click " + Handle(Local, 0), "click " + Local + "expressionMenu/ClickedEventTrigger",
			"click Event_Trigger_Overlay/addTriggered", "click Event_Trigger_Overlay/addTriggered");
		// The second triggered row's title is read before the first row is deleted. After the
		// delete, that title must show on row 00, into which the second row has moved.
		string title = s.Widget("Event_Trigger_Overlay/triggeredTable/01_Element/labelTranslate");

		s.Do("click Event_Trigger_Overlay/triggeredTable/00_Element/deleteButton");
		Assert.Equal(title, s.Widget("Event_Trigger_Overlay/triggeredTable/00_Element/labelTranslate"));
	});

	[Fact]
	public void ANewsIconUploadedAgainReleasesTheOneBeforeAndOneCancelledKeepsTheAppliedOne() => Isolated.Run(() =>
	{
		Session s = Events("First");
		Icons(s, "a", "b", "c");
		// The first news edit uploads a, then b, and confirms. The second uploads c and cancels. b
		// replaces a, and the cancel drops c, so custom_b.png is the only custom icon left.
		s.Do("click " + Event("First"), "click Event_Standard/addOutcomeButton", "click " + Effects + "000. Statement 1/effect/menuButton",
			"click Event_Standard/outcomesPanel/expressionMenu/ClickedSetNews", "click News_Overlay/uploadIconButton", "click News_Overlay/uploadIconButton", "click News_Overlay/okButton",
			"click " + Effects + "000. Statement 1/effect/menuButton", "click News_Overlay/uploadIconButton", "click News_Overlay/cancelButton");

		Assert.Equal(new[] { "custom_b.png" }, ScenarioCreatorAPI.Instance.ExportData.GetCustomIcons().Keys.Where(icon => icon.StartsWith("custom_")));
	});

	[Fact]
	public void TheNewsOfTwoOutcomesKeepTheirOwnPopupIconsThroughSaveAndLoad()
	{
		Isolated.Run(() =>
		{
			Session s = Events("First");
			Icons(s, "a", "b");
			string menu = "click Event_Standard/addOutcomeButton/toggle";
			// The simple-mode outcome comes first and is the ALWAYS outcome asserted below. The
			// ELSEIF added after the IF is nested in the IF's elses table, the path used for the
			// second news.
			s.Do("click " + Event("First"), "click Event_Standard/addOutcomeButton", "click Event_Standard/advancedModeToggle", "click Confirmation_Modal/Button_Action_A",
				menu, "click Event_Standard/tab_add_outcome/addIfOutcomeButton", menu, menu, "click Event_Standard/tab_add_outcome/addElseIfOutcomeButton");
			s.Do(NewsWithIcon(Outcome));
			s.Do(NewsWithIcon("Event_Standard/outcomesPanel/container/table/001. Statement 2/elses/table/000. Statement 3/"));
			Assert.Equal(new[] { EventOutcome.ELogicalOp.ALWAYS, EventOutcome.ELogicalOp.IF, EventOutcome.ELogicalOp.ELSEIF }, Named("First").eventOutcomes.Select(o => o.logicalOp));
			Save(s);
			Assert.Equal(new[] { "custom_a.png", "custom_b.png" }, SavedIcons());
		});
		Isolated.Run(() =>
		{
			Session s = new Session(sameHome: true);
			// Loading and saving again in a new session must keep both icon files.
			s.Do("click Title_Screen/loadScenarioButton", "set Load_Overlay/m_filenameInput events", "click Load_Overlay/m_loadButton", "menu CallFunction SaveScenario");
			Assert.Equal(new[] { "custom_a.png", "custom_b.png" }, SavedIcons());
		});
	}

	[Fact]
	public void AnIfLoadedWithItsElseTakesNoSecondElse() => Isolated.Run(() =>
	{
		Session s = Events("First", "Second");
		string menu = "click Event_Standard/addOutcomeButton/toggle", addElse = "click Event_Standard/tab_add_outcome/addElseOutcomeButton";
		// An IF and its ELSE are made, and First is left and reselected. Then a second ELSE is
		// tried before leaving again, and the list still holds one ELSE.
		s.Do("click " + Event("First"), "click Event_Standard/advancedModeToggle", "click Confirmation_Modal/Button_Action_A",
			menu, "click Event_Standard/tab_add_outcome/addIfOutcomeButton", menu, menu, addElse,
			"click " + Event("Second"), "click " + Event("First"), menu, menu, addElse, "click " + Event("Second"));

		Assert.Equal(new[] { EventOutcome.ELogicalOp.IF, EventOutcome.ELogicalOp.ELSE }, Named("First").eventOutcomes.Select(o => o.logicalOp));
	});

	[Fact]
	public void DecliningToMakeEveryEventAdvancedUnticksItsBox() => Isolated.Run(() =>
	{
		Session s = Events("First");
		// Button_Action_B declines the confirmation, so the toggle must fall back to off.
		s.Do("click " + Event("First"), "click Event_Standard/enableAllEventsAdvanced", "click Confirmation_Modal/Button_Action_B");

		Assert.Equal("toggle off", s.Widget("Event_Standard/enableAllEventsAdvanced"));
	});

	[Fact]
	public void AReopenedConditionShowsItsNotEqualAndOffersOnlyNumbersOnItsRight() => Isolated.Run(() =>
	{
		Session s = Events("First");
		s.Do("click " + Event("First"), "click " + Local + "addAndButton", "click " + Handle(Local, 0), "click " + Local + "expressionMenu/ClickedExpressionPreset");
		s.Do(Pick(Left, "country", "wealthy"));
		// Wealthy is compared with the non-numeric comparator ≠, and reopening the row must show ≠
		// again.
		s.Do("click " + Expressions + "comparatorDropdownNonNumericButton", "click " + Expressions + "comparatorDropdownNonNumeric/≠", "click " + Expressions + "okButton",
			"click " + Handle(Local, 0));
		Assert.Equal("label \"≠\"", s.Widget(Expressions + "comparatorLabelNonNumeric"));

		// The second row compares globalSeverity with globalLethality. When a new right-side
		// variable is picked on reopening, wealthy is hidden in the country category and
		// medicalBudget is not.
		s.Do("click " + Expressions + "cancelButton", "click " + Local + "addAndButton", "click " + Handle(Local, 1), "click " + Local + "expressionMenu/ClickedExpressionPreset");
		s.Do(Pick(Left, "disease", "globalSeverity"));
		s.Do(Pick(Right, "disease", "globalLethality"));
		s.Do("click " + Expressions + "okButton", "click " + Handle(Local, 1), "click " + Right + "variableView/variable", "click " + Expressions + "expressionDropdown/ClickedVariable",
			"click " + Picker("Category: country") + "/toggle");
		Assert.Contains(Picker("Row: wealthy") + " (hidden)", s.Do("show " + Picker("Row: wealthy")));
		Assert.DoesNotContain(Picker("Row: medicalBudget") + " (hidden)", s.Do("show " + Picker("Row: medicalBudget")));
	});

	[Fact]
	public void AnAdvancedEventOfSimpleContentGoesBackToSimpleAnOrStaysInItsPanelAndAnUnknownFieldLoads() => Isolated.Run(() =>
	{
		Session s = Events("First", "Second");
		// First gets an IF outcome in advanced mode, and Second is made advanced with no content.
		// After leaving and reselecting Second, the toggle, clicked without a confirmation, turns
		// it back to simple.
		s.Do("click " + Event("First"), "click Event_Standard/advancedModeToggle", "click Confirmation_Modal/Button_Action_A",
			"click Event_Standard/addOutcomeButton/toggle", "click Event_Standard/tab_add_outcome/addIfOutcomeButton",
			"click " + Event("Second"), "click Event_Standard/advancedModeToggle", "click Confirmation_Modal/Button_Action_A",
			"click " + Event("First"), "click " + Event("Second"), "click Event_Standard/advancedModeToggle");
		Assert.False(Named("Second").advancedEvent);

		// An or for a panel without rows is added nowhere, though a row of another panel is selected.
		const string Global = "Event_Standard/globalConditionsPanel/";
		// Row 0 of the global panel is selected by right click while the or is asked of the local
		// panel, which has no rows. The global row, the single entry of diseaseCondition, gets no
		// sub-conditions.
		s.Do("click " + Global + "addAndButton", "rclick " + Row(Global, 0) + "selectionHandle/handle", "click " + Local + "addOrButton", "click " + Event("First"));
		Assert.Null(Named("Second").diseaseCondition.parameterConditions.Single().parameterConditions);

		// A stored comparison of a field that the variable list does not hold loads as it is.
		s.Do("click " + Local + "addAndButton", "click " + Handle(Local, 0), "click " + Local + "expressionMenu/ClickedExpressionPreset");
		s.Do(Pick(Left, "country", "wealthy"));
		s.Do("click " + Expressions + "okButton", "click " + Event("Second"));
		// The field is renamed on the model directly while Second is shown, so reselecting First
		// builds its row from a field the variable list does not hold.
		Named("First").localCondition.parameterConditions.Single().fieldName = "gone";
		s.Do("click " + Event("First"));
		Assert.StartsWith("label \"gone", s.Widget(Row(Local, 0) + "table/subconditions/inlineCondition/summary"));
	});

	[Fact]
	public void AnOrAddedToARowMovesUpIntoTheRowAbove() => Isolated.Run(() =>
	{
		Session s = Events("First");
		// Two and rows are made, then an or in row 1, whose first statement is moved up. Row 0
		// becomes an OR of two parts, and row 1 is left with none.
		s.Do("click " + Event("First"), "click " + Local + "addAndButton", "click " + Local + "addAndButton", "click " + Local + "addOrButton",
			"rclick " + Row(Local, 1) + "table/subconditions/table/000. Statement 1/selectionHandle/handle", "click " + Local + "rightClickMenu/ClickedMoveUp",
			"click " + Event("First"));

		ParameterCondition[] rows = Named("First").localCondition.parameterConditions;
		Assert.Equal(ParameterCondition.ECombinationOp.OR, rows[0].combinationOperation);
		Assert.Equal(2, rows[0].parameterConditions.Length);
		Assert.Null(rows[1].parameterConditions);
	});
}
