/*
 * Writes the air and ocean routes as " source,destination:frequency" lines under their own
 * headers, with a line holding a single space between the two lists.
 */
using System.Collections.Generic;
using System.IO;

public static class RouteExporter
{
	public static string StartExport(List<TravelRoute> selectedAirRoutes, List<TravelRoute> selectedSeaRoutes)
	{
		string result = string.Empty;
		using (StringWriter sw = new StringWriter())
		{
			RouteWrite(sw, selectedAirRoutes, selectedSeaRoutes);
			result = sw.ToString();
		}

		return result;
	}

	private static void RouteWrite(StringWriter sw, List<TravelRoute> selectedAirRoutes, List<TravelRoute> selectedSeaRoutes)
	{
		sw.WriteLine("air_routes:");
		foreach (TravelRoute selected in selectedAirRoutes)
		{
			sw.Write(" " + selected.source.id);
			sw.Write(",");
			// A missing destination is written as "-", so source 4 with frequency 2 gives "
			// 4,-:2".
			sw.Write(selected.destination == null ? "-" : selected.destination.id);
			sw.Write(":");
			sw.WriteLine(selected.frequency);
		}

		sw.WriteLine(" ");
		sw.WriteLine("ocean_routes:");
		foreach (TravelRoute selected in selectedSeaRoutes)
		{
			// Ocean routes with a frequency of zero or less are skipped, while every air route is
			// written.
			if (selected.frequency > 0)
			{
				sw.Write(" " + selected.source.id);
				sw.Write(",");
				sw.Write(selected.destination.id);
				sw.Write(":");
				sw.WriteLine(selected.frequency);
			}
		}
	}
}
