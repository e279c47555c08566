/*
 * Publishing record that keeps per-language export and import entries (a date plus a
 * requires-action flag) both as dictionaries and as flat text in exportText and importText.
 * AddExportData, AddImportData and RemoveData change a dictionary and then rewrite its text.
 * CreateLanguageData works the other way, rebuilding both dictionaries from the text and
 * refreshing languageTags from the import keys. SetIsDeleted and SetOwnerID notify onDataUpdated
 * listeners, but the language methods do not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PublishData {

    public VisibilityStatus visibility;
    public string publishId;

    /// <summary>
    /// Working copies keyed by language; the text fields hold the serialised form that
    /// CreateLanguageData reads back.
    /// </summary>
    public Dictionary<string, PublishActionData> exportData = new Dictionary<string, PublishActionData>();
    public Dictionary<string, PublishActionData> importData = new Dictionary<string, PublishActionData>();

    public int hasPublished;
    public string imageCounterText, exportText, importText, categoryTag;

    [DataImporterIgnore]
    public IList<string> languageTags = new List<string>();

    public ulong ownerID;
    public bool isDeleted;

    /// <summary>
    /// Optional listener; when it is null, changes are made without telling anyone.
    /// </summary>
    public Action<PublishData> onDataUpdated;

    public void SetIsDeleted(bool b)
    {
        isDeleted = b;
        if (onDataUpdated != null)
        {
            onDataUpdated(this);
        }
    }

    public void SetOwnerID(ulong id) {
        ownerID = id;
        if (onDataUpdated != null) {
            onDataUpdated(this);
        }
    }

    /// <summary>
    /// Replaces any existing entry for the language, always stores requiredAction as false, then
    /// reserialises the whole dictionary.
    /// </summary>
    public void AddExportData(string language, string date) {
        exportData[language] = new PublishActionData(date, false);
        exportText = DataToString(exportData);
    }

    public void AddImportData(string language, string date)
    {
        importData[language] = new PublishActionData(date, false);
        importText = DataToString(importData);
    }

    /// <summary>
    /// Returns null, not an empty string, when the language has no entry.
    /// </summary>
    public string GetExportDate(string language)
    {
        if (exportData.ContainsKey(language))
        {
            return exportData[language].date;
        }
        return null;
    }

    public string GetImportDate(string language)
    {
        if (importData.ContainsKey(language))
        {
            return importData[language].date;
        }
        return null;
    }

    /// <summary>
    /// A language with no entry reports false.
    /// </summary>
    public bool GetExportRequiresAction(string language)
    {
        if (exportData.ContainsKey(language))
        {
            return exportData[language].requiredAction;
        }
        return false;
    }

    public bool GetImportRequiresAction(string language)
    {
        if (importData.ContainsKey(language))
        {
            return importData[language].requiredAction;
        }
        return false;
    }

    public bool HasExportData(string language) {
        return exportData.ContainsKey(language);
    }

    public bool HasImportData(string language) {
        return importData.ContainsKey(language);
    }

    /// <summary>
    /// Rewrites exportText and importText too, so a later CreateLanguageData does not bring the
    /// removed language back.
    /// </summary>
    public void RemoveData(string language) {
        exportData.Remove(language);
        importData.Remove(language);
        exportText = DataToString(exportData);
        importText = DataToString(importData);
    }

    /// <summary>
    /// Discards the current dictionaries and rebuilds them from the text fields, so any dictionary
    /// change not yet written to text is lost; languageTags lists only import languages, in
    /// dictionary order.
    /// </summary>
    public void CreateLanguageData()
    {
        exportData = StringToData(exportText);
        importData = StringToData(importText);

        languageTags.Clear();

        foreach (var element in importData.Keys)
        {
            languageTags.Add(element);
        }
    }


    /// <summary>
    /// Parses "lang,date;" or "lang,date,flag;" entries, e.g. "en,A;fr,B,True;" gives en with flag
    /// false and fr with flag true. Empty segments and segments with other part counts are skipped,
    /// and a repeated language keeps its last entry. A flag that is not True or False makes
    /// bool.Parse throw.
    /// </summary>
    private Dictionary<string, PublishActionData> StringToData(string input) {

        var data = new Dictionary<string, PublishActionData>();

        if (string.IsNullOrEmpty(input))
        {
            return data;
        }

        var keyValuePairs = input.Split(new char[] { ';' });
        foreach (var keyValuePair in keyValuePairs)
        {
            if (string.IsNullOrEmpty(keyValuePair)) continue;

            var parts = keyValuePair.Split(new char[] { ',' });
            if (parts.Length == 2)
            {
                data[parts[0]] = new PublishActionData(parts[1], false);
            }
            else if(parts.Length == 3)
            {
                data[parts[0]] = new PublishActionData(parts[1], bool.Parse(parts[2]));
            }
        }
        return data;
    }

    /// <summary>
    /// Writes each entry as "key,date,flag;", with the flag as True or False so StringToData can
    /// read it back; a key or date that contains a comma or semicolon would not survive the round
    /// trip.
    /// </summary>
    private string DataToString(Dictionary<string, PublishActionData> data) {

        var text = string.Empty;
        foreach (var keyValuePair in data)
        {
            text += keyValuePair.Key + "," + keyValuePair.Value.date + "," + keyValuePair.Value.requiredAction + ";";
        }

        return text;
    }
}
