/*
 * Serialises government actions into an indented text block. It writes a "government_actions:"
 * header, then for each action a line holding its id indented by one space, one "key:value" line
 * per field indented by two spaces, and a blank line. The key names and their order make up the
 * format that is loaded back, so adding or renaming a field means changing the reader to match.
 */
using System.Collections.Generic;
using System.IO;

public static class GovActionsExporter
{
	private static StreamWriter sr;

	/// <summary>
	/// An empty list gives the "government_actions:" header alone, which loads back as an empty
	/// list. A null list throws.
	/// </summary>
	public static string StartExport(List<GovernmentAction> govActions)
	{
		// The writer's text below always replaces this value before it is returned.
		string result = string.Empty;
		{
			using (StringWriter sw = new StringWriter())
			{
				sw.WriteLine("government_actions:");
				// Actions are written in list order, and a null element throws when its id is
				// read.
				foreach (GovernmentAction ga in govActions)
				{
					// An id of 7, for example, opens its block as " 7", and the two-space indent
					// below marks the lines that belong to it.
					sw.WriteLine(" {0}", ga.id);
					// The action name and the news content are the only fields passed through
					// SanitiseString before being written after the colon.
					sw.WriteLine("  action_name:{0}", CUtils.SanitiseString(ga.actionName));
					// Each value goes through {0} formatting, so it appears in its ToString form;
					// a bool field, for example, appears as True or False.
					sw.WriteLine("  trigger_local_priority:{0}", ga.triggerLocalPriority);
					sw.WriteLine("  trigger_global_priority:{0}", ga.triggerGlobalPriority);
					sw.WriteLine("  condition_population_dead:{0}", ga.conditionPopulationDead);
					sw.WriteLine("  condition_local_infected_percent:{0}", ga.conditionLocalInfectedPercent);
					sw.WriteLine("  condition_global_infected_percent:{0}", ga.conditionGlobalInfectedPercent);
					sw.WriteLine("  condition_local_infected_and_dead_perc:{0}", ga.conditionLocalInfectedAndDeadPerc);
					sw.WriteLine("  condition_population_zombie:{0}", ga.conditionPopulationZombie);
					sw.WriteLine("  condition_population_dead_or_zombie:{0}", ga.conditionPopulationDeadOrZombie);
					sw.WriteLine("  condition_disease_severity:{0}", ga.conditionDiseaseSeverity);
					sw.WriteLine("  condition_is_fort:{0}", ga.conditionIsFort);
					sw.WriteLine("  condition_zday_done:{0}", ga.conditionZdayDone);
					sw.WriteLine("  condition_zday:{0}", ga.conditionZday);
					sw.WriteLine("  condition_action_not_taken:{0}", ga.conditionActionNotTaken);
					sw.WriteLine("  condition_action_taken:{0}", ga.conditionActionTaken);
					sw.WriteLine("  condition_tech_researched:{0}", ga.conditionTechResearched);
					sw.WriteLine("  condition_tech_not_researched:{0}", ga.conditionTechNotResearched);
					sw.WriteLine("  condition_has_airport:{0}", ga.conditionHasAirport);
					sw.WriteLine("  condition_has_port:{0}", ga.conditionHasPort);
					sw.WriteLine("  condition_random:{0}", ga.conditionRandom);
					sw.WriteLine("  random_increase_flag:{0}", ga.randomIncreaseFlag);
					sw.WriteLine("  change_local_infectiousness:{0}", ga.changeLocalInfectiousness);
					sw.WriteLine("  change_local_severity:{0}", ga.changeLocalSeverity);
					sw.WriteLine("  change_local_lethality:{0}", ga.changeLocalLethality);
					sw.WriteLine("  change_air_borders:{0}", ga.changeAirBorders);
					sw.WriteLine("  change_sea_borders:{0}", ga.changeSeaBorders);
					sw.WriteLine("  change_land_borders:{0}", ga.changeLandBorders);
					sw.WriteLine("  change_combat_strength:{0}", ga.changeCombatStrength);
					sw.WriteLine("  change_max_combat_strength:{0}", ga.changeMaxCombatStrength);
					sw.WriteLine("  change_corpse_transmission:{0}", ga.changeCorpseTransmission);
					sw.WriteLine("  change_public_order:{0}", ga.changePublicOrder);
					sw.WriteLine("  change_research_allocation:{0}", ga.changeResearchAllocation);
					sw.WriteLine("  change_allow_gov_action:{0}", ga.changeAllowGovAction);
					sw.WriteLine("  news_flag:{0}", ga.newsFlag);
					sw.WriteLine("  news_priority:{0}", ga.newsPriority);
					sw.WriteLine("  news_content:{0}", CUtils.SanitiseString(ga.newsContent));
					sw.WriteLine("  news_category:{0}", ga.newsCategory);
					sw.WriteLine("  ignore_priority_counter:{0}", ga.ignorePriorityCounter);
					sw.WriteLine("  trigger_ape_priority_level_local:{0}", ga.triggerApePriorityLevelLocal);
					sw.WriteLine("  trigger_ape_priority_level_global:{0}", ga.triggerApePriorityLevelGlobal);
					sw.WriteLine("  condition_lab_status:{0}", ga.conditionLabStatus);
					sw.WriteLine("  condition_ape_infected_percent:{0}", ga.conditionApeInfectedPercent);
					sw.WriteLine("  condition_ape_total_alive_population:{0}", ga.conditionApeTotalAlivePopulation);
					sw.WriteLine("  condition_ape_dead_percent:{0}", ga.conditionApeDeadPercent);
					sw.WriteLine("  change_local_danger:{0}", ga.changeLocalDanger);
					sw.WriteLine("  change_gov_local_ape_infectiousness:{0}", ga.changeGovLocalApeInfectiousness);
					sw.WriteLine("  change_gov_local_ape_lethality:{0}", ga.changeGovLocalApeLethality);
					sw.WriteLine("  condition_num_zombie:{0}", ga.conditionNumZombie);
					sw.WriteLine("  condition_local_healthy_percent:{0}", ga.conditionLocalHealthyPercent);
					sw.WriteLine("  condition_is_shadow_day_done:{0}", ga.conditionIsShadowDayDone);
					sw.WriteLine("  condition_is_lab:{0}", ga.conditionIsLab);
					sw.WriteLine("  condition_local_vamp_activity:{0}", ga.conditionLocalVampActivity);
					sw.WriteLine("  condition_global_vamp_activity:{0}", ga.conditionGlobalVampActivity);
					sw.WriteLine("  condition_vcom_alert:{0}", ga.conditionVcomAlert);
					// The blank line closes each action's block, so the last action is followed by
					// one as well.
					sw.WriteLine();
				}

				// The text is read before the using block disposes the writer.
				result = sw.ToString();
			}
		}
		return result;
	}
}
