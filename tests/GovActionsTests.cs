/*
 * Drives the scenario editor's government action panels through Session commands and checks the
 * action lists that ScenarioCreatorAPI returns for each disease type. Each test starts a scenario
 * with the government lab on. It then edits the standard and Necroa lists by adding, duplicating,
 * renaming, deleting, importing, clearing or resetting actions, and compares names through Names.
 * Tests that span a save do the editing in one Isolated.Run block and the checks in a second. In
 * that second block, Reloaded opens a session on the same home folder and loads the file saved by
 * name, so it sees only what was written to disk.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;
using Type = GovernmentAction.EActionDiseaseType;

public class GovActionsTests
{
	/// <summary>
	/// Prefixes of widget paths on the two panels; commands append a table row such as table/Game
	/// Item: Close Ports or a row action such as ClickedDelete.
	/// </summary>
	const string Standard = "Gov_Actions_Standard/actionsList/", Necroa = "Gov_Actions_Necroa/actionsList/";
	/// <summary>
	/// Prefix of the import overlay's list of source disease types; a test appends the entry to
	/// pick, such as 00_01 - Element - STANDARD.
	/// </summary>
	const string ImportList = "click Import_Actions_Overlay/actionDiseaseList/containerTable/";

	/// <summary>A new scenario with the government lab on.</summary>
	/// <summary>The program started again on the same home folder, with the named scenario loaded.</summary>
	static Session Reloaded(string name)
	{
		Session s = new Session(sameHome: true);
		// Loading goes through the title screen's load overlay by typing the same file name an
		// earlier block gave to the save overlay.
		s.Do("click Title_Screen/loadScenarioButton", "set Load_Overlay/m_filenameInput " + name, "click Load_Overlay/m_loadButton");
		return s;
	}

	static string[] Names(Type type)
	{
		// Names come back in the order GetGovActionsList returns them, so Assert.Equal against the
		// arrays below checks order as well as content.
		return ScenarioCreatorAPI.Instance.GetGovActionsList(type).Select(a => a.actionName).ToArray();
	}

	/// <summary>
	/// Expected standard list after the first test: Fund Cure Research deleted, Lockdown added
	/// after the other shipped actions, and the duplicate of Close Ports appended as Close Ports -
	/// Copy.
	/// </summary>
	static readonly string[] standardMade = { "Close Airports", "Close Ports", "Hand Washing Campaign", "Lockdown", "Close Ports - Copy" };
	/// <summary>
	/// Expected Necroa list: Build Fort deleted, Burn Corpses renamed in place to Torch Corpses,
	/// and Close Airports imported from the standard list at the end.
	/// </summary>
	static readonly string[] necroaMade = { "Torch Corpses", "Martial Law", "Close Airports" };

	[Fact]
	public void ActionsMadeOnTwoPanelsAreListedOnceAndLoadBackEqual()
	{
		Isolated.Run(() =>
		{
			Session s = Session.NewScenario("governmentToggle");
			s.Do("menu OpenScreen Gov_Actions_Standard", "click " + Standard + "table/ZZ_Action_Add", "set Gov_Actions_Standard/actionNameInput Lockdown",
				"click " + Standard + "table/Game Item: Close Ports", "click " + Standard + "ClickedDuplicate",
				"click " + Standard + "table/Game Item: Fund Cure Research", "click " + Standard + "ClickedDelete");
			s.Do("menu OpenScreen Gov_Actions_Necroa", "click " + Necroa + "table/Game Item: Burn Corpses",
				"click " + Necroa + "ClickedRename", "click " + Necroa + "ClickedRename", "set Edit_Name_Modal/nameEntry Torch Corpses", "click Edit_Name_Modal/acceptButton",
				"click Gov_Actions_Necroa/importActionButton", ImportList + "00_01 - Element - STANDARD",
				"click Import_Actions_Overlay/actionTable/Close Airports/toggle", "click Import_Actions_Overlay/importButton",
				"click " + Necroa + "table/Game Item: Build Fort", "click " + Necroa + "ClickedDelete");
			Assert.Equal(standardMade, Names(Type.STANDARD));
			Assert.Equal(necroaMade, Names(Type.NECROA));
			// The file name Actions is what the second block reloads.
			s.Do("menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput Actions", "click Save_Overlay/m_saveButton");
		});
		// The lists here come only from the reloaded file, so matching the same arrays shows the
		// save kept both order and content.
		Isolated.Run(() =>
		{
			Reloaded("Actions");
			Assert.Equal(standardMade, Names(Type.STANDARD));
			Assert.Equal(necroaMade, Names(Type.NECROA));
		});
	}

	[Fact]
	public void ActionsChosenFromAnotherListAreImportedOnceUnderNewIds() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario("governmentToggle");
		// The source list is switched from NEURAX to SIMIAN_FLU after pressing the selection
		// button, so the tick state checked next belongs to the newly shown list.
		s.Do("menu OpenScreen Gov_Actions_Necroa", "click Gov_Actions_Necroa/importActionButton",
			ImportList + "00_03 - Element - NEURAX", "click Import_Actions_Overlay/selectionButton", ImportList + "00_04 - Element - SIMIAN_FLU");
		// Nothing is ticked on the list just shown, so the tick is off and the next press selects all.
		Assert.Contains("tickObject (hidden)", s.Do("show Import_Actions_Overlay/tickObject"));
		s.Do("click Import_Actions_Overlay/selectionButton", "click Import_Actions_Overlay/importButton");

		// Necroa's three shipped actions, followed by the two SIMIAN_FLU actions imported by
		// select-all.
		Assert.Equal(new[] { "Build Fort", "Burn Corpses", "Martial Law", "Cull Apes", "Guard Labs" }, Names(Type.NECROA));
		// The imported copies must carry ids unlike those of their sources still in the SIMIAN_FLU
		// list, so the intersection is empty.
		Assert.Empty(ScenarioCreatorAPI.Instance.GetGovActionsList(Type.NECROA).Select(a => a.id)
			.Intersect(ScenarioCreatorAPI.Instance.GetGovActionsList(Type.SIMIAN_FLU).Select(a => a.id)));
	});

	/// <summary>
	/// The standard list as shipped, in order; reset must restore exactly this.
	/// </summary>
	static readonly string[] standardShipped = { "Close Airports", "Close Ports", "Hand Washing Campaign", "Fund Cure Research" };

	[Fact]
	public void ClearIsAskedFirstResetBringsBackTheShippedActionsAndAClearedListLoadsBackEmpty()
	{
		Isolated.Run(() =>
		{
			Session s = Session.NewScenario("governmentToggle");
			// Button_Action_B declines the clear, so the list stays as shipped.
			s.Do("menu OpenScreen Gov_Actions_Standard", "click Gov_Actions_Standard/clearAllButton", "click Confirmation_Modal/Button_Action_B");
			Assert.Equal(standardShipped, Names(Type.STANDARD));

			// Delete-all on the list, accepted with Button_Action_A, empties the data, while the
			// table rows stay present but hidden.
			s.Do("click " + Standard + "ClickedDeleteAll", "click Confirmation_Modal/Button_Action_A");
			Assert.Empty(Names(Type.STANDARD));
			Assert.Contains("Game Item: Close Airports (hidden)", s.Do("show " + Standard + "table"));

			// Reset brings back both the data and a visible button row for the deleted actions.
			s.Do("click Gov_Actions_Standard/resetAllButton", "click Confirmation_Modal/Button_Action_A");
			Assert.Equal(standardShipped, Names(Type.STANDARD));
			Assert.Contains("Game Item: Fund Cure Research: button", s.Do("show " + Standard + "table"));

			// Only Necroa is cleared before saving, so the reload checks an empty list and an
			// untouched standard list side by side.
			s.Do("menu OpenScreen Gov_Actions_Necroa", "click Gov_Actions_Necroa/clearAllButton", "click Confirmation_Modal/Button_Action_A",
				"menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput Cleared", "click Save_Overlay/m_saveButton");
		});
		Isolated.Run(() =>
		{
			Reloaded("Cleared");
			Assert.Empty(Names(Type.NECROA));
			Assert.Equal(standardShipped, Names(Type.STANDARD));
		});
	}

	[Fact]
	public void TheLabTurnedOffStaysOffAfterSaveAndLoad()
	{
		Isolated.Run(() =>
		{
			Session s = Session.NewScenario("governmentToggle");
			// The first save names the file LabOff and dismisses the Error_Modal that follows. The
			// lab is then switched off, confirmed and the overlay closed with Escape. SaveScenario
			// is called again without typing a name, and the reload below expects this second save
			// in LabOff.
			s.Do("menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput LabOff", "click Save_Overlay/m_saveButton", "click Error_Modal/Button_Action_A",
				"menu OpenOverlay Editor_Overlay", "click Editor_Overlay/governmentToggle", "click Confirmation_Modal/Button_Action_A", "key Escape",
				"menu CallFunction SaveScenario");
		});
		Isolated.Run(() =>
		{
			Session s = Reloaded("LabOff");
			s.Do("menu OpenOverlay Editor_Overlay");
			// Widget returns the toggle's state as text, toggle on or toggle off.
			Assert.Equal("toggle off", s.Widget("Editor_Overlay/governmentToggle"));
		});
	}

	[Fact]
	public void APanelHearsLanguageChangesOnlyWhileItIsShown() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario("governmentToggle");
		// Showing standard, Necroa, then standard again must leave one subscriber, so the panel
		// being hidden unsubscribes and showing again adds no duplicate.
		s.Do("menu OpenScreen Gov_Actions_Standard", "menu OpenScreen Gov_Actions_Necroa", "menu OpenScreen Gov_Actions_Standard");
		Assert.Equal(1, PanelsListening());
		// Moving to a screen that is not an action panel removes the last subscriber.
		s.Do("menu OpenScreen Meta_Data_Panel");
		Assert.Equal(0, PanelsListening());
	});

	static int PanelsListening()
	{
		// Reads the non-public static languageChangeEvent field by reflection; a null delegate
		// means nobody is subscribed.
		Delegate handlers = (Delegate)typeof(CLocalisationManager).GetField("languageChangeEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		// Counts only handlers whose target is a CGovActionsBase, so other listeners on the same
		// event are ignored.
		return handlers == null ? 0 : handlers.GetInvocationList().Count(d => d.Target is CGovActionsBase);
	}
}
