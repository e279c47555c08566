/*
 * Central static store of game-wide settings (game type, multiplayer flags, local player, saves,
 * scores), plus helpers that map a disease type to a display name, a government-actions data path
 * and an action category. The single instance is created lazily on first access to instance, and
 * its constructor builds the month-name list. GetGovActionData passes the result of
 * GetGovActionPath to CUtils.LoadData. GetGovActionType checks the same four special disease types
 * as GetGovActionPath, so the two mappings line up, and every other type falls to the standard
 * set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class CGameManager {
    //Gamemode Info
    public static bool IsAIGame;
    public static IGame.GameType gameType;

    //Networking Info
    public static IPlayerInfo localPlayerInfo;
    public static bool IsCoopMPGame;
    public static bool IsMultiplayerGame;

    public List<string> Months = new List<string>();

    public static IGame game;
    public static EGameType meGameType;
    public static EOnlineType meOnlineType;
    public static ISaves mpSaves;
    public static string mDynamicNewsText;

    public static IScores mpScores;

    public static IPlayerInfo mpPlayer;


    private static CGameManager m_instance = null;

    private CGameManager() {
        SetupMonths();
    }

    /// <summary>
    /// Creates the instance on the first read and returns that same object on every later read, so
    /// Months is filled exactly once.
    /// </summary>
    public static CGameManager instance
    {
        get {
            if (m_instance == null)
                m_instance = new CGameManager();
            return m_instance;
        }
    }

    private void SetupMonths()
    {
        // Slot 0 is blank so that Months[n] gives month n directly, e.g. Months[3] is March; the
        // list holds 13 entries.
        Months.Add(string.Empty);
        Months.Add("January");
        Months.Add("February");
        Months.Add("March");
        Months.Add("April");
        Months.Add("May");
        Months.Add("June");
        Months.Add("July");
        Months.Add("August");
        Months.Add("September");
        Months.Add("October");
        Months.Add("November");
        Months.Add("December");
    }

    /// <summary>
    /// An enum value not listed falls through the switch and yields an empty string rather than an
    /// exception.
    /// </summary>
    public static string GetDiseaseName(Disease.EDiseaseType type) {
        string diseaseName = string.Empty;
        switch (type) {
            case Disease.EDiseaseType.BACTERIA:
                diseaseName = "Bacteria";
                break;
            case Disease.EDiseaseType.BIO_WEAPON:
                diseaseName = "Bio-Weapon";
                break;
            case Disease.EDiseaseType.FUNGUS:
                diseaseName = "Fungus";
                break;
            case Disease.EDiseaseType.NANO_VIRUS:
                diseaseName = "Nano-Virus";
                break;
            case Disease.EDiseaseType.NECROA:
                diseaseName = "Necroa Virus";
                break;
            case Disease.EDiseaseType.NEURAX:
                diseaseName = "Neurax Worm";
                break;
            case Disease.EDiseaseType.PARASITE:
                diseaseName = "Parasite";
                break;
            case Disease.EDiseaseType.PRION:
                diseaseName = "Prion";
                break;
            case Disease.EDiseaseType.SIMIAN_FLU:
                diseaseName = "Simian Flu";
                break;
            case Disease.EDiseaseType.VAMPIRE:
                diseaseName = "Shadow Plague";
                break;
            case Disease.EDiseaseType.VIRUS:
                diseaseName = "Virus";
                break;
        }
        return diseaseName;
    }

    /// <summary>
    /// Fixed scenario keys in alphabetical order; the list is public and static, so a change made
    /// by any caller is seen everywhere.
    /// </summary>
    public static List<string> orderedScenarios = new List<string>() {
    "black_death",
    "created_equal",
    "global_warming",
    "golden_age",
    "ice_age",
    "mirror_earth",
    "pirate_plague",
    "shut_down_everything",
    "smallpox",
    "sovereign_default",
    "swine_flu",
    "volcanic_ash",
    "who_cares",
    "xenophobia",
    };

    private static int[] scenarioRating =
        {
        0, 35000, 65000
    };

    /// <summary>
    /// Returns the stored array itself, not a copy, so a caller that writes into it changes the
    /// bands for every later caller; the three values rise from 0.
    /// </summary>
    public static int[] GetScenarioRatingBands()
    {
        return scenarioRating;
    }

    /// <summary>
    /// Resolves the resource path for the disease type and loads that resource's text through
    /// CUtils.LoadData.
    /// </summary>
    public static string GetGovActionData(Disease.EDiseaseType diseaseType) {
        return CUtils.LoadData(CGameManager.GetGovActionPath(diseaseType));
    }

    /// <summary>
    /// Only NEURAX, NECROA, SIMIAN_FLU and VAMPIRE get their own file, with NECROA mapped to the
    /// zombie file; any other type, e.g. BACTERIA, gets the standard path.
    /// </summary>
    public static string GetGovActionPath(Disease.EDiseaseType diseaseType) {
        if (diseaseType == Disease.EDiseaseType.NEURAX)
        {
            return "World/GovernmentActions/govactions_neurax";
        }
        if (diseaseType == Disease.EDiseaseType.NECROA)
        {
            return "World/GovernmentActions/govactions_zombie";
        }
        if (diseaseType == Disease.EDiseaseType.SIMIAN_FLU)
        {
            return "World/GovernmentActions/govactions_simian_flu";
        }
        if (diseaseType == Disease.EDiseaseType.VAMPIRE)
        {
            return "World/GovernmentActions/govactions_vampire";
        }
        return "World/GovernmentActions/govactions_standard";
    }

    /// <summary>
    /// Uses the same four special cases as GetGovActionPath; adding a disease to one mapping and
    /// not the other would pair a data file with a mismatched action type.
    /// </summary>
    public static GovernmentAction.EActionDiseaseType GetGovActionType(Disease.EDiseaseType diseaseType) {
        if (diseaseType == Disease.EDiseaseType.NEURAX)
        {
            return GovernmentAction.EActionDiseaseType.NEURAX;
        }
        if (diseaseType == Disease.EDiseaseType.NECROA)
        {
            return GovernmentAction.EActionDiseaseType.NECROA;
        }
        if (diseaseType == Disease.EDiseaseType.SIMIAN_FLU)
        {
            return GovernmentAction.EActionDiseaseType.SIMIAN_FLU;
        }
        if (diseaseType == Disease.EDiseaseType.VAMPIRE)
        {
            return GovernmentAction.EActionDiseaseType.VAMPIRE;
        }
        return GovernmentAction.EActionDiseaseType.STANDARD;
    }

    /// <summary>
    /// Hands the path straight to CUtils.LoadData with no prefix or caching.
    /// </summary>
    public static string LoadGameText(string path) {
        return CUtils.LoadData(path);
    }

    public static string GetDisplayDate() {
        throw new System.NotImplementedException();
    }
}
