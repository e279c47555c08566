/*
 * Renders a disease and its technologies as indented key:value text. StartExport writes a
 * "global:" section from WriteDiseaseGlobals and then a "disease_tech:" section from
 * WriteDiseaseTechStats into one StringWriter, in that order. The global section names each field
 * by hand. The tech section discovers the fields of Technology by reflection and derives each key
 * from the field name, so adding a public field to Technology changes the output without any
 * change here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// <summary>
/// Disease data exporter
/// </summary>
public static class DiseaseExporter
{
    #region Export top level key/value entries

    public static string StartExport(Disease currentDisease)
    {
        string result = string.Empty;

        using (var sw = new StringWriter())
        {
            // Globals must come first, because the empty line WriteDiseaseGlobals ends with is
            // what separates them from the tech section.
            WriteDiseaseGlobals(sw, currentDisease);
            WriteDiseaseTechStats(sw, currentDisease);
            result = sw.ToString();
        }

        return result;
    }

    /// <summary>
    /// Writes the disease-wide values at one space of indent under a "global:" root and ends with
    /// an empty line.
    /// </summary>
    private static void WriteDiseaseGlobals(StringWriter sw, Disease currentDisease)
    {
        sw.WriteLine("global:");
        // These values are not sanitised. No format provider is given, so decimals follow the
        // current culture, and a value of 0.5 may appear as 0,5 under a culture that uses a
        // decimal comma.
        sw.WriteLine(" global_air_rate:{0}", currentDisease.globalAirRate);
        sw.WriteLine(" global_sea_rate:{0}", currentDisease.globalSeaRate);
        sw.WriteLine(" global_land_rate:{0}", currentDisease.globalLandRate);
        sw.WriteLine(" global_infectiousness:{0}", currentDisease.globalInfectiousness);
        sw.WriteLine(" global_infectiousness_max:{0}", currentDisease.globalInfectiousnessMax);
        sw.WriteLine(" global_severity:{0}", currentDisease.globalSeverity);
        sw.WriteLine(" global_severity_max:{0}", currentDisease.globalSeverityMax);
        sw.WriteLine(" global_lethality:{0}", currentDisease.globalLethality);
        sw.WriteLine(" global_lethality_max:{0}", currentDisease.globalLethalityMax);
        sw.WriteLine(" wealthy:{0}", currentDisease.wealthy);
        sw.WriteLine(" poverty:{0}", currentDisease.poverty);
        sw.WriteLine(" urban:{0}", currentDisease.urban);
        sw.WriteLine(" rural:{0}", currentDisease.rural);
        sw.WriteLine(" hot:{0}", currentDisease.hot);
        sw.WriteLine(" cold:{0}", currentDisease.cold);
        sw.WriteLine(" humid:{0}", currentDisease.humid);
        sw.WriteLine(" arid:{0}", currentDisease.arid);
        sw.WriteLine(" mutation:{0}", currentDisease.mutation);
        sw.WriteLine(" land_transmission:{0}", currentDisease.landTransmission);
        sw.WriteLine(" sea_transmission:{0}", currentDisease.seaTransmission);
        sw.WriteLine(" air_transmission:{0}", currentDisease.airTransmission);
        sw.WriteLine(" corpse_transmission:{0}", currentDisease.corpseTransmission);
        sw.WriteLine(" nexus_min_infect:{0}", currentDisease.nexusMinInfect);
        sw.WriteLine(" nexus_bonus_gene:{0}", currentDisease.nexusBonusGene);
        sw.WriteLine(" global_infectiousness_top_multipler:{0}", currentDisease.globalInfectiousnessTopMultipler);
        sw.WriteLine(" global_infectiousness_bottom_value:{0}", currentDisease.globalInfectiousnessBottomValue);
        sw.WriteLine(" global_severity_top_multipler:{0}", currentDisease.globalSeverityTopMultipler);
        sw.WriteLine(" global_severity_bottom_value:{0}", currentDisease.globalSeverityBottomValue);
        sw.WriteLine(" global_lethality_top_multipler:{0}", currentDisease.globalLethalityTopMultipler);
        sw.WriteLine(" global_lethality_bottom_value:{0}", currentDisease.globalLethalityBottomValue);
        sw.WriteLine(" cure_requirement_base_multipler:{0}", currentDisease.cureRequirementBaseMultipler);
        sw.WriteLine(" infected_points_pot_change:{0}", currentDisease.infectedPointsPotChange);
        sw.WriteLine();
    }

    #endregion Export top level key/value entries

    #region Disease Tech fields

    private static List<string> CreateDiseaseTechStats()
    {
        return new List<string>()
        {
            "  name:{0}", //0
            "  grid_type:{0}", //1
            "  grid_position:{0}", //2
            "  base_graphic:{0}", //3
            "  graphic_overlay:{0}", //4
            "  tech_overlay:{0}", //5
            "  description:{0}", //6
            "  tech_requirement_or:{0}", //7
            "  tech_requirement_and:{0}", //8
            "  start_point:{0}", //9
            "  cost:{0}", //10
            "  change_to_infectiousness:{0}", //11
            "  change_to_severity:{0}", //12
            "  change_to_lethality:{0}", //13
            "  change_to_land_transmission:{0}", //14
            "  change_to_sea_transmission:{0}", //15
            "  change_to_air_transmission:{0}", //16
            "  change_to_wealthy:{0}", //17
            "  change_to_poverty:{0}", //18
            "  change_to_urban:{0}", //19
            "  change_to_rural:{0}", //20
            "  change_to_hot:{0}", //21
            "  change_to_cold:{0}", //22
            "  change_to_humid:{0}", //23
            "  change_to_arid:{0}", //24
            "  change_to_corpse_transmission:{0}", //25
            "  change_to_cure_base_multiplier:{0}", //26
            "  change_to_research_inefficiency_multiplier:{0}", //27
            "  preload:{0}", //28
            "  devolve_cost_multipler:{0}", //29
            "  change_to_mutation:{0}", //30
            "  tech_hex_type:{0}", //31
            "  change_to_spore_counter:{0}", //32
            "  change_to_nucleic_acid_flag:{0}", //33
            "  change_to_replication_overload_flag:{0}", //34
            "  change_to_interceptor_overload_flag:{0}", //35
            "  change_to_gene_compression_counter:{0}", //36
            "  change_to_worm_plane_chance:{0}", //37
            "  change_to_transcendence_flag:{0}", //38
            "  change_to_zday:{0}", //39
            "  change_to_z_combat_strength:{0}", //40
            "  change_to_zombie_conversion_mod:{0}", //41
            "  change_to_local_z_combat_strength_mod:{0}", //42
            "  reanimate_size_multiplier:{0}", //43
            "  change_to_horde_size:{0}", //44
            "  change_to_decay_perc_reduction:{0}", //45
            "  change_to_tech_mummy:{0}", //46
            "  horde_speed_multiplier:{0}", //47
            "  change_to_migration_country_distance_max:{0}", //48
            "  change_to_migration_distance_land_mod:{0}", //49
            "  change_to_ape_horde_speed:{0}", //50
            "  change_to_migration_distance_water_mod:{0}", //51
            "  change_to_colony_infection_boost:{0}", //52
            "  change_to_ape_colony_bonus_points:{0}", //53
            "  change_to_ape_intelligence_flag:{0}", //54
            "  change_to_recompute_paths_flag:{0}", //55
            "  change_to_ape_x_species_infectiousness:{0}", //56
            "  change_to_ape_infectiousness:{0}", //57
            "  change_to_ape_lethality:{0}", //58
            "  change_to_ape_strength:{0}", //59
            "  change_to_ape_intelligence:{0}", //60
            "  change_to_ape_survival:{0}", //61
            "  unlock_aa:{0}", //62
            "  change_to_horde_water_speed:{0}" //63
        };
    }

    private static void WriteDiseaseTechStats(StringWriter sw, Disease currentDisease)
    {
        sw.WriteLine("disease_tech:");
        // Each technology becomes an id line at one space of indent, followed by its fields at two
        // spaces and then an empty line.
        foreach (var tech in currentDisease.technologies)
        {
            Type t = typeof(Technology);
            // Type.GetFields with no flags returns the public instance and static fields, and the
            // keys are written in the order it returns them.
            FieldInfo[] fi = t.GetFields();
            sw.WriteLine(" " + tech.id + ":");
            for (int i = 0; i < fi.Length; i++)
            {
                if (fi[i].FieldType == typeof(List<string>)) //ignore id_and_or references
                {
                    continue;
                }

                if (fi[i].FieldType == typeof(UnityEngine.Texture2D)) //ignore graphics
                {
                    continue;
                }

                // The id is left out here because it is already written as the block header above.
                if (fi[i].Name == "id") //ignore string ID
                {
                    continue;
                }

                // Converts camelCase to snake_case in place. For a field named changeToCost, the
                // 'T' at j = 6 becomes "_t" and the string grows by one. The loop rereads n.Length
                // on each pass, so it goes on to turn the 'C', now at index 9, into "_c", giving
                // change_to_cost. Consecutive capitals each get an underscore, so aBC gives a_b_c,
                // and a leading capital gives a leading underscore.
                string n = fi[i].Name;
                for (int j = 0; j < n.Length; j++)
                {
                    char c = n.Substring(j, 1)[0];
                    if (Char.IsUpper(c))
                    {
                        //insert underscore
                        n = n.Remove(j, 1).Insert(j, "_" + Char.ToLower(c));
                    }
                }

                // A null value, such as an unset string, still writes the key with nothing after
                // the colon, so every field not skipped above appears in each technology block.
                var value = fi[i].GetValue(tech);
                if (value != null)
                {
                    // Every value, numbers and booleans included, is turned to text with ToString
                    // and then sanitised, so booleans come out as True or False rather than 1 or
                    // 0.
                    sw.WriteLine("  " + n + ":{0}", CUtils.SanitiseString(value.ToString()));
                }
                else
                {
                    sw.WriteLine("  " + n + ":{0}", string.Empty);
                }
            }

            sw.WriteLine();
        }
    }
    #endregion Disease Tech fields
}
