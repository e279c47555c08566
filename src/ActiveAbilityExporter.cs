/*
 * Renders a dictionary of active abilities as indented key:value text and returns it as one
 * string. StartExport owns a StringWriter, and AbilityWrite fills it under an "AA:" root with one
 * block per ability.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Exporter for Active Abilities
/// </summary>
public static class ActiveAbilityExporter
{
    #region Export top level key/value entries

    public static string StartExport(IDictionary<EAbilityType, ActiveAbility> abilities)
    {
        string result = string.Empty;

        using (var sw = new StringWriter())
        {
            AbilityWrite(sw, abilities);
            result = sw.ToString();
        }

        return result;
    }

    #endregion Export top level key/value entries

    #region Active Ability fields

    private static void AbilityWrite(StringWriter sw, IDictionary<EAbilityType, ActiveAbility> abilities)
    {
        sw.WriteLine("AA:");
        foreach (var pair in abilities)
        {
            ActiveAbility ability = pair.Value;
            // Each ability is keyed by its enum name at one space of indent and its fields sit at
            // two, so nesting is carried by indentation alone. Abilities appear in the
            // dictionary's enumeration order.
            sw.WriteLine(" " + pair.Key.ToString() + ":");
            // Only the title and the two description texts pass through CUtils.SanitiseString;
            // cost, graphic and the PC button fields are written as they are.
            sw.WriteLine("  aa_title:{0}", CUtils.SanitiseString(ability.aaTitle));
            sw.WriteLine("  aa_description:{0}", CUtils.SanitiseString(ability.aaDescription));
            sw.WriteLine("  aa_cost:{0}", ability.aaCost);
            sw.WriteLine("  aa_graphic:{0}", ability.aaGraphic);
            sw.WriteLine("  aa_description_pc:{0}", CUtils.SanitiseString(ability.aaDescriptionPc));
            sw.WriteLine("  aa_graphic_pc:{0}", ability.aaGraphicPc);
            sw.WriteLine("  aa_normal_pc:{0}", ability.aaNormalPc);
            sw.WriteLine("  aa_hover_pc:{0}", ability.aaHoverPc);
            sw.WriteLine("  aa_clicked_pc:{0}", ability.aaClickedPc);
            sw.WriteLine("  aa_disabled_pc:{0}", ability.aaDisabledPc);
            sw.WriteLine("  aa_key_pc:{0}", ability.aaKeyPc);
            sw.WriteLine(" ");
        }

        sw.WriteLine(" ");
    }

    #endregion Active Ability fields
}
