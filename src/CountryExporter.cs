/*
 * Renders a list of countries as indented key:value text. StartExport builds the table of format
 * strings in CreateCountryStats and passes it to CountryWrite, which writes one block per country
 * by indexing that table. The table's order and the indices used in CountryWrite must therefore
 * stay matched.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Exporter for Countries
/// </summary>
public static class CountryExporter
{
    #region Export top level key/value entries

    public static string StartExport(List<Country> countries)
    {
        string result = string.Empty;

        using (var sw = new StringWriter())
        {
            CountryWrite(sw, countries, CreateCountryStats());
            result = sw.ToString();
        }

        return result;
    }

    #endregion Export top level key/value entries

    #region Country fields

    /// <summary>
    /// Each entry's trailing number is the index CountryWrite uses. Adding a field means appending
    /// a format here and a WriteLine with the new index there; a mismatch writes values under the
    /// wrong key or throws ArgumentOutOfRangeException.
    /// </summary>
    private static List<string> CreateCountryStats()
    {
        return new List<string>()
        {
            " name:{0}", //0
            " airport:{0}", //1
            " original_population:{0}", //2
            " medical_budget:{0}", //3
            " importance:{0}", //4
            " wealthy:{0}", //5
            " poverty:{0}", //6
            " urban:{0}", //7
            " rural:{0}", //8
            " hot:{0}", //9
            " cold:{0}", //10
            " humid:{0}", //11
            " arid:{0}", //12
            " country_description:{0}", //13
            " country_description_extended:{0}", //14
            " base_population_density:{0}", //15
            " airport_pos:{0}", //16
            " fort_pos:{0}", //17
            " ape_original_population:{0}" //18
        };
    }

    private static void CountryWrite(StringWriter sw, List<Country> countries, List<string> countryStats)
    {
        foreach (var country in countries)
        {
            // Each block opens with a line holding a single space, and the country id sits at
            // column zero with no enclosing root key.
            sw.WriteLine(" ");
            sw.WriteLine(country.id + ":");
            sw.WriteLine(countryStats[0], CUtils.SanitiseString(country.name));
            // Booleans are written as 1 or 0 rather than True or False, so a country without an
            // airport gives " airport:0".
            sw.WriteLine(countryStats[1], country.airport ? "1" : "0");
            // Numeric and position fields use the writer's default formatting, which follows the
            // current culture because the StringWriter is built without a format provider.
            sw.WriteLine(countryStats[2], country.originalPopulation);
            sw.WriteLine(countryStats[3], country.medicalBudget);
            sw.WriteLine(countryStats[4], country.importance);
            sw.WriteLine(countryStats[5], country.wealthy ? "1" : "0");
            sw.WriteLine(countryStats[6], country.poverty ? "1" : "0");
            sw.WriteLine(countryStats[7], country.urban ? "1" : "0");
            sw.WriteLine(countryStats[8], country.rural ? "1" : "0");
            sw.WriteLine(countryStats[9], country.hot ? "1" : "0");
            sw.WriteLine(countryStats[10], country.cold ? "1" : "0");
            sw.WriteLine(countryStats[11], country.humid ? "1" : "0");
            sw.WriteLine(countryStats[12], country.arid ? "1" : "0");
            sw.WriteLine(countryStats[13], CUtils.SanitiseString(country.countryDescription));
            sw.WriteLine(countryStats[14], CUtils.SanitiseString(country.countryDescriptionExtended));
            sw.WriteLine(countryStats[15], country.basePopulationDensity);
            sw.WriteLine(countryStats[16], country.airportPos);
            sw.WriteLine(countryStats[17], country.fortPos);
            sw.WriteLine(countryStats[18], country.apeOriginalPopulation);
        }

        sw.WriteLine(" ");
    }
    #endregion
}
