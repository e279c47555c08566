/*
 * Unity component linking a country ID, which starts at -1, to an airport object and a list of
 * seaports.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountryView : MonoBehaviour {
	public int countryID = -1;

	public PortObject mpAirport;

	public List<PortObject> mpSeaport;
}
