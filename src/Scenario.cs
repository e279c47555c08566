using System.Collections.Generic;
using UnityEngine;

public class Scenario
{
    public bool isOfficial;
    public ScenarioInformation scenarioInformation;

    public string routeData;
    public string countryData;
    public string actionsData;
    public string actionsDataNeurax;
    public string actionsDataSimian;
    /// <summary>
    /// The necroa government actions.
    /// </summary>
    public string actionsDataZombie;
    public string diseaseData;
    public string eventData;
    public string aaData;

    /// <summary>
    /// No initialiser, so this is null until set; check it before use.
    /// </summary>
    public Dictionary<string, Texture2D> customIcons;
}
