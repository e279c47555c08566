/*
 * Keeps a list of cached scenario information entries, starting out empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSLocalUGCHandler
{
    public List<ScenarioInformation> cachedScenariosInformation = new List<ScenarioInformation>();
}
