/*
 * Holds one country of the world data: its fixed figures and traits, which
 * DataImporter.ImportWorld reads from a country entry by matching snake_case keys to these fields,
 * the air and sea routes leaving it, and its running population counts. Initialise puts those
 * counts back to a game's starting values.
 */
using System;
using System.Collections.Generic;

public class Country
{
    public enum EPopulationType
    {
        HEALTHY,
        INFECTED,
        DEAD,
        NONE,
        APE_INFECTED,
        APE_DEAD
    }

    public class PopulationPipe
    {
    }

    /// <summary>
    /// Taken from the entry's header line rather than from a field; ImportWorld keeps the first
    /// country with a given id.
    /// </summary>
    public string id;
    public string name;
    public bool airport;
    public long originalPopulation;
    public float medicalBudget;
    public float importance;
    public bool wealthy;
    public bool poverty;
    public bool urban;
    public bool rural;
    public bool hot;
    public bool cold;
    public bool humid;
    public bool arid;
    public string countryDescription;
    public string countryDescriptionExtended;
    public float basePopulationDensity;
    public string airportPos;
    public string fortPos;
    public long apeOriginalPopulation;

    /// <summary>
    /// Filled by ImportWorld with the routes whose source is this country; an air route may have a
    /// null destination.
    /// </summary>
    public List<TravelRoute> airRoutes = new List<TravelRoute>();
    public List<TravelRoute> seaRoutes = new List<TravelRoute>();

    #region Game state

    public int countryNumber;
    public long totalHealthy;
    public long healthyPopulation;
    public long totalInfected;
    public long deadPopulation;
    public long totalZombie;
    public EFortState fortState;
    public bool apeHordeMoving;

    #endregion Game state

    /// <summary>
    /// Puts the whole original population back to healthy, as at the start of a game.
    /// </summary>
    public void Initialise()
    {
        // Both healthy counts start at originalPopulation; fortState and countryNumber are not
        // reset here.
        totalHealthy = originalPopulation;
        healthyPopulation = originalPopulation;
        totalInfected = 0;
        deadPopulation = 0;
        totalZombie = 0;
        apeHordeMoving = false;
    }

    #region Simulation (game only)

    public LocalDisease GetLocalDisease(Disease disease)
    {
        throw new NotImplementedException();
    }

    public double TransferPopulation(double amount, EPopulationType from, Disease disease, EPopulationType to, double extra)
    {
        throw new NotImplementedException();
    }

    public void VehicleArrived(Vehicle vehicle, int presetInt)
    {
        throw new NotImplementedException();
    }

    #endregion Simulation (game only)
}
