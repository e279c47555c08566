/*
 * Drives one language row of the translation screen. SetLanguage binds the row to a language key
 * and shows the import and export buttons once an export or import has been recorded for that
 * language. It keeps a help tooltip and the export label in step with the dates held in
 * ScenarioCreatorAPI's ExportPublishData. Export writes the scenario's language pairs to a chosen
 * .txt file and records the time. Import reads a chosen file into the scenario folder, records the
 * time and rebuilds the translations table. Both times are stored as dd/MM/yyyy HH:mm:ss strings,
 * which GetDateTimeFromString parses back to compare them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class LanguageHelper : RecycleHelper
{
	/// <summary>
	/// Language key, used both as the localisation tag for the language's display name and as the
	/// key into ExportPublishData; SetLanguage sets it, and it must be set before any button
	/// handler runs.
	/// </summary>
	private string languageName;
	private string tagName;
	public UILabelAutotranslate languageLabel;
	public UILabelAutotranslate exportLabelTranslate;
	public UIButton enableButton;
	public UIButton importButton;
	public UIButton exportButton;
    public UISprite exportSprite;
	public TooltipObject helpTooltip;
	public TooltipObject helpTooltipImport;

	private Action<bool,string> onLanguageToggled;

	/// <summary>
	/// lan is the language key and loc the label text; the row counts as enabled when either an
	/// export or an import has been recorded for lan.
	/// </summary>
	public void SetLanguage (string lan, string loc)
	{
		ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;
		
		languageName = lan;
        
		languageLabel.SetInitialText (loc);
        
		bool hasExportData = api.ExportPublishData.HasExportData (languageName);
		bool hasImportData = api.ExportPublishData.HasImportData (languageName);
		LanguageEnabled (hasExportData || hasImportData);

		SetTooltipInfo ();

	}
	
	/// <summary>
	/// Each call should be matched by RemoveDelegates so the three handlers are not left attached
	/// once the row stops being used.
	/// </summary>
	public void AddDelegates()
	{
		EventDelegate.Add(enableButton.onClick, OnClickEnable);
		EventDelegate.Add(exportButton.onClick, OnClickExport);
		EventDelegate.Add(importButton.onClick, OnClickImport);
	}
	
	public void RemoveDelegates()
	{
		EventDelegate.Remove(enableButton.onClick, OnClickEnable);
		EventDelegate.Remove(exportButton.onClick, OnClickExport);
		EventDelegate.Remove(importButton.onClick, OnClickImport);
	}

    /// <summary>
    /// Swaps the row between its two states: only the enable button while inactive, and the import
    /// button, export button and import tooltip while active.
    /// </summary>
    public void LanguageEnabled (bool isActive)
    {
		enableButton.gameObject.SetActive (!isActive);
		importButton.gameObject.SetActive (isActive);
		exportButton.gameObject.SetActive (isActive);
		helpTooltipImport.gameObject.SetActive (isActive);
	}

	/// <summary>
	/// Chooses one of three help texts from the stored dates: none recorded, an export but no
	/// import, or both.
	/// </summary>
	private void SetTooltipInfo ()
	{
		ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;
		bool hasExportData = api.ExportPublishData.HasExportData (languageName);
		bool hasImportData = api.ExportPublishData.HasImportData (languageName);

		string exportDate = api.ExportPublishData.GetExportDate (languageName);
		string importDate = api.ExportPublishData.GetImportDate (languageName);

		// A null or empty date counts as absent even when HasExportData or HasImportData reports
		// data, which keeps Trim and the date parser away from missing strings.
		if (String.IsNullOrEmpty (exportDate))
			hasExportData = false;

		if (String.IsNullOrEmpty (importDate))
			hasImportData = false;

		if (!hasExportData && !hasImportData) {
			helpTooltip.localisationTag = "Help_Translations_No_Exported";
            exportLabelTranslate.SetInitialText("UI_Export");
        } else if (!hasImportData) {
			helpTooltip.localisationTag = "Help_Translations_Last_Export_No_Import";
			// %date is replaced with the trimmed export time string.
			helpTooltip.SetParameters (new string[]{"%date"}, new string[]{exportDate.Trim ()});
		} else {
			helpTooltip.localisationTag = "Help_Translations_Last_Exported";
			helpTooltip.SetParameters (new string[]{"%date","%date2"}, new string[]{exportDate.Trim (), importDate.Trim ()});
		}

		bool needsImporting = false;
		// Both dates are parsed only when both exist; an import at the same second as the export
		// or later sets needsImporting.
		if (hasExportData && hasImportData) {
			DateTime dExport = GetDateTimeFromString (exportDate);
			DateTime dImport = GetDateTimeFromString (importDate);
			int diffSeconds = (dImport - dExport).Seconds;
			needsImporting = DateTime.Compare (dImport, dExport) >= 0;

			helpTooltipImport.localisationTag = "UI_Language_Needs_Importing";
		}

		// So the import tooltip appears only when both dates exist and the import is older than
		// the last export.
		helpTooltipImport.gameObject.SetActive (hasExportData && hasImportData && !needsImporting);

        // With no usable export date the button reads Export, otherwise Re-Export.
        if (!hasExportData)
        {
            exportLabelTranslate.SetInitialText("UI_Export");
        }
        else
        {
            exportLabelTranslate.SetInitialText("UI_Re_Export");
        }

    }

	/// <summary>
	/// Asks for confirmation before the first export; the modal reports the user's choice to
	/// ConfirmEnable.
	/// </summary>
	private void OnClickEnable()
	{
		ConfirmationModal modal = (ConfirmationModal)CUIManager.instance.GetOverlay("Confirmation_Modal");
		string language = CLocalisationManager.GetText(languageName, false,string.Empty);
		string title = CLocalisationManager.GetText("UI_Language_Enable_Confirmation_Title", false,string.Empty);
		string message = CLocalisationManager.GetText("UI_Language_Enable_Confirmation_Text", false,string.Empty);
		// %language in the localised text becomes the language's own display name.
		message = message.Replace("%language",language);

		modal.ForceShowRaw (title, message, 
		                    ConfirmEnable, 
		                    "UI_Language_Enable_Confirmation_Cancel_Button",
		                    "UI_Language_Enable_Confirmation_Now_Button");
	}

	/// <summary>
	/// Only a false result from the modal starts the export; true leaves the row as it was.
	/// </summary>
	private void ConfirmEnable (bool b)
	{
		if (!b) {
			OnClickExport ();
		}
	}

	private void OnClickExport ()
	{
		// The blocker stays up until the file browser sends the close message registered below.
		BlockerModal.Instance.Show ();
		ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;
		// The culture's short date with its slashes turned into underscores, so it can sit in the
		// suggested file name scenario_language_date.
		string date = DateTime.Now.ToShortDateString ().Replace ("/","_");
		// Stored in the same dd/MM/yyyy HH:mm:ss layout that GetDateTimeFromString expects back,
		// with its slashes and colons whatever the culture's separators.
		string fulldate = DateTime.Now.ToString ("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

		string scenarioName = api.currentlyEditingScenarioFileName;

        UniFileBrowser.use.defaultFileName = scenarioName + "_" + languageName + "_" + date;
        UniFileBrowser.use.SetFileExtensions (".txt");
		UniFileBrowser.use.SendWindowCloseMessage (() =>
		                                           {
			BlockerModal.Instance.Hide();
		});

		UniFileBrowser.use.SaveFileWindow(
			(string pathToFile)=>{

			// Checked before AddExportData below, so only the first export switches the row to its
			// enabled state.
			bool hasExportData = api.ExportPublishData.HasExportData (languageName);
			bool hasImportData = api.ExportPublishData.HasImportData (languageName);
			if (!hasExportData && !hasImportData) {
				LanguageEnabled (true);
			}
			
			bool mainLanguage = languageName == CLocalisationManager.mainLanguage;
			Dictionary<string,string> customKeyPairs = CLocalisationManager.GetImportedLanguagePairs (languageName);
			Dictionary<string,string> mapKeyPairs = api.GetCustomLanguagePairs (languageName, mainLanguage);
			// Both dictionaries are handed by ref to CullLanguagePairs, which can change them
			// before they are serialised.
			api.CullLanguagePairs (ref customKeyPairs, ref mapKeyPairs);
			string data = CLocalisationManager.LanguagePairsToData (languageName, customKeyPairs, mapKeyPairs);
			// A chosen name without .txt gets the extension appended, so the written file always
			// ends in .txt.
			if (!pathToFile.EndsWith (".txt")) {
				pathToFile += ".txt";
			}
			CLocalisationManager.ExportLanguageFile (data, pathToFile);
            // The export time is recorded and the publish data saved before SetTooltipInfo, so the
            // tooltip and the Re-Export label reflect this export.
            api.ExportPublishData.AddExportData (languageName, fulldate);
			api.LocalSaveEditingPublish ();

			ErrorModal overlay = (ErrorModal)CUIManager.instance.GetOverlay ("Error_Modal");
			string language = CLocalisationManager.GetText (languageName, false,string.Empty);
			string title = CLocalisationManager.GetText ("UI_Language_Exported_Confirmed_Title", false,string.Empty);
			string message = CLocalisationManager.GetText ("UI_Language_Exported_Confirmed_Text", false,string.Empty);
			message = message.Replace ("%language", language);
			message = message.Replace ("%location", pathToFile);
			overlay.ForceShowRaw (title, message, CLocalisationManager.GetText ("UI_OK", false,string.Empty));

			SetTooltipInfo ();
		});
	}

	/// <summary>
	/// Reads a user-chosen .txt file into the scenario's own language file at &lt;scenario data
	/// path&gt;/&lt;scenario file name&gt;/&lt;language code&gt;.txt; the three strings after the
	/// paths are the CR LF, LF and CR line endings.
	/// </summary>
	private void OnClickImport()
	{
		BlockerModal.Instance.Show ();
        UniFileBrowser.use.SetFileExtensions (".txt");
		UniFileBrowser.use.SendWindowCloseMessage (() =>
		                                           {
			BlockerModal.Instance.Hide();
		});
		
		UniFileBrowser.use.OpenFileWindow(
			(string pathToFile)=>{

			ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;
			string path = Path.Combine (api.GetScenarioDataPath (), api.currentlyEditingScenarioFileName);
			path = Path.Combine (path, CLocalisationManager.GetLanguageCode (languageName) + ".txt");
			if (CLocalisationManager.ImportCustomLanguageFile (languageName, path, pathToFile, "\r\n","\n", "\r")) {
                string fulldate = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                api.ExportPublishData.AddImportData (languageName, fulldate);
				// Importing resets hasPublished to 0, which ScenarioButton checks when deciding
				// whether to show its publish tick.
				api.ExportPublishData.hasPublished = 0;
				api.LocalSaveEditingPublish ();
				ErrorModal overlay = (ErrorModal)CUIManager.instance.GetOverlay ("Error_Modal");
				string language = CLocalisationManager.GetText (languageName, false, string.Empty);
				string title = CLocalisationManager.GetText ("UI_Language_Imported_Confirmed_Title", false, string.Empty);
				string message = CLocalisationManager.GetText ("UI_Language_Imported_Confirmed_Text", false, string.Empty);
				message = message.Replace ("%language", language);

				overlay.ForceShowRaw (title, message, CLocalisationManager.GetText ("UI_OK", false, string.Empty));

				SetTooltipInfo ();

				// The translations table is rebuilt first and only then told which language
				// arrived.
				CTranslationScreen screen = (CTranslationScreen)CUIManager.instance.GetScreen ("Translations_Panel");
				screen.CreateDefaultTable ();
				screen.OnLanguageImported (languageName);
			} else {
				ConfirmationModal modal = (ConfirmationModal)CUIManager.instance.GetOverlay ("Confirmation_Modal");

				// On failure a yes answer opens the save overlay; a no answer does nothing more.
				modal.ForceShow ("UI_Import_Error_Title","UI_Import_Error_Text", (bool b) => {
				
					if (b)
					{
						CUIManager.instance.ShowOverlay ("Save_Overlay");
					}
				
				}, "UI_Yes","UI_No");
			}
		});
	}

	/// <summary>
	/// Parses the dd/MM/yyyy HH:mm:ss form that the handlers write: the part before the space is
	/// split on slashes into day, month and year, and the part after it on colons into hours,
	/// minutes and seconds. Any failure inside the try, such as a non-number or an impossible day,
	/// returns the current time instead.
	/// </summary>
	DateTime GetDateTimeFromString (string s)
	{
		string[] dateAndtime = s.Split (' ');
		string[] date = dateAndtime [0].Split ('/');
		string[] time = dateAndtime [1].Split (':');

		try {
			return new DateTime (int.Parse (date [2]), int.Parse (date [1]), int.Parse (date [0]), 
			                    int.Parse (time [0]), int.Parse (time [1]), int.Parse (time [2]));
		} catch {}

		return DateTime.Now;
	}

}
