/*
 * Holds a list of published scenario entries for JSON storage. ScenarioUGCDetailSerialiser wraps
 * an array of ScenarioUGCDetail together with a category and a displayResults value, and saves or
 * loads itself through JsonWrapper. Set fills each ScenarioUGCDetail from a SteamUGCHandler's
 * cached item data, and the author and vote figures arrive later through callbacks that raise
 * onUpdate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravoVel.UGC;
using Newtonsoft.Json;
using UnityEngine;

#region ScenarioUGCDetailSerialiser

[JsonObject(MemberSerialization.OptOut)]
public class ScenarioUGCDetailSerialiser
{
    /// <summary>
    /// -1 means no category has been chosen. This field is private, so it is not written to JSON;
    /// after Load, category is restored but categoryIndex reads -1.
    /// </summary>
    private int _categoryIndex = -1;

    public string category;

    public int displayResults;

    public ScenarioUGCDetail[] scenarioMetaDataArray;

    #region Helpers

    [JsonIgnore]
    public int categoryIndex
    {
        get
        {
            return _categoryIndex;
        }
        // Setting the index also sets category to the matching tag, so 3 gives "Sci-Fi". A value
        // outside 0 to 6 throws IndexOutOfRangeException after _categoryIndex has already changed.
        set
        {
            _categoryIndex = value;
            category = CSCategoryTags.categoryTags[_categoryIndex];
        }
    }

    #endregion Helpers

    /// <summary>
    /// Save appends ".txt" to the given path, but Load reads the path exactly as given, so a reload
    /// must pass the name with the extension.
    /// </summary>
    public void Save(string path)
    {
        File.WriteAllText(path + ".txt", JsonWrapper.Serialise(this));
    }

    public string ToJson()
    {
        return JsonWrapper.Serialise(this);
    }

    public static ScenarioUGCDetailSerialiser Load(string path)
    {
        return JsonWrapper.Deserialise<ScenarioUGCDetailSerialiser>(File.ReadAllText(path));
    }
}

#endregion ScenarioUGCDetailSerialiser

#region ScenarioUGCDetail

[JsonObject(MemberSerialization.OptOut)]
public class ScenarioUGCDetail
{
    #region serialised

    public ulong id;

    public string title;

    public int voteUps;

    public int voteDowns;

    public float score;

    public VisibilityStatus visibility;

    public string dateUpdated;

    public ulong previewImageId;

    public string author;

    /// <summary>
    /// Declared as an interface, so under TypeNameHandling.Auto a Dictionary here is written with a
    /// $type entry. The JSON binder admits it on Load because it is a System.Collections.Generic
    /// type over strings.
    /// </summary>
    public IDictionary<string, string> metaData;

    public IList<string> tags;

    public string description;

    #endregion ServerData serialised

    #region helpers

    [JsonIgnore]
    public string categoryTag
    {
        // Returns the first tag that is also a category name, or null when none is; tags must be
        // non-null here.
        get
        {
            return tags.FirstOrDefault(t => CSCategoryTags.categoryTags.Any(c => c == t));
        }
    }

    [JsonIgnore]
    public string displayText
    {
        // Reading this property invokes onComplete whenever title and author are both non-empty,
        // so it fires on every read, not once. An id of 0 drops the publishID part.
        get
        {
            if (onComplete != null && !string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(author))
            {
                onComplete();
            }
            return (id == 0 ? string.Empty : "<b>publishID:</b> " + (id)) + "  <b>title:</b> " + title + "  <b>author:</b> " + author;
        }
    }

    [JsonIgnore]
    public Action onUpdate;

    [JsonIgnore]
    public Action onComplete;

    #endregion helpers

    public void Set(SteamUGCHandler steamUGCHandler, ulong publishId, uint priority = 0)
    {
        id = publishId;
        title = steamUGCHandler.GetCachedUGCFileTitle(publishId);
        visibility = (VisibilityStatus)steamUGCHandler.GetCachedUGCFileVisibility(publishId);
        dateUpdated = steamUGCHandler.GetCachedUGCFileUpdatedDate(publishId);
        tags = (steamUGCHandler.GetCachedUGCTags(publishId) as List<string>);
        description = steamUGCHandler.GetCachedUGCFileDescription(publishId);
        metaData = MetaDataManager.StringToMetaData(steamUGCHandler.GetCachedUGCMetaData(publishId));
        previewImageId = steamUGCHandler.GetCachedPreviewHandle(publishId);
        // Author and vote values are reset first and filled in by the callbacks below. Each
        // callback drops a result whose publish id no longer matches id, as happens when Set has
        // since been called for another item.
        author = string.Empty;
        steamUGCHandler.GetCachedUGCFileAuthorName(publishId, delegate(string _author, ulong _publishId)
            {
                if (id != _publishId)
                {
                    return;
                }

                author = _author;
                if (onUpdate != null)
                {
                    onUpdate();
                }
            });
        voteUps = 0;
        voteDowns = 0;
        score = 0;
        steamUGCHandler.GetCachedUGCPublishedItemVoteAndScoreDetails(publishId, delegate(ulong _publishId, int _voteUps, int _voteDowns, int _reports, float _score)
            {
                if (id != _publishId)
                {
                    return;
                }

                voteUps = _voteUps;
                voteDowns = _voteDowns;
                score = _score;

                if (onUpdate != null)
                {
                    onUpdate();
                }
            });
    }
}

#endregion ScenarioUGCDetail
