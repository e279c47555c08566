/*
 * Holds a custom scenario as a binary-serialisable bundle: each data section as exported text,
 * plus user-uploaded icons stored as PNG bytes. AddUserUploadedIcon and RemoveUserUploadedIcon
 * reference-count the icons by name. TryGetUserUploadedIcon decodes them into cached textures on
 * demand, and Dispose frees that cache. GetScenario turns the bundle back into a Scenario.
 * SerialiseScenario and DeserialiseScenario convert it to and from bytes, and the reader admits
 * only the types that ScenarioBinder allows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

#region CSCategoryTags

/// <summary>
/// The category names offered for scenarios. ScenarioUGCDetailSerialiser.categoryIndex indexes this
/// array, and index 0 holds "All Categories".
/// </summary>
public class CSCategoryTags
{
    public static readonly string[] categoryTags =
    {
        "All Categories",
        "Real Disease",
        "Horror",
        "Sci-Fi",
        "Humour",
        "Fantasy",
        "Unusual"
    };
}

#endregion

#region ExportData

[Serializable]
public class ExportData : IDisposable
{
    /// <summary>
    /// OptionalField lets BinaryFormatter read bundles serialised without this field.
    /// Deserialisation skips field initialisers, so such a bundle leaves the field null rather than
    /// holding an empty dictionary.
    /// </summary>
    [OptionalField] public Dictionary<string, string> localisationText = new Dictionary<string, string>();

    public string diseaseDataText;
    public string governmentActionsDataText;
    public string countryDataText;
    public string routeDataText;
    public string scenarioDataText;
    [OptionalField] public string govNeuraxDataText;
    [OptionalField] public string govNecroaDataText;
    [OptionalField] public string govSimianDataText;
    [OptionalField] public string govVampireDataText;

    [OptionalField] public string eventDataText;
    [OptionalField] public string aaDataText;

    /// <summary>
    /// This field is serialised with the bundle. The two NonSerialized fields below are not, so
    /// they are null after DeserialiseScenario until something recreates them.
    /// </summary>
    private Dictionary<string, byte[]> m_userUploadedIcons;

    /// <summary>
    /// Reference count per icon name, so an icon shared by several items is dropped only when its
    /// last user removes it.
    /// </summary>
    [NonSerialized] public Dictionary<string, int> imageCounter;
    [NonSerialized] private Dictionary<string, Texture2D> m_loadedIcons;

    public void ClearCounter()
    {
        if (imageCounter == null)
        {
            imageCounter = new Dictionary<string, int>();
        }
        else
        {
            imageCounter.Clear();
        }
    }

    /// <summary>
    /// Stores the PNG encoding only on the first add of a name; later adds under that name keep the
    /// first image and only raise the count. For example, adding "skull" twice gives a count of 2.
    /// One RemoveUserUploadedIcon leaves it stored with a count of 1, and a second removes it.
    /// </summary>
    public void AddUserUploadedIcon(string name, Texture2D icon)
    {
        if (m_userUploadedIcons == null)
        {
            m_userUploadedIcons = new Dictionary<string, byte[]>();
        }

        if (imageCounter == null)
        {
            imageCounter = new Dictionary<string, int>();
        }

        // The dictionaries are created before this check, so even a rejected null icon leaves them
        // non-null.
        if (icon == null)
        {
            Debug.Log("Can't upload a null user icon");
            return;
        }

        // A deserialised bundle has icons but an empty counter; a name stored with no count yet
        // counts from 0 again, which is how the counts are rebuilt.
        if (!m_userUploadedIcons.ContainsKey(name))
        {
            byte[] iconBytes = icon.EncodeToPNG();
            m_userUploadedIcons[name] = iconBytes;
            imageCounter[name] = 1;
        }
        else
        {
            int count;
            imageCounter.TryGetValue(name, out count);
            imageCounter[name] = count + 1;
        }
    }

    /// <summary>
    /// Expects AddUserUploadedIcon to have run at least once, since m_userUploadedIcons is not
    /// null-checked here. An icon with no count (a deserialised bundle whose counts are not yet
    /// rebuilt) is kept, as another item may still use it.
    /// </summary>
    public void RemoveUserUploadedIcon(string name)
    {
        if (!string.IsNullOrEmpty(name) && m_userUploadedIcons.ContainsKey(name) && imageCounter != null && imageCounter.ContainsKey(name))
        {
            imageCounter[name]--;
            if (imageCounter[name] <= 0)
            {
                m_userUploadedIcons.Remove(name);
                imageCounter.Remove(name);
            }
        }
    }

    /// <summary>
    /// Decodes an icon on first request and caches the texture by name, so repeated calls return
    /// the same Texture2D instance until Dispose destroys it.
    /// </summary>
    public Texture2D TryGetUserUploadedIcon(string named)
    {
        if (m_userUploadedIcons == null)
        {
            return null;
        }

        if (m_loadedIcons == null)
        {
            m_loadedIcons = new Dictionary<string, Texture2D>();
        }

        if (m_loadedIcons.ContainsKey(named))
        {
            return m_loadedIcons[named];
        }

        Texture2D userImage = null;

        if (HasUserDefinedIcon(named))
        {
            // The 180 by 180 size is only a starting size, because LoadImage replaces it with the
            // image's own dimensions. A failed decode returns null and is not cached, so the next
            // call tries again.
            userImage = new Texture2D(180, 180);
            bool loaded = userImage.LoadImage(m_userUploadedIcons[named]);
            if (loaded)
            {
                m_loadedIcons[named] = userImage;
            }
            else
            {
                userImage = null;
            }
        }

        return userImage;
    }

    public bool HasUserDefinedIcon(string named)
    {
        if (string.IsNullOrEmpty(named))
        {
            return false;
        }

        return m_userUploadedIcons != null && m_userUploadedIcons.ContainsKey(named);
    }

    /// <summary>
    /// Decodes every stored icon into new textures on each call. These textures are not put in
    /// m_loadedIcons, so Dispose does not destroy them and the caller owns them. Returns null, not
    /// an empty dictionary, when no icon was ever added.
    /// </summary>
    public Dictionary<string, Texture2D> GetCustomIcons()
    {
        if (m_userUploadedIcons == null)
        {
            return null;
        }

        Dictionary<string, Texture2D> customIconsUploaded = new Dictionary<string, Texture2D>();
        foreach (var kvPair in m_userUploadedIcons)
        {
            Texture2D customIcon = new Texture2D(100, 100);
            customIcon.LoadImage(kvPair.Value);
            customIconsUploaded[kvPair.Key] = customIcon;
        }

        return customIconsUploaded;
    }

    #region public acessors

    public Scenario GetScenario()
    {
        Scenario scenario = new Scenario()
        {
            isOfficial = false,
            scenarioInformation = GetScenarioInformation(),
            routeData = this.routeDataText,
            countryData = this.countryDataText,
            actionsData = this.governmentActionsDataText,
            actionsDataNeurax = this.govNeuraxDataText,
            actionsDataSimian = this.govSimianDataText,
            actionsDataZombie = this.govNecroaDataText,
            customIcons = this.GetCustomIcons(),
            diseaseData = this.diseaseDataText,
            eventData = eventDataText,
            aaData = aaDataText
        };
        return scenario;
    }

    public ScenarioInformation GetScenarioInformation()
    {
        ScenarioInformation scenInfo = DataImporter.ImportScenarioInformation(this.scenarioDataText);
        if (this.HasUserDefinedIcon(scenInfo.scenIcon))
        {
            scenInfo.customScenIcon = this.TryGetUserUploadedIcon(scenInfo.scenIcon);
        }

        return scenInfo;
    }

    #endregion public acessors

    /// <summary>
    /// Destroys only the textures cached by TryGetUserUploadedIcon and empties the cache. The
    /// stored PNG bytes remain, so the bundle stays usable and icons are decoded again on the next
    /// request.
    /// </summary>
    public void Dispose()
    {
        if (m_loadedIcons == null)
        {
            return;
        }

        foreach (var kvPair in m_loadedIcons)
        {
            UnityEngine.Object.Destroy(kvPair.Value);
        }

        m_loadedIcons.Clear();
    }

    #region server_serialisation

    /// <summary>
    /// Any failure, including a type refused by ScenarioBinder, is logged and yields null. A stream
    /// whose root object is not ExportData also yields null through the as cast.
    /// </summary>
    public static ExportData DeserialiseScenario(byte[] data)
    {
        try
        {
            System.Object obj = null;
            using (var stream = new MemoryStream(data))
            {
                var serialiser = new BinaryFormatter();
                serialiser.Binder = new ScenarioBinder();
                obj = serialiser.Deserialize(stream);
            }

            return obj as ExportData;
        }
        catch (Exception e)
        {
            Debug.LogError("Local File Deserialisation Failed:\n" + e);
            return null;
        }
    }

    public static byte[] SerialiseScenario(ExportData export)
    {
        byte[] data;
        using (var stream = new MemoryStream())
        {
            var serialiser = new BinaryFormatter();
            serialiser.Serialize(stream, export);
            data = stream.GetBuffer();
            serialiser = null;
        }

        return data;
    }

    /// <summary>
    /// only lets the types a scenario is made of through when reading shared data
    /// </summary>
    private sealed class ScenarioBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed in scenario data: " + typeName);
            }

            return type;
        }

        /// <summary>
        /// Admits ExportData, primitives, strings, arrays of admitted types, and core-library types
        /// in System.Collections.Generic whose generic arguments are all admitted. For example,
        /// Dictionary&lt;string, byte[]&gt; passes because string is admitted and byte[] is an
        /// array of a primitive.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }

            if (type == typeof(ExportData) || type.IsPrimitive || type == typeof(string))
            {
                return true;
            }

            if (type.Assembly != typeof(object).Assembly || type.Namespace != "System.Collections.Generic")
            {
                return false;
            }

            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }

    #endregion server serialisation
}

#endregion ExportData
