/*
 * Writes a "Scenario Information:" block of key:value lines, each indented by one space, from the
 * scenario settings. The description, the popup texts and the end-message texts go through
 * CUtils.SanitiseString; every other value is written in its default string form.
 */
using System.IO;

public static class ScenarioDataExporter
{
	public static string StartExport(Disease plague, Country nexus, ScenarioInformation scenario)
	{
		string result = string.Empty;
		using (StringWriter sw = new StringWriter())
		{
			sw.WriteLine("Scenario Information:");
			// The title is written as given, without SanitiseString.
			sw.WriteLine(" scen_title:{0}", scenario.scenTitle);
			sw.WriteLine(" scen_description:{0}", CUtils.SanitiseString(scenario.scenDescription));
			sw.WriteLine(" scen_icon:{0}", scenario.scenIcon);
			sw.WriteLine(" scen_author_name:{0}", scenario.scenAuthorName);
			sw.WriteLine(" scen_created_date:{0}", scenario.scenCreatedDate);
			sw.WriteLine(" scen_edited_date:{0}", scenario.scenEditedDate);
			sw.WriteLine(" scen_start_date:{0}", scenario.scenStartDate);
			sw.WriteLine(" scen_version:{0}", scenario.scenVersion);
			// The plague type comes from the scenario when it is set, and otherwise from the
			// disease passed in. With neither, the line is left out: an empty scenPlagueType and a
			// null plague give no scen_plague_type line.
			if (!string.IsNullOrEmpty(scenario.scenPlagueType))
			{
				sw.WriteLine(" scen_plague_type:{0}", scenario.scenPlagueType);
			}
			else if (plague != null)
			{
				sw.WriteLine(" scen_plague_type:{0}", plague.diseaseType);
			}
			sw.WriteLine(" scen_difficulty:{0}", scenario.scenDifficulty);
			sw.WriteLine(" scen_name:{0}", scenario.scenName);
			sw.WriteLine(" scen_genes:{0}", scenario.scenGenes);
			sw.WriteLine(" scen_nexus:{0}", scenario.scenNexus);
			sw.WriteLine(" scen_nexus_pop_infected:{0}", scenario.scenNexusPopInfected);
			sw.WriteLine(" scen_nexus_pop_dead:{0}", scenario.scenNexusPopDead);
			sw.WriteLine(" scen_nexus_pop_zombie:{0}", scenario.scenNexusPopZombie);
			// Auto-load and free are written as 0 on every export, whatever the arguments hold.
			sw.WriteLine(" scen_auto_load:{0}", 0);
			sw.WriteLine(" scen_free:{0}", 0);
			sw.WriteLine(" scen_init_popup1_title:{0}", CUtils.SanitiseString(scenario.scenInitPopup1Title));
			sw.WriteLine(" scen_init_popup1_text:{0}", CUtils.SanitiseString(scenario.scenInitPopup1Text));
			sw.WriteLine(" scen_init_popup2_title:{0}", CUtils.SanitiseString(scenario.scenInitPopup2Title));
			sw.WriteLine(" scen_init_popup2_text:{0}", CUtils.SanitiseString(scenario.scenInitPopup2Text));
			sw.WriteLine(" scen_event_restriction:{0}", scenario.scenEventRestriction);
			sw.WriteLine(" scen_score_multiplier:{0}", scenario.scenScoreMultiplier);
			sw.WriteLine(" scen_game_win_tech:{0}", scenario.scenGameWinTech);
			sw.WriteLine(" scen_end_message_image:{0}", scenario.scenEndMessageImage);
			sw.WriteLine(" scen_end_message_title:{0}", CUtils.SanitiseString(scenario.scenEndMessageTitle));
			sw.WriteLine(" scen_end_message_text:{0}", CUtils.SanitiseString(scenario.scenEndMessageText));
			sw.WriteLine(" scen_end_game_tagline:{0}", CUtils.SanitiseString(scenario.scenEndGameTagline));
			sw.WriteLine(" scen_cheats:{0}", scenario.scenCheats);
			sw.WriteLine(" scen_main_language:{0}", scenario.scenMainLanguage);
			sw.WriteLine(" scen_default_language:{0}", scenario.scenDefaultLanguage);
			sw.WriteLine(" scen_default_events:{0}", scenario.scenDefaultEvents);
			// Each line ends with its own newline, and the block ends after scen_default_events
			// with no blank line.
			result = sw.ToString();
		}
		return result;
	}
}
