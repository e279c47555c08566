/*
 * Holds one disease's type, its technology list, a block of float and int tuning values and the
 * running game state (id, name, nexus countries, end messages, turn and point counts, population
 * totals, cure progress and drone counters), all as public fields that other code reads and writes
 * directly. Only GetTechnology and SetNexus work on these fields: the first searches technologies
 * by id, the second assigns nexus.
 */
using System;
using System.Collections.Generic;

public class Disease
{
    /// <summary>
    /// Members take their values from declared order, BACTERIA 0 through VIRUS 10, so inserting one
    /// shifts every later value and any number stored from it.
    /// </summary>
    public enum EDiseaseType
    {
        BACTERIA,
        BIO_WEAPON,
        FUNGUS,
        NANO_VIRUS,
        NECROA,
        NEURAX,
        PARASITE,
        PRION,
        SIMIAN_FLU,
        VAMPIRE,
        VIRUS
    }

    /// <summary>
    /// TURBO, value 0, is the only cheat kind.
    /// </summary>
    public enum ECheatType
    {
        TURBO
    }

    /// <summary>
    /// Defaults to BACTERIA, the enum's zero value, until assigned.
    /// </summary>
    public EDiseaseType diseaseType;
    /// <summary>
    /// Starts as an empty list rather than null, so GetTechnology can search a new disease without
    /// a null check.
    /// </summary>
    public List<Technology> technologies = new List<Technology>();

    public float globalAirRate;
    public float globalSeaRate;
    public float globalLandRate;
    public float globalInfectiousness;
    public float globalInfectiousnessMax;
    public float globalSeverity;
    public float globalSeverityMax;
    public float globalLethality;
    public float globalLethalityMax;
    public float wealthy;
    public float poverty;
    public float urban;
    public float rural;
    public float hot;
    public float cold;
    public float humid;
    public float arid;
    public float mutation;
    public float landTransmission;
    public float seaTransmission;
    public float airTransmission;
    public float corpseTransmission;
    public int nexusMinInfect;
    public int nexusBonusGene;
    public float globalInfectiousnessTopMultipler;
    public float globalInfectiousnessBottomValue;
    public float globalSeverityTopMultipler;
    public float globalSeverityBottomValue;
    public float globalLethalityTopMultipler;
    public float globalLethalityBottomValue;
    public float cureRequirementBaseMultipler;
    public float infectedPointsPotChange;

    #region Game state

    public int id;
    public string name;
    public bool isSpeedRun;

    /// <summary>
    /// Assigned through SetNexus; secondNexus has no setter and is written directly.
    /// </summary>
    public Country nexus;
    public Country secondNexus;

    public string endMessageImage;
    public ParameterisedString endMessageTitle;
    public ParameterisedString endMessageText;

    public int turnNumber;
    public int dnaPointsGained;
    public int evoPointsSpent;
    public bool mutatedThisTurn;

    /// <summary>
    /// Totals are long, so counts above int's limit of 2,147,483,647 fit.
    /// </summary>
    public long totalHealthy;
    public long totalInfected;
    public long totalZombie;
    public long totalDead;
    public long apeTotalHealthy;
    public long apeTotalInfected;
    public long apeTotalDead;
    public long apeHordeStash;

    public float cureRequirements;
    public float globalCureResearch;

    public int daysSinceGlobalDrone;
    public int droneThreshold;

    #endregion Game state

    /// <summary>
    /// List.Find walks technologies in order and returns the first whose id equals techId by
    /// ordinal string equality, so case matters; with duplicate ids the earliest wins, and with no
    /// match the type's default is returned.
    /// </summary>
    public Technology GetTechnology(string techId)
    {
        return technologies.Find(t => t.id == techId);
    }

    /// <summary>
    /// Sets only nexus; secondNexus is left as it was.
    /// </summary>
    public void SetNexus(Country country)
    {
        nexus = country;
    }

    #region Simulation (game only)

    public void Initialise()
    {
        throw new NotImplementedException();
    }

    public LocalDisease GetLocalDisease(Country country)
    {
        throw new NotImplementedException();
    }

    public bool HasCheat(ECheatType cheat)
    {
        throw new NotImplementedException();
    }

    public long GetCurrentTotalKilled()
    {
        throw new NotImplementedException();
    }

    public long GetCurrentTotalControlledInfected()
    {
        throw new NotImplementedException();
    }

    public long GetCurrentTotalInfected()
    {
        throw new NotImplementedException();
    }

    public long GetCurrentTotalUncontrolledInfected()
    {
        throw new NotImplementedException();
    }

    public long GetCurrentTotalZombie()
    {
        throw new NotImplementedException();
    }

    public long GetCurrentTotalInfectedApes()
    {
        throw new NotImplementedException();
    }

    public long GetCurrentTotalDeadApes()
    {
        throw new NotImplementedException();
    }

    public void OnBonusIconClicked(BonusIcon bonusIcon)
    {
        throw new NotImplementedException();
    }

    public void OnBonusIconHidden(BonusIcon bonusIcon)
    {
        throw new NotImplementedException();
    }

    public bool CanSteal(BonusIcon bonusIcon)
    {
        throw new NotImplementedException();
    }

    public void StealBonusIcon(BonusIcon bonusIcon)
    {
        throw new NotImplementedException();
    }

    public Technology EvolveRandomTech(string[] techIds)
    {
        throw new NotImplementedException();
    }

    public Technology DeEvolveRandomTech(string[] techIds)
    {
        throw new NotImplementedException();
    }

    #endregion Simulation (game only)
}
