using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ScenarioInformation
{
    public string scenTitle;
    public string scenDescription;
    public string scenIcon;
    public string scenAuthorName;
    /// <summary>
    /// "d.M.yyyy"
    /// </summary>
    public string scenCreatedDate;
    public string scenEditedDate;
    /// <summary>
    /// DateTime ticks; -1 when the scenario has no start date.
    /// </summary>
    public long scenStartDate = -1;
    public string scenVersion;
    /// <summary>
    /// Comma-separated EDiseaseType names the scenario may be played with.
    /// </summary>
    public string scenPlagueType;
    /// <summary>
    /// Comma-separated difficulty names.
    /// </summary>
    public string scenDifficulty;
    public string scenName;
    public string scenGenes;
    /// <summary>
    /// Id of the starting country.
    /// </summary>
    public string scenNexus;
    public long scenNexusPopInfected;
    public long scenNexusPopDead;
    public long scenNexusPopZombie;
    public string scenInitPopup1Title;
    public string scenInitPopup1Text;
    public string scenInitPopup2Title;
    public string scenInitPopup2Text;
    public bool scenEventRestriction;
    public float scenScoreMultiplier;
    public string scenGameWinTech;
    public string scenEndMessageImage;
    public string scenEndMessageTitle;
    public string scenEndMessageText;
    public string scenEndGameTagline;
    public string scenCheats;
    public string scenMainLanguage;
    public string scenDefaultLanguage;
    /// <summary>
    /// Comma-separated event categories, each followed by a comma.
    /// </summary>
    public string scenDefaultEvents;

    public string filePath;
    public Texture2D customScenIcon;

    public static ScenarioInformation Instantiate(ScenarioInformation original)
    {
        return original == null ? null : (ScenarioInformation)original.MemberwiseClone();
    }

    public static bool Equals(ScenarioInformation a, ScenarioInformation b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }

        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return false;
        }

        foreach (FieldInfo field in typeof(ScenarioInformation).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!object.Equals(field.GetValue(a), field.GetValue(b)))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Names in scenPlagueType that are not disease types are left out.
    /// </summary>
    public HashSet<Disease.EDiseaseType> GetDiseaseTypes()
    {
        HashSet<Disease.EDiseaseType> types = new HashSet<Disease.EDiseaseType>();
        if (string.IsNullOrEmpty(scenPlagueType))
        {
            return types;
        }

        foreach (string typeName in scenPlagueType.Split(','))
        {
            Disease.EDiseaseType type;
            if (Enum.TryParse(typeName.Trim(), out type) && Enum.IsDefined(typeof(Disease.EDiseaseType), type))
            {
                types.Add(type);
            }
        }

        return types;
    }
}
