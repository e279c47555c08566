/*
 * Loads and serves localised UI text for a fixed set of languages. Initialise registers each
 * language's display name and file code. Setting ActiveLanguage loads that language's file on
 * demand through EncodedResources, parses it with LanguageDataToPairs into a table keyed by
 * lowercased tag, makes it the table GetText reads, and also makes sure English is loaded as the
 * fallback. GetText tries the current table, then English, then returns the tag itself. A separate
 * table holds custom translations read from disk, and LanguagePairsToData writes them back in the
 * same quoted "tag" = "value"; format. Initialise must run before any member that reads the
 * language tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Threading;

public static class CLocalisationManager
{
    private const string FALLBACK_LANGUAGE = "English";
    /// <summary>
    /// Lowercased tags that GetText has resolved since startup; OutputCurrentlyUnusedTags compares
    /// the current language against this set.
    /// </summary>
    private static HashSet<string> usedTags = new HashSet<string>();
    /// <summary>
    /// Language name to (lowercased tag to text); it holds only languages whose file was found and
    /// parsed.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> mpLocalisedTexts = new Dictionary<string, Dictionary<string, string>>();
	private static Dictionary<string, HashSet<string>> mpLowerTags = new Dictionary<string, HashSet<string>>();
    /// <summary>
    /// Language name to file code; the code is both the resource name under Data/Languages/ and the
    /// name of the custom .txt file. It stays null until Initialise, so AddLanguage and the
    /// ActiveLanguage setter fail before then.
    /// </summary>
    private static Dictionary<string, string> mpLanguageCodes;
    private static Dictionary<string, string> localisatedLanguageNames;
	public static string mainLanguage;
    public static string defaultLanguage;
	/// <summary>
	/// The table GetText reads by default; it is null until a language is set, or after an empty
	/// name is assigned.
	/// </summary>
	private static Dictionary<string, string> mpCurrentLanguage;
    /// <summary>
    /// Set only after a language has been set and loaded; until then GetText returns an empty
    /// string for every tag.
    /// </summary>
    private static bool mbHasInitialised = false;
    private static string mCurrentLanguage = string.Empty;

    private static HashSet<string> usedLanguageTags;
    private static Dictionary<string,string> customLanguageTags;
    private static Dictionary<string,string> currentLanguageTags;

	//store loaded Languages to show diff when importing language
	private static Dictionary<string,Dictionary<string,string>> importedCustomLocalisations = new Dictionary<string, Dictionary<string, string>>(); 

    /// <summary>
    /// Raised with the language name and its file code, for example ("German", "de").
    /// </summary>
    public delegate void LanguageChangeEvent( string language, string code );
    public static event LanguageChangeEvent languageChangeEvent;

	/// <summary>
	/// Holds the thread culture from before Initialise switched the thread to the invariant
	/// culture, so player-facing formatting can still use it.
	/// </summary>
	public static CultureInfo systemCulture;
    /// <summary>
    /// Switching to the invariant culture keeps number and date text on this thread the same
    /// whatever the machine locale; DateTime.Now.ToString() in LanguagePairsToData is one example.
    /// Calling this again rebuilds both name tables, which drops languages added since.
    /// </summary>
    public static void Initialise()
    {
		systemCulture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        mpLanguageCodes = new Dictionary<string, string>();
        localisatedLanguageNames = new Dictionary<string, string>();
		AddLanguage( FALLBACK_LANGUAGE, FALLBACK_LANGUAGE, "en" );
        AddLanguage( "German", "Deutsch", "de" );
        AddLanguage( "French", "Français", "fr" );
        AddLanguage( "Russian", "Русский", "ru" );
        AddLanguage( "Spanish", "Español", "es" );
        AddLanguage( "Japanese", "日本の", "ja" );
        AddLanguage( "Portuges", "Português", "pt" );
        AddLanguage( "Italian", "Italiano", "it" );
        AddLanguage( "Chinese Simplified", "简体中文", "zh-Hans" );
        AddLanguage( "Chinese Traditional", "繁體中文", "zh-Hant" );
        AddLanguage( "Norwegian", "Norsk", "nb" );
        AddLanguage( "Polish", "Polski", "pl" );
        AddLanguage( "Turkish", "Türkçe", "tr" );
        AddLanguage( "Korean", "한국어", "ko" );
    }
	public static string ActiveLanguage
	{
		get
		{
			return mCurrentLanguage;
		}
		set
		{
            if (string.IsNullOrEmpty(value))
            {
                mCurrentLanguage = string.Empty;
                mpCurrentLanguage = null;
                return;
            }

            // Support for fallback to English
            if( !mpLanguageCodes.ContainsKey( value ) )
            {
                // An unknown key may be a native display name, for example "Deutsch", which maps
                // back to "German". The loop has no break, so if several names share that display
                // name, the last one found wins.
                if (localisatedLanguageNames.ContainsValue(value))
                {
                    foreach( KeyValuePair<string,string> kvp in localisatedLanguageNames )
                    {
                        if( kvp.Value == value )
                        {
                            value = kvp.Key;
                        }
                    }
                }
                else
                {
                    // Anything else falls back to the first key the table enumerates.
                    value = mpLanguageCodes.Keys.First();
                }
            }

            if ( !mpLocalisedTexts.ContainsKey( value) )
			{
				InitialiseLanguage( value );
			}

			// This is checked again because InitialiseLanguage stores nothing when the file is
			// missing.
			if( mpLocalisedTexts.ContainsKey( value ) )
			{
				mCurrentLanguage = value;
				mpCurrentLanguage = mpLocalisedTexts[mCurrentLanguage];
                mbHasInitialised = true;
                if( languageChangeEvent != null )
                {
                    languageChangeEvent( mCurrentLanguage, GetLanguageCode(mCurrentLanguage ) );
                }
			}
			else
			{
				Debug.LogError( "Could not find Language: "+value );
				// On failure the first loaded language, if any, becomes current. No event is
				// raised and mbHasInitialised is left unchanged.
				if( mpLocalisedTexts.Count > 0 )
				{
					mCurrentLanguage = mpLocalisedTexts.First().Key;
					mpCurrentLanguage = mpLocalisedTexts[mCurrentLanguage];
				}
			}

			// English is loaded even when it was not chosen, so GetText's fallback lookup can find
			// its table.
			if( !mpLocalisedTexts.ContainsKey( FALLBACK_LANGUAGE ) )
			{
				InitialiseLanguage( FALLBACK_LANGUAGE );
			}
		}
	}

    /// <summary>
    /// forceLanguage names a table to read instead of the current one. A language that is not
    /// loaded returns the tag unchanged rather than loading it. Each successful lookup is recorded
    /// in usedTags.
    /// </summary>
    public static string GetText( string tagName, bool ignoreErrors = false, string forceLanguage = "" )
    {
        if (String.IsNullOrEmpty(tagName) || !mbHasInitialised )
        {
            return String.Empty;
        }

		Dictionary<string,string> languagePairs = mpCurrentLanguage;
		if( !String.IsNullOrEmpty( forceLanguage ) )
		{
			if( mpLocalisedTexts.ContainsKey( forceLanguage ) )
			  languagePairs = mpLocalisedTexts[forceLanguage];
			else
				return tagName;
		}
		string actualTag = tagName;

		// All table keys are lowercased by the parser, so lookups are not case-sensitive.
		tagName = tagName.ToLower();
		if( languagePairs != null )
		{
			if( languagePairs.ContainsKey( tagName ) )
			{
				usedTags.Add( tagName );
				return languagePairs[tagName];
			}
			
			// Add some safety in case our file is broken.
			string trimTag = tagName.Trim();
			if( languagePairs.ContainsKey( trimTag ) )
			{
				usedTags.Add( trimTag );
				return languagePairs[trimTag];
			}
			else
			{
				// A tag missing from both the current language and English comes back lowercased,
				// because the recursive call receives the lowered tag. For example,
				// GetText("UI_Title") returns "ui_title". The recursion stops after one step
				// because the second call has forceLanguage set to English.
				if( forceLanguage != FALLBACK_LANGUAGE )
				{
					return GetText(tagName,ignoreErrors,FALLBACK_LANGUAGE);
				}
				else
				{
					return actualTag;
				}
			}
		}
		else
		{
			// This branch is used as during init we may receive null if we look up a variable before loading is complete.
			// It should be replaced as next GetText will work.
			if( ignoreErrors )
			{
				return actualTag;
			}
			else
			{
				if( forceLanguage != FALLBACK_LANGUAGE )
				{
					return GetText(tagName,ignoreErrors,FALLBACK_LANGUAGE);
				}
				else
				{
					return actualTag;
				}
			}
		}
    }

	/// <summary>
	/// Unlike GetText, this loads the language if needed, does not retry with a trimmed tag, does
	/// not record usedTags, and returns a readable error sentence instead of the tag.
	/// </summary>
	public static string GetTextFromLanguage( string languageName, string tagName )
	{
		if( !mpLocalisedTexts.ContainsKey( languageName ) )
		{
			InitialiseLanguage( languageName );
		}
		
		if( mpLocalisedTexts.ContainsKey( languageName ) )
		{
			tagName = tagName.ToLower();
			if( mpLocalisedTexts[languageName].ContainsKey( tagName ) )
			{
				return mpLocalisedTexts[languageName][tagName];
			}
		}
		return "Cannot find Localication Text from Tag: "+tagName+"  Language: "+languageName;
	}

    /// <summary>
    /// A name already present is overwritten, so the table never holds duplicate names.
    /// </summary>
    public static void AddLanguage( string languageName, string languageLoc, string filepath)
    {
        mpLanguageCodes[languageName] = filepath;
        localisatedLanguageNames[languageName] = languageLoc;
    }

	public static bool LanguageExists( string languageName )
	{
		return mpLanguageCodes.ContainsKey( languageName );
	}

	public static bool LanguageHasTag( string tag )
	{
		return mpCurrentLanguage.ContainsKey( tag.ToLower() );
	}

	/// <summary>
	/// Returns false, not an error, when the active language has no loaded table.
	/// </summary>
	public static bool LanguageHasLowerTag( string tag )
	{
		if( mpLowerTags.ContainsKey( ActiveLanguage ) )
		{
			return mpLowerTags[ActiveLanguage].Contains( tag.ToLower() );
		}
		return false;
	}

	/// <summary>
	/// Only registered names are loaded. A language that is already loaded is left alone, so
	/// reloading means removing its entry first.
	/// </summary>
	public static void InitialiseLanguage(string languageName )
	{
		Debug.Log( "INITIALISE: "+languageName );
		if( !mpLocalisedTexts.ContainsKey( languageName ) && mpLanguageCodes.ContainsKey( languageName ) )
		{
			Dictionary<string, string> languagePairs = LoadLanguageFile( "Data/Languages/" + mpLanguageCodes[languageName] );
			// A file that is missing or fails to load is not stored, so the language stays not found.
			if( languagePairs == null )
			{
				return;
			}
			mpLocalisedTexts[languageName] = languagePairs;
			// This set mirrors the table's keys. The parser already lowercases them, so it matches
			// LanguageHasLowerTag's lowered input.
			mpLowerTags[languageName] = new HashSet<string>();
			foreach( KeyValuePair<string,string> kvp in mpLocalisedTexts[languageName] )
			{
				mpLowerTags[languageName].Add( kvp.Key.ToLower() );
			}
        }
	}

	/// <summary>
	/// Runs only outside play mode. It clears loaded texts and sets each registered language in
	/// turn, so every file is parsed again and its parse warnings and errors are logged. Listeners
	/// are removed first so nothing reacts to the language switches.
	/// </summary>
	public static void TestLocalisation()
	{
		if( Application.isPlaying )
		{
			Debug.LogError("Cannot run this test whilst application is playing." );
			return;
		}
		// Test structure
		languageChangeEvent = null;
		EncodedResources.instance = UnityEngine.Object.FindObjectOfType<EncodedResources>();
		Initialise();
        mpLocalisedTexts.Clear();
		foreach( KeyValuePair<string,string> kvp in mpLanguageCodes )
		{
			Debug.Log( "***** TEST IMPORT: "+kvp.Key );
			ActiveLanguage = kvp.Key;
			Debug.Log( "***** IMPORT COMPLETE: "+kvp.Key );
		}
		EncodedResources.instance = null;
	}

	public static string GetLocalisedLanguageName(string language)
	{
		// Throws KeyNotFoundException for a name that was never added.
		return localisatedLanguageNames[language];
	}

	public static string GetLanguageCode(string languageName)
	{
		if (mpLanguageCodes.ContainsKey(languageName))
		{
			return mpLanguageCodes[languageName];
		}
		Debug.LogError( "Unknown language: '" + languageName + "'" );
		// Unknown names are logged and answered with the English code.
		return "en";		
	}

	public static string[] GetLanguages()
	{
		return mpLanguageCodes.Keys.ToArray();
	}

    /// <summary>
    /// A null, empty or "0" string counts as not valid.
    /// </summary>
    public static bool IsValidString(string s)
    {
        if (string.IsNullOrEmpty(s))
            return false;
        return (s != "0");
    }
    
    public static int GetLanguageNum()
    {
        return mpLanguageCodes.Count;
    }

    /// <summary>
    /// The index is the position in the name table's enumeration. It matches GetLanguageID and
    /// GetCurrentLanguageID as long as the table is not changed between calls.
    /// </summary>
    public static string GetLanguageName(int index) {
        int i = 0;
        foreach (string key in mpLanguageCodes.Keys) {
            if (index == i++)
                return key;
        }
        return "Invalid Language";
    }

    public static void SetMainCustomLanguage( string languageName, Dictionary<string,string> languagePairs )
    {
        mainLanguage = languageName;
        importedCustomLocalisations[mainLanguage] = languagePairs;
    }

	/// <summary>
	/// A hand-written scanner for lines like "tag" = "value"; where '#' starts a comment to the end
	/// of the line. Outside quotes, spaces, '=' and ';' are skipped. The first quote on a line
	/// opens the tag and the second opens the value. After one problem is reported on a line,
	/// bHadQuote keeps further problems on that line from being reported.
	/// </summary>
	private static Dictionary<string, string> LanguageDataToPairs( string filepath, string data, string comparitor="\r\n", string backup="\n", string backup2="\r")
	{
		Dictionary<string, string> languagePairs = new Dictionary<string, string>();
		int length = data.Length;
		
		bool bInQuote = false;
		bool bInComment = false;
		
		int tagStart=0;
		int quoteStart=0;
		bool bInLHS=false, bEscapeMode=false;
		
		string tag=null, tagValue=null;
		
		int lineCounter=0;
		char ch;
		// True at the start of each line, meaning the next quote opens a tag rather than a value.
		bool forceLineComment=true;
		int debugCounter=0;
		int spaceCheck=0;
		
		int lineCounter2=1;
		StringBuilder sbErrors = new StringBuilder();
		StringBuilder sbWarnings = new StringBuilder();

		bool bHadQuote=false;
		for( debugCounter=0; debugCounter<length; debugCounter++ )
		{
			ch = data[debugCounter];
			// Inside quotes, a backslash only makes the scanner skip the next character. Both
			// characters stay in the text, and later only the \n pair is turned into a newline.
			if( !bInComment && bInQuote )
			{
				if( bEscapeMode )
				{
					bEscapeMode = false;
					continue;
				}
				if( (ch== '\n'||ch=='\r') )
				{
					// A newline inside an open quote ends the line only if the line has already
					// reported a problem. Otherwise it is allowed with a warning, and the value
					// goes on across lines.
					if( bHadQuote )
					{
						sbErrors.AppendLine( filepath+" Line: "+lineCounter2+" - newline found in quote in "+ (bInLHS?"LHS":"RHS") );
						lineCounter2++;
						forceLineComment=true;
						bInComment=false;
						bHadQuote=false;
						bInQuote=false;
						continue;
					}
					else
					{
						sbWarnings.AppendLine( filepath+" Line: "+lineCounter2+" - newline found in quote in "+ (bInLHS?"LHS":"RHS") );
					}
				}
				if( ch == '\\' )
				{
					bEscapeMode = true;
				}
				else if( ch == '"' )
				{
					if( bInLHS )
					{
						tag = data.Substring(tagStart, (debugCounter-tagStart) );
						
					}
					else if(debugCounter>=quoteStart)
					{
						// Strip trailing whitespace.
						spaceCheck=tag.Length-1;
						while( spaceCheck>=0 )
						{
							if( tag[spaceCheck] != ' ' )
							{
								break;
							}
							spaceCheck--;
						}
						if( spaceCheck< tag.Length-1 )
						{
							tag = tag.Remove(spaceCheck+1 );
						}
						string lowerTag = tag.ToLower();
						// Only add if tag doesnt exist
						if( !languagePairs.ContainsKey( lowerTag ) )
						{
							tagValue = data.Substring( quoteStart, debugCounter-quoteStart ).Replace("\\n","\n");
							lineCounter++;
							languagePairs.Add(lowerTag.ToLower(), tagValue);
						}
					}
					bInQuote=false;
				}
			}
			else if( ch == '"' )
			{
				if( forceLineComment )
				{
					// bInLHS is not cleared at the end of a line. If it is still true at a line's
					// first quote, the previous line's tag never got a value, and that tag is the
					// one reported.
					if( bInLHS && !bHadQuote ) {
						bHadQuote=true;
						sbErrors.AppendLine( filepath+" Line: "+lineCounter2+" - incomplete tag: '"+tag+"'" );
					}
					tagStart = debugCounter+1;
					forceLineComment=false;
					bInLHS=true;
				}
				else
				{
					// A third quote on a line, after the value has closed, is reported as a quote
					// outside the tag.
					if( !bInLHS && !bHadQuote )
					{
						bHadQuote=true;
						sbErrors.AppendLine(filepath+" Line: "+lineCounter2+" - quote outside tag - '"+tag+"' : '"+tagValue+"'");
					}
					quoteStart = debugCounter+1;
					bInLHS = false;
				}
				
				bInQuote = true;
			}
			else 
			{
				if( ch==' '||ch=='='||ch==';' )
				{
					continue;
				}
				if( ch=='\n' || ch=='\r')
				{
					// A \r\n pair counts as a single line break, so line numbers in messages stay
					// correct.
					if( ch== '\r' && debugCounter+1<length && data[(debugCounter+1)] == '\n')
					{
						debugCounter++;
					}
					lineCounter2++;
					forceLineComment=true;
					bInComment=false;
					bHadQuote=false;
					bInQuote=false;
					
					continue;
				}
				if(ch== '#')
				{
					bInComment=true;
					bHadQuote=true;
					continue;
				}
				// Stray text before any quote is only a warning, but stray text after the tag has
				// started is an error.
				if( !bHadQuote )
				{
					if( forceLineComment )
					{
						sbWarnings.AppendLine( filepath+" Line: "+lineCounter2+" - non-whitespace/newlines outside of tag" );
					}
					else
					{
						sbErrors.AppendLine( filepath+" Line: "+lineCounter2+" - non-whitespace/newlines outside of tag: ["+tag+"]" );
					}
				}
				// Force a line comment start and ignore further problems
				bHadQuote=true;
				
			}
		}
		Debug.Log( "Number imported: "+languagePairs.Count );
		if( sbWarnings.Length > 0 )
		{
			Debug.LogWarning( sbWarnings.ToString() );
		}
		if( sbErrors.Length > 0 )
		{
			Debug.LogError( sbErrors.ToString() );
		}
		// Keys and values are desanitised, so two keys that become the same after desanitising
		// collapse into one.
		return DesanitisePairs( languagePairs );
	}

	/// <summary>
	/// Produces text that LanguageDataToPairs can read back. The header is made of '#' comment
	/// lines: the language, the export time, and four instruction strings. Pairs are sanitised so
	/// line breaks stay inside one line, there is no newline after the last pair, and new pairs
	/// come after a '##' comment heading. Returns null only when both dictionaries are null.
	/// </summary>
	public static string LanguagePairsToData( string language, Dictionary<string,string> data, Dictionary<string,string> newData)
	{
		if( data == null && newData == null )
		{
			return null;
		}

		StringBuilder sbLangData = new StringBuilder();
		sbLangData.Append( "# ");
		sbLangData.Append( language );
		sbLangData.Append( " Exported: ");
		sbLangData.Append(DateTime.Now.ToString());
		sbLangData.Append(System.Environment.NewLine );
		for( int i=1;i<5; ++i )
		{
			sbLangData.Append("# ");
			// GetTextFromLanguage loads that language's built-in file if needed. If a tag is
			// missing, its error sentence is written in place of the instruction.
			string instruction = GetTextFromLanguage(language,"UI_Edit_Instructions_Export_"+i);
			if( instruction.Contains("\n" ))
			{
				// Instructions with line breaks are sanitised because a raw newline would end the
				// '#' comment early.
				instruction = CUtils.SanitiseString(instruction );
			}
			sbLangData.Append( instruction );
			sbLangData.Append( System.Environment.NewLine );
		}
		
		sbLangData.Append( System.Environment.NewLine );

		int i2=0;

		if( data != null && data.Count > 0 )
		{
			// Use dict to sanitise line breaks.
			Dictionary<string,string> sanitised = SanitisePairs( data );
			foreach( KeyValuePair<string,string> kvp in sanitised )
			{
				sbLangData.Append( "\"");
				sbLangData.Append( kvp.Key );
				sbLangData.Append( "\" = \"");
				sbLangData.Append( kvp.Value );
				sbLangData.Append( "\";");
				if( i2 < data.Count-1 )
				{
					sbLangData.Append( System.Environment.NewLine );
				}
				i2++;
			}
		}

		// Add the New strings. If Any
		if( newData != null && newData.Count > 0 )
		{
			// Use dict to sanitise line breaks.
			Dictionary<string,string> sanitised = SanitisePairs( newData );
			sbLangData.Append( System.Environment.NewLine );
			sbLangData.Append( System.Environment.NewLine );
			sbLangData.Append( "## NEW STRINGS ADDED ##" );
			sbLangData.Append( System.Environment.NewLine );
			sbLangData.Append( System.Environment.NewLine );
			i2=0;
			foreach( KeyValuePair<string,string> kvp in sanitised )
			{
				sbLangData.Append( "\"");
				sbLangData.Append( kvp.Key );
				sbLangData.Append( "\" = \"");
				sbLangData.Append( kvp.Value );
				sbLangData.Append( "\";");
				if( i2 < newData.Count-1 )
				{
					sbLangData.Append( System.Environment.NewLine );
				}
				i2++;
			}
		}

		return sbLangData.ToString();
	}

	/// <summary>
	/// Returns null when the resource cannot be loaded, which InitialiseLanguage treats as not
	/// found.
	/// </summary>
	private static Dictionary<string, string> LoadLanguageFile( string filepath, string comparitor="\r\n", string backup="\n", string backup2="\r" )
	{
		TextAsset textAsset = EncodedResources.Load( filepath, null );
		if( textAsset == null )
		{
			Debug.Log( "Failed to load: "+filepath );
			return null;
		}
		return LanguageDataToPairs( filepath, textAsset.text, comparitor, backup, backup2 );
	}

    public static int GetLanguageID(string languageName)
    {
        int i = 0;
        foreach (string key in mpLanguageCodes.Keys)
        {
            if (key == languageName)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    public static int GetCurrentLanguageID()
    {
        int i = 0;
        foreach (string key in mpLanguageCodes.Keys)
        {
            if (key == ActiveLanguage )
            {
                return i;
            }
            i++;
        }
        return -1;
    }

	/// <summary>
	/// The count is only of possible unused tags: usedTags records only tags resolved through
	/// GetText in this session. The list is written one tag per line to unusedText.txt in the
	/// folder above the data path, and an existing file there is replaced.
	/// </summary>
	public static void OutputCurrentlyUnusedTags()
	{
		HashSet<string> lstUnused = new HashSet<string>();
		foreach( KeyValuePair<string,string> kvp in mpCurrentLanguage )
		{
			if( !usedTags.Contains( kvp.Key ) )
			{
				lstUnused.Add( kvp.Key );
			}
		}
		
		StreamWriter sw2 = File.CreateText(Application.dataPath+"/../"+"unusedText.txt");
		foreach(string s in lstUnused)
		{
			sw2.WriteLine( s );
		}
		sw2.Close();


		ErrorModal.Instance.ForceShow( "Export Complete", "Found "+lstUnused.Count+" potential unused strings", "OK");
	}

	/// <summary>
	/// Every registered language whose file code names a .txt file in the folder is parsed into the
	/// import table. Then every entry in that table, including ones from earlier imports or
	/// SetMainCustomLanguage, is written back to file text keyed by language name.
	/// </summary>
	public static Dictionary<string,string> LoadLocalCustomLanguages( string filepath )
	{
        Dictionary<string, string> oldData = new Dictionary<string, string>();
		foreach( string scr in mpLanguageCodes.Keys )
		{
			LoadCustomLanguageFile(scr, filepath + "/"+mpLanguageCodes[scr]+".txt" );
		}

        foreach( KeyValuePair<string, Dictionary<string, string>> kvp in importedCustomLocalisations )
		{
			oldData[kvp.Key] = LanguagePairsToData(kvp.Key, kvp.Value, null);
		}
		return oldData;
	}


	/// <summary>
	/// Returns the raw file text, or null if the file does not exist. The parsed pairs replace any
	/// earlier import for that language, even when parsing finds no pairs.
	/// </summary>
	public static string LoadCustomLanguageFile( string languageName, string filepath, string comparitor="\r\n", string backup="\n", string backup2="\r"  )
	{
		if( !File.Exists( filepath ) )
		{
			return null;
		}
		StreamReader streamReader = File.OpenText(filepath);
		if( streamReader == null )
		{
			
			Debug.Log( "Failed to load: "+filepath );
			return null;
		}
        string data = streamReader.ReadToEnd();
		streamReader.Close();
		importedCustomLocalisations[languageName] = LanguageDataToPairs( filepath, data, comparitor, backup, backup2 );
		return data;
	}

    public static bool ImportCustomLanguageFile(string languageName, string localpath, string path, string comparitor = "\r\n", string backup = "\n", string backup2 = "\r")
    {
        string data = File.Exists(path) ? File.ReadAllText(path) : null;
        if (data == null)
        {
            return false;
        }
        // Reported problems name localpath. Returns false when the file is missing or yields no
        // pairs, and the import table is then left as it was.
        Dictionary<string, string> pairs = LanguageDataToPairs(localpath, data, comparitor, backup, backup2);
        if (pairs == null || pairs.Count == 0)
        {
            return false;
        }
        importedCustomLocalisations[languageName] = pairs;
        data = LanguagePairsToData(languageName, pairs, null);
        // The file at localpath is overwritten with a rewritten copy that has a fresh header and
        // sanitised pairs, not the text that was read.
        File.WriteAllText(localpath, data);
        return true;
    }

	public static void ExportLanguageFile( string data, string filepath )
	{
		File.WriteAllText( filepath, data );
	}

	/// <summary>
	/// Returns the stored dictionary itself, so changes the caller makes show up in later exports.
	/// </summary>
	public static Dictionary<string,string> GetImportedLanguagePairs( string language )
	{
		if( importedCustomLocalisations.ContainsKey( language ) )
		{
			return importedCustomLocalisations[language];
		}
		return null;
	}

	public static bool HasImportedLanguage( string language )
	{
		return importedCustomLocalisations.ContainsKey( language );
	}

	/// <summary>
	/// Uses indexer assignment, so if two keys become the same after sanitising, the later pair
	/// wins.
	/// </summary>
	public static Dictionary<string,string> SanitisePairs( Dictionary<string,string> pairs )
	{
		Dictionary<string,string> sanitised = new Dictionary<string, string>();
		foreach( KeyValuePair<string,string> kvp in pairs )
		{
			sanitised[ CUtils.SanitiseString( kvp.Key )] = CUtils.SanitiseString(kvp.Value );
		}
		return sanitised;
	}

	public static Dictionary<string,string> DesanitisePairs( Dictionary<string,string> pairs )
	{
		Dictionary<string,string> desanitised = new Dictionary<string, string>();
		foreach( KeyValuePair<string,string> kvp in pairs )
		{
			desanitised[ CUtils.DesanitiseString( kvp.Key )] = CUtils.DesanitiseString(kvp.Value );
		}
		return desanitised;
	}
}
