using System.Collections.Generic;
using UnityEngine;

public class Technology
{
    public enum ETechType
    {
        transmission,
        symptom,
        ability
    }

    public enum EHexType
    {
        GENERAL,
        GREEN,
        YELLOW,
        NEURAX,
        NECROA,
        VAMP,
        VAMP_WHITE
    }

    public string id;
    public string name;
    public ETechType gridType;
    public int gridPosition;
    /// <summary>
    /// These three start empty, while the other strings start null.
    /// </summary>
    public string baseGraphic = string.Empty;
    public string graphicOverlay = string.Empty;
    /// <summary>
    /// The numeral sprite shown on the hex ("tech_N"); "tech_0" means the number was removed.
    /// </summary>
    public string techOverlay = string.Empty;
    public string description;
    /// <summary>
    /// These strings are separate from the lists below; Clone copies the lists, and nothing here
    /// keeps strings and lists in step.
    /// </summary>
    public string techRequirementOr;
    public string techRequirementAnd;
    public List<string> requiredTechOR = new List<string>();
    public List<string> requiredTechAND = new List<string>();
    public int startPoint;
    public int cost;
    public bool cantDevolve;
    public Texture2D customGraphic;
    public Texture2D customOverlay;

    public float changeToInfectiousness;
    public float changeToSeverity;
    public float changeToLethality;
    public float changeToLandTransmission;
    public float changeToSeaTransmission;
    public float changeToAirTransmission;
    public float changeToWealthy;
    public float changeToPoverty;
    public float changeToUrban;
    public float changeToRural;
    public float changeToHot;
    public float changeToCold;
    public float changeToHumid;
    public float changeToArid;
    public float changeToCorpseTransmission;
    public float changeToCureBaseMultiplier;
    public float changeToResearchInefficiencyMultiplier;
    public int preload;
    public float devolveCostMultipler;
    public float changeToMutation;
    public EHexType techHexType;
    public int changeToSporeCounter;
    public int changeToNucleicAcidFlag;
    public int changeToReplicationOverloadFlag;
    public int changeToInterceptorOverloadFlag;
    public int changeToGeneCompressionCounter;
    public float changeToWormPlaneChance;
    public int changeToTranscendenceFlag;
    public float changeToZday;
    public float changeToZCombatStrength;
    public float changeToZombieConversionMod;
    public float changeToLocalZCombatStrengthMod;
    public float reanimateSizeMultiplier;
    public float changeToHordeSize;
    public float changeToDecayPercReduction;
    public float changeToTechMummy;
    public float hordeSpeedMultiplier;
    public float changeToMigrationCountryDistanceMax;
    public float changeToMigrationDistanceLandMod;
    public float changeToApeHordeSpeed;
    public float changeToMigrationDistanceWaterMod;
    public float changeToColonyInfectionBoost;
    public float changeToApeColonyBonusPoints;
    public int changeToApeIntelligenceFlag;
    public int changeToRecomputePathsFlag;
    public float changeToApeXSpeciesInfectiousness;
    public float changeToApeInfectiousness;
    public float changeToApeLethality;
    public float changeToApeStrength;
    public float changeToApeIntelligence;
    public float changeToApeSurvival;
    public string unlockAa;
    public float changeToHordeWaterSpeed;

    public Technology Clone()
    {
        // MemberwiseClone is shallow: the two lists are copied below so that editing a clone's
        // requirements leaves the source's alone, while customGraphic and customOverlay stay the
        // same Texture2D objects.
        Technology clone = (Technology)MemberwiseClone();
        // A null list stays null in the clone rather than becoming empty.
        clone.requiredTechOR = requiredTechOR == null ? null : new List<string>(requiredTechOR);
        clone.requiredTechAND = requiredTechAND == null ? null : new List<string>(requiredTechAND);
        return clone;
    }

    /// <summary>
    /// The overlay picture. Older data keeps a numeral sprite ("tech_N") here instead of in
    /// techOverlay, and it is returned as it is.
    /// </summary>
    public string GetOverlay()
    {
        return graphicOverlay ?? string.Empty;
    }

    public string GetNumber()
    {
        // Never null: a null techOverlay gives an empty string.
        return techOverlay ?? string.Empty;
    }
}
