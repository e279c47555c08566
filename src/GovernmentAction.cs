/// <summary>
/// Describes one government action as flat public fields grouped by prefix (trigger priorities,
/// condition thresholds, change amounts and news settings) plus an id and a name; Duplicate returns
/// a separate copy.
/// </summary>
public class GovernmentAction
{
    /// <summary>
    /// Values run from ALL 0 to VAMPIRE 5 in declared order.
    /// </summary>
    public enum EActionDiseaseType
    {
        ALL,
        STANDARD,
        NEURAX,
        NECROA,
        SIMIAN_FLU,
        VAMPIRE
    }

    public string id;
    public string actionName;

    public float triggerLocalPriority;
    public float triggerGlobalPriority;
    public int triggerApePriorityLevelLocal;
    public int triggerApePriorityLevelGlobal;

    /// <summary>
    /// Population conditions are long; the other conditions are float, int or string.
    /// </summary>
    public long conditionPopulationDead;
    public float conditionLocalInfectedPercent;
    public float conditionGlobalInfectedPercent;
    public float conditionLocalInfectedAndDeadPerc;
    public long conditionPopulationZombie;
    public long conditionPopulationDeadOrZombie;
    public float conditionDiseaseSeverity;
    public int conditionIsFort;
    public int conditionZdayDone;
    public int conditionZday;
    /// <summary>
    /// These four string conditions start empty rather than null, as do newsContent and
    /// newsCategory.
    /// </summary>
    public string conditionActionNotTaken = string.Empty;
    public string conditionActionTaken = string.Empty;
    public string conditionTechResearched = string.Empty;
    public string conditionTechNotResearched = string.Empty;
    public int conditionHasAirport;
    public int conditionHasPort;
    public float conditionRandom;
    public int conditionLabStatus;
    public float conditionApeInfectedPercent;
    public long conditionApeTotalAlivePopulation;
    public float conditionApeDeadPercent;
    public long conditionNumZombie;
    public float conditionLocalHealthyPercent;
    public int conditionIsShadowDayDone;
    public int conditionIsLab;
    public float conditionLocalVampActivity;
    public float conditionGlobalVampActivity;
    public int conditionVcomAlert;

    public int randomIncreaseFlag;

    public float changeLocalInfectiousness;
    public float changeLocalSeverity;
    public float changeLocalLethality;
    public int changeAirBorders;
    public int changeSeaBorders;
    public int changeLandBorders;
    public float changeCombatStrength;
    public float changeMaxCombatStrength;
    public float changeCorpseTransmission;
    public float changePublicOrder;
    public float changeResearchAllocation;
    public int changeAllowGovAction;
    public float changeLocalDanger;
    public float changeGovLocalApeInfectiousness;
    public float changeGovLocalApeLethality;

    public bool newsFlag;
    public int newsPriority;
    public string newsContent = string.Empty;
    public string newsCategory = string.Empty;
    public int ignorePriorityCounter;

    /// <summary>
    /// A copy of every field, the id included.
    /// </summary>
    public GovernmentAction Duplicate()
    {
        // MemberwiseClone copies each field; since every field is a number, a bool or an immutable
        // string, changing the copy never alters this action. The copy keeps the same id, so both
        // actions share it until one is changed.
        return (GovernmentAction)MemberwiseClone();
    }
}
