/*
 * Drives the translations panel: locking a saved scenario's main language, exporting and importing
 * per-language text files, choosing the default language and tags, and what these leave in the
 * scenario folder and publish data. The file dialog is answered by queuing a path on standard
 * input before the click that opens it, as WithFile does. ExportAndImportGerman fills in two blank
 * entries of the exported file before importing it, and later tests build on those texts. Two
 * tests publish through the workshop flow, then read the published item or import it back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>Job 23: the translations panel.</summary>
public class TranslationTests
{
	/// <summary>
	/// Scenario folder, or sibling file, under the current home's scenario data path.
	/// </summary>
	static string Folder(string name) => Path.Combine(ScenarioCreatorAPI.Instance.GetScenarioDataPath(), name);

	/// <summary>A new scenario with the named labs on, saved as "Mine", its main language locked on the translations panel.</summary>
	static Session Locked(params string[] labToggles)
	{
		Session session = Session.NewScenario(labToggles);
		// Locking needs a saved scenario, so it is saved as "Mine" first; button B goes ahead with
		// the lock.
		session.Do("menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput Mine", "click Save_Overlay/m_saveButton", "click Error_Modal/Button_Action_A",
			"menu OpenScreen Translations_Panel", "click Translations_Panel/masterLanguageLockButton", "click Confirmation_Modal/Button_Action_B");
		return session;
	}

	/// <summary>Clicks a language row's button, answers the file dialog with the path and closes the message.</summary>
	static void WithFile(Session session, string path, params string[] commands)
	{
		// The path is queued before the commands run, because the dialog reads it from standard
		// input during the click.
		Console.SetIn(new StringReader(path + "\n"));
		session.Do(commands);
		session.Do("click Error_Modal/Button_Action_A");
	}

	static void ExportAndImportGerman(Session session, string file)
	{
		// Enable on the German row, confirmed with B, writes the export to the queued path.
		WithFile(session, file, "click Translations_Panel/variableTable/01_Language_German/enableButton", "click Confirmation_Modal/Button_Action_B");
		// Untranslated entries are exported as a single space, and two of them are filled in
		// before the file is imported again.
		File.WriteAllText(file, File.ReadAllText(file).Replace("\"Bolivia\" = \" \";", "\"Bolivia\" = \"Bolivien\";").Replace("\"Nippon\" = \" \";", "\"Nippon\" = \"Japan auf Deutsch\";"));
		WithFile(session, file, "click Translations_Panel/variableTable/01_Language_German/importButton");
	}

	/// <summary>Exports German again, to a file of its own, and gives the file's text.</summary>
	static string ExportGermanAgain(Session session)
	{
		// A separate file keeps the first export intact, so the text read back comes only from
		// this export.
		string file = Path.Combine(session.home, "again.txt");
		WithFile(session, file, "click Translations_Panel/variableTable/01_Language_German/exportButton");
		return File.ReadAllText(file);
	}

	/// <summary>The path of the dropdown row that holds the value, as "show" prints it.</summary>
	static string Row(Session session, string list, string value)
	{
		// The enabled dropdown line ending in the value; the text before ": " is its widget path.
		string line = session.Do("show " + list).Split(Environment.NewLine).First(l => l.EndsWith(" - Element - " + value + ": button enabled"));
		return line.Substring(0, line.IndexOf(": "));
	}

	[Fact]
	public void LockedScenarioExportsALanguageAndImportsItsEditedFileBack()
	{
		Isolated.Run(() =>
		{
			Session session = Locked();
			// Locking records English as the main language and writes en.txt into the folder.
			Assert.Equal("label \"English\"", session.Widget("Translations_Panel/lockdLanguageName"));
			Assert.True(File.Exists(Path.Combine(Folder("Mine"), "en.txt")));

			// Under a culture whose separators differ, the dates are still kept in the dd/MM/yyyy HH:mm:ss the row reads back.
			string file = Path.Combine(session.home, "german.txt");
			CultureInfo culture = CultureInfo.CurrentCulture;
			// The culture is switched only around the export and import, and restored in finally,
			// so later steps run under the original culture.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try { ExportAndImportGerman(session, file); } finally { CultureInfo.CurrentCulture = culture; }
			// publish.txt records both actions as language, timestamp and a False flag.
			Assert.Matches(@" export_text:German,\d\d/\d\d/\d{4} \d\d:\d\d:\d\d,False;\s+ import_text:German,\d\d/\d\d/\d{4} \d\d:\d\d:\d\d,False;",
				File.ReadAllText(Path.Combine(Folder("Mine"), "publish.txt")));
			// Entries left blank stay blank in the file, while the imported text is kept under the
			// lower-cased key in de.txt.
			Assert.Contains("\"Brazil\" = \" \";", File.ReadAllText(file));
			Assert.Equal("Bolivien", CLocalisationManager.GetImportedLanguagePairs("German")["bolivia"]);
			Assert.Contains("\"bolivia\" = \"Bolivien\";", File.ReadAllText(Path.Combine(Folder("Mine"), "de.txt")));
		});
		Isolated.Run(() =>
		{
			// A copy without its German file loses German on load, and keeps it lost once saved.
			Directory.CreateDirectory(Folder("Copy"));
			// Every file but de.txt is copied, so the copy's publish.txt still lists the German
			// export and import.
			foreach (string f in Directory.GetFiles(Folder("Mine")).Where(f => Path.GetFileName(f) != "de.txt"))
				File.Copy(f, Path.Combine(Folder("Copy"), Path.GetFileName(f)));
			Session session = new Session(sameHome: true);
			// Loads the copy, saves it, then returns to the title and confirms the prompt.
			session.Do("click Title_Screen/loadScenarioButton", "set Load_Overlay/m_filenameInput Copy", "click Load_Overlay/m_loadButton",
				"menu CallFunction SaveScenario", "click Error_Modal/Button_Action_A", "menu CallFunction BackToStartMenu", "click Confirmation_Modal/Button_Action_A");
			// Bare " export_text:" and " import_text:" lines show that German was dropped on load
			// and not written back by the save.
			string[] publish = File.ReadAllLines(Path.Combine(Folder("Copy"), "publish.txt"));
			Assert.Contains(" export_text:", publish);
			Assert.Contains(" import_text:", publish);

			// The original, which still has de.txt, loads with German, its lock and an enabled
			// import button.
			session.Do("click Title_Screen/loadScenarioButton", "set Load_Overlay/m_filenameInput Mine", "click Load_Overlay/m_loadButton", "menu OpenScreen Translations_Panel");
			Assert.Equal("Bolivien", CLocalisationManager.GetImportedLanguagePairs("German")["bolivia"]);
			Assert.Equal("label \"English\"", session.Widget("Translations_Panel/lockdLanguageName"));
			Assert.Equal("button enabled", session.Widget("Translations_Panel/variableTable/01_Language_German/importButton"));
		});
	}

	[Fact]
	public void AnExportAfterAnImportKeepsTheImportedTexts() => Isolated.Run(() =>
	{
		Session session = Locked("worldToggle");
		// Renaming Japan to Nippon gives the export a non-default entry to translate.
		session.Do("menu OpenScreen Country_Data_Panel", "click Country_Data_Panel/countryTable/japan", "set Country_Data_Panel/countryName Nippon", "menu OpenScreen Translations_Panel");
		ExportAndImportGerman(session, Path.Combine(session.home, "german.txt"));

		string again = ExportGermanAgain(session);
		Assert.Contains("\"bolivia\" = \"Bolivien\";", again);
		// The second export carries both imported texts under lower-cased keys instead of blanks.
		Assert.Contains("\"nippon\" = \"Japan auf Deutsch\";", again);
	});

	[Fact]
	public void DefaultLanguageAndTagsChosenAreSaved() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session session = Locked();
		string file = Path.Combine(session.home, "german.txt");
		ExportAndImportGerman(session, file);

		// German's row shows its native name, Deutsch.
		string german = Row(session, "Translations_Panel/defaultLanguageList", "German");
		Assert.Equal("label \"Deutsch\"", session.Widget(german + "/nameLabel"));
		// German is made the default, and after the English tag is clicked the saved tags end as
		// German alone.
		session.Do("click " + german, "click Translations_Panel/languageTagTable/English",
			"menu CallFunction SaveScenario", "click Error_Modal/Button_Action_A");
		Assert.Contains(" scen_default_language:German", File.ReadAllLines(Path.Combine(Folder("Mine"), "scenario.txt")));
		Assert.EndsWith(" language_tags:German", File.ReadAllText(Path.Combine(Folder("Mine"), "publish.txt")));

		// Published, the item's title is the German one (its key found whatever its case); the untranslated description stays.
		string scenario = Path.Combine(Folder("Mine"), "scenario.txt");
		// The title is replaced in the saved file and a matching German line is appended, then the
		// file is imported again.
		File.WriteAllText(scenario, File.ReadAllText(scenario).Replace("scen_title:ui_untitled_scenario", "scen_title:Zombie Outbreak"));
		File.AppendAllText(file, "\n\"Zombie Outbreak\" = \"Zombie-Ausbruch\";\n");
		WithFile(session, file, "click Translations_Panel/variableTable/01_Language_German/importButton");
		session.Do("menu CallFunction BackToStartMenu", "click Confirmation_Modal/Button_Action_A", "click Title_Screen/publishScenarioButton",
			"click Publish_Overlay/m_scenarioListContainer/Scenario Button", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");
		// Publishing writes a single item folder under the home's workshop directory, and its
		// item.json holds the title and description.
		string item = Directory.GetDirectories(Path.Combine(session.home, ".scenario-creator", "workshop", "items")).Single();
		JsonElement published = JsonDocument.Parse(File.ReadAllText(Path.Combine(item, "item.json"))).RootElement;
		Assert.Equal("Zombie-Ausbruch", published.GetProperty("Title").GetString());
		// The description has no translation, so its key stays as it is.
		Assert.Equal("ui_scene_default_description", published.GetProperty("Description").GetString());
	});

	[Fact]
	public void LockingTheNextScenarioDoesNotTakeTheDefaultLanguageOfTheOneBefore() => Isolated.Run(() =>
	{
		Session session = Locked();
		ExportAndImportGerman(session, Path.Combine(session.home, "german.txt"));
		// German is made the default in "Mine", then a new scenario, "Next", is created, saved and
		// locked.
		session.Do("click " + Row(session, "Translations_Panel/defaultLanguageList", "German"),
			"menu CallFunction NewScenario", "click Confirmation_Modal/Button_Action_A", "click New_Overlay/createScenarioButton",
			"menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput Next", "click Save_Overlay/m_saveButton", "click Error_Modal/Button_Action_A",
			"menu OpenScreen Translations_Panel", "click Translations_Panel/masterLanguageLockButton", "click Confirmation_Modal/Button_Action_B");
		// A line with nothing after the colon shows that "Next" has no default language.
		Assert.Contains(" scen_default_language:", File.ReadAllLines(Path.Combine(Folder("Next"), "scenario.txt")));
	});

	[Fact]
	public void ScenarioImportedFromTheWorkshopIsTaggedOnlyWithItsLanguages() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session session = Locked();
		ExportAndImportGerman(session, Path.Combine(session.home, "german.txt"));
		// Publishes, then downloads the published item from the import overlay; it lands in a
		// folder named after its title key.
		session.Do("menu CallFunction BackToStartMenu", "click Confirmation_Modal/Button_Action_A", "click Title_Screen/publishScenarioButton",
			"click Publish_Overlay/m_scenarioListContainer/Scenario Button", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton", "key Escape",
			"menu OpenOverlay Import_Overlay", "click Import_Overlay/scenariosTable/CustomScenario_0", "click Import_Overlay/downloadScenarioButton", "click Loading_Modal_Overlay/acceptButton");
		Assert.EndsWith(" language_tags:German", File.ReadAllText(Path.Combine(Folder("ui_untitled_scenario"), "publish.txt")));
	});

	[Fact]
	public void ImportingAFileWithoutTextsShowsTheImportErrorAndKeepsTheTextsImportedBefore() => Isolated.Run(() =>
	{
		Session session = Locked();
		string file = Path.Combine(session.home, "german.txt");
		ExportAndImportGerman(session, file);
		// A file holding only a comment line has no texts to import.
		File.WriteAllText(file, "# nothing translated\n");
		Console.SetIn(new StringReader(file + "\n"));
		session.Do("click Translations_Panel/variableTable/01_Language_German/importButton");
		// The import error appears in the confirmation modal, and de.txt still holds the earlier
		// text.
		Assert.Equal("label \"ui_import_error_text\"", session.Widget("Confirmation_Modal/Text_Content"));
		Assert.Contains("\"bolivia\" = \"Bolivien\";", File.ReadAllText(Path.Combine(Folder("Mine"), "de.txt")));

		session.Do("click Confirmation_Modal/Button_Action_A");
		// After the error is dismissed, the earlier imported texts are still exported.
		Assert.Contains("\"bolivia\" = \"Bolivien\";", ExportGermanAgain(session));
	});

	[Fact]
	public void LockingAnUnsavedScenarioAsksToSaveFirst() => Isolated.Run(() =>
	{
		Session session = Session.NewScenario();
		// With no save yet, the lock asks to save first; B opens the save overlay, and the lock
		// button stays enabled.
		session.Do("menu OpenScreen Translations_Panel", "click Translations_Panel/masterLanguageLockButton");
		Assert.Equal("label \"ui_message_save_needed_text\"", session.Widget("Confirmation_Modal/Text_Content"));
		session.Do("click Confirmation_Modal/Button_Action_B");
		Assert.True(session.Shown("Save_Overlay"));
		Assert.Equal("button enabled", session.Widget("Translations_Panel/masterLanguageLockButton"));
	});
}
