// Stand-in for Steamworks.NET (Steam workshop): SteamUGC and SteamRemoteStorage over a small local workshop kept in a folder under the home folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Steamworks
{
    /// <summary>
    /// The local workshop, in ~/.scenario-creator/workshop:
    /// items/&lt;id&gt;/item.json (details), items/&lt;id&gt;/content/ (the uploaded folder), items/&lt;id&gt;/preview.* (the preview);
    /// installed/&lt;id&gt;/ (the local user's downloaded copy); user.json (the local user's subscriptions and installs);
    /// counters.json (the next item id and file handle). Item ids start above int.MaxValue, as Steam's do.
    /// </summary>
    internal static class LocalWorkshop
    {
        internal const ulong FirstItemId = 3000000001ul;
        internal const ulong FirstHandle = 1000000001ul;

        internal sealed class Item
        {
            public ulong Id;
            public ulong Owner;
            public uint App;
            public string Title = "";
            public string Description = "";
            public string Metadata = "";
            public List<string> Tags = new List<string>();
            public ERemoteStoragePublishedFileVisibility Visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
            public uint Created;
            public uint Updated;
            public int ContentRevision;
            public ulong ContentHandle;
            public ulong PreviewHandle;
            public string PreviewFile = "";
        }

        internal sealed class User
        {
            public List<ulong> Subscribed = new List<ulong>();
            public Dictionary<ulong, int> Installed = new Dictionary<ulong, int>();
        }

        sealed class Counters
        {
            public ulong NextItem = FirstItemId;
            public ulong NextHandle = FirstHandle;
        }

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        internal static string Root
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".scenario-creator", "workshop"); }
        }

        static string Id(ulong id) { return id.ToString(CultureInfo.InvariantCulture); }
        internal static string ItemDir(ulong id) { return Path.Combine(Root, "items", Id(id)); }
        internal static string ContentDir(ulong id) { return Path.Combine(ItemDir(id), "content"); }
        internal static string InstallDir(ulong id) { return Path.Combine(Root, "installed", Id(id)); }

        static T Read<T>(string path) where T : new()
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), json) : new T();
        }

        static void Write<T>(string path, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(value, json));
        }

        internal static Item Load(ulong id)
        {
            string path = Path.Combine(ItemDir(id), "item.json");
            return File.Exists(path) ? JsonSerializer.Deserialize<Item>(File.ReadAllText(path), json) : null;
        }

        internal static void Save(Item item) { Write(Path.Combine(ItemDir(item.Id), "item.json"), item); }

        internal static IEnumerable<Item> All()
        {
            string dir = Path.Combine(Root, "items");
            if (!Directory.Exists(dir)) yield break;
            foreach (string sub in Directory.GetDirectories(dir))
            {
                if (ulong.TryParse(Path.GetFileName(sub), NumberStyles.None, CultureInfo.InvariantCulture, out ulong id))
                {
                    Item item = Load(id);
                    if (item != null) yield return item;
                }
            }
        }

        internal static User LoadUser() { return Read<User>(Path.Combine(Root, "user.json")); }
        internal static void SaveUser(User user) { Write(Path.Combine(Root, "user.json"), user); }

        internal static ulong NewItemId()
        {
            string path = Path.Combine(Root, "counters.json");
            Counters counters = Read<Counters>(path);
            ulong id = Math.Max(counters.NextItem, All().Select(i => i.Id + 1).DefaultIfEmpty(FirstItemId).Max());
            counters.NextItem = id + 1;
            Write(path, counters);
            return id;
        }

        internal static ulong NewHandle()
        {
            string path = Path.Combine(Root, "counters.json");
            Counters counters = Read<Counters>(path);
            ulong handle = counters.NextHandle;
            counters.NextHandle = handle + 1;
            Write(path, counters);
            return handle;
        }

        internal static uint Now() { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        /// <summary>Whether the local user may see the item: their own items, and everyone's public ones.</summary>
        internal static bool Visible(Item item)
        {
            // Other users' friends-only items count as hidden here, while on Steam the owner's
            // friends can see them.
            return item.Owner == SteamUser.LocalSteamId || item.Visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
        }

        internal static Item LoadVisible(ulong id)
        {
            Item item = Load(id);
            return item != null && Visible(item) ? item : null;
        }

        internal static void CopyDirectory(string source, string destination)
        {
            if (Directory.Exists(destination)) Directory.Delete(destination, true);
            Directory.CreateDirectory(destination);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(destination, Path.GetRelativePath(source, dir)));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(destination, Path.GetRelativePath(source, file)), true);
        }

        internal static ulong DirectorySize(string dir)
        {
            return Directory.Exists(dir) ? (ulong)Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;
        }

        /// <summary>Removes an item and every trace of it in the local user's state.</summary>
        internal static void Delete(ulong id)
        {
            if (Directory.Exists(ItemDir(id))) Directory.Delete(ItemDir(id), true);
            if (Directory.Exists(InstallDir(id))) Directory.Delete(InstallDir(id), true);
            User user = LoadUser();
            user.Subscribed.Remove(id);
            user.Installed.Remove(id);
            SaveUser(user);
        }

        internal static SteamUGCDetails_t Details(Item item, bool longDescription)
        {
            string description = item.Description ?? "";
            // Without SetReturnLongDescription Steam returns only the start of the description.
            if (!longDescription && description.Length > 255) description = description.Substring(0, 255);
            // Only these fields are filled. Others, such as the file size, vote counts, consumer
            // app id and URL, stay at their defaults, and m_bBanned is always false. Steam fills
            // them from the item's real record.
            return new SteamUGCDetails_t
            {
                m_nPublishedFileId = new PublishedFileId_t(item.Id),
                m_eResult = EResult.k_EResultOK,
                m_rgchTitle = item.Title ?? "",
                m_rgchDescription = description,
                m_ulSteamIDOwner = item.Owner,
                m_rtimeCreated = item.Created,
                m_rtimeUpdated = item.Updated,
                m_eVisibility = item.Visibility,
                m_bBanned = false,
                m_rgchTags = string.Join(",", item.Tags ?? new List<string>()),
                m_hFile = new UGCHandle_t(item.ContentHandle),
                m_hPreviewFile = new UGCHandle_t(item.PreviewHandle),
            };
        }
    }

    public static class SteamUGC
    {
        /// <summary>Results a query page holds, as on Steam.</summary>
        const int ResultsPerPage = 50;
        const int TitleMaxBytes = 128, DescriptionMaxBytes = 8000, MetadataMaxBytes = 5000;

        enum QueryKind { Details, User }

        sealed class Query
        {
            public QueryKind Kind;
            public PublishedFileId_t[] Ids;
            public AccountID_t Account;
            public uint Page;
            public bool ReturnMetadata;
            public bool ReturnLongDescription;
            public List<(SteamUGCDetails_t details, string metadata, string previewUrl)> Results;
        }

        sealed class Update
        {
            public ulong Id;
            public string Content, Preview, Title, Description, Metadata;
            public IList<string> Tags;
            public ERemoteStoragePublishedFileVisibility? Visibility;
            public bool Submitted;
            public ulong Bytes;
        }

        static ulong nextQuery = 1, nextUpdate = 1;
        static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();
        static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
        /// <summary>Downloads started and not yet delivered.</summary>
        static readonly HashSet<ulong> downloading = new HashSet<ulong>();

        // ---- item state and downloads ----

        public static uint GetItemState(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            LocalWorkshop.User user = LocalWorkshop.LoadUser();
            LocalWorkshop.Item item = LocalWorkshop.Load(id);
            EItemState state = EItemState.k_EItemStateNone;
            if (item != null && user.Subscribed.Contains(id)) state |= EItemState.k_EItemStateSubscribed;
            if (user.Installed.TryGetValue(id, out int revision) && Directory.Exists(LocalWorkshop.InstallDir(id)))
            {
                state |= EItemState.k_EItemStateInstalled;
                if (item != null && item.ContentRevision != revision) state |= EItemState.k_EItemStateNeedsUpdate;
            }
            if (downloading.Contains(id)) state |= EItemState.k_EItemStateDownloading;
            return (uint)state;
        }

        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            string dir = LocalWorkshop.InstallDir(id);
            if (!LocalWorkshop.LoadUser().Installed.ContainsKey(id) || !Directory.Exists(dir) || dir.Length >= cchFolderSize)
            {
                punSizeOnDisk = 0; pchFolder = string.Empty; punTimeStamp = 0;
                return false;
            }
            punSizeOnDisk = LocalWorkshop.DirectorySize(dir);
            pchFolder = dir;
            punTimeStamp = (uint)new DateTimeOffset(Directory.GetLastWriteTimeUtc(dir)).ToUnixTimeSeconds();
            return true;
        }

        public static bool GetItemDownloadInfo(PublishedFileId_t nPublishedFileID, out ulong punBytesDownloaded, out ulong punBytesTotal)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            punBytesDownloaded = 0; punBytesTotal = 0;
            if (downloading.Contains(id))
            {
                // While a download is pending, this stub reports zero bytes downloaded until
                // RunCallbacks copies the whole folder at once. Steam reports the bytes received
                // so far.
                punBytesTotal = LocalWorkshop.DirectorySize(LocalWorkshop.ContentDir(id));
                return true;
            }
            if (LocalWorkshop.LoadUser().Installed.ContainsKey(id) && Directory.Exists(LocalWorkshop.InstallDir(id)))
            {
                punBytesTotal = punBytesDownloaded = LocalWorkshop.DirectorySize(LocalWorkshop.InstallDir(id));
                return true;
            }
            return false;
        }

        /// <summary>Copies the item's content to installed/&lt;id&gt; when RunCallbacks delivers the DownloadItemResult_t callback.</summary>
        public static bool DownloadItem(PublishedFileId_t nPublishedFileID, bool bHighPriority)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            if (id == 0) return false;
            downloading.Add(id);
            // bHighPriority is ignored here. Steam uses it to move the download ahead of others in
            // its queue.
            Dispatcher.PostLater(() =>
            {
                downloading.Remove(id);
                LocalWorkshop.Item item = LocalWorkshop.LoadVisible(id);
                if (item == null || !Directory.Exists(LocalWorkshop.ContentDir(id)))
                    return new DownloadItemResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = EResult.k_EResultFileNotFound };
                LocalWorkshop.CopyDirectory(LocalWorkshop.ContentDir(id), LocalWorkshop.InstallDir(id));
                LocalWorkshop.User user = LocalWorkshop.LoadUser();
                user.Installed[id] = item.ContentRevision;
                LocalWorkshop.SaveUser(user);
                return new DownloadItemResult_t { m_nPublishedFileId = nPublishedFileID, m_eResult = EResult.k_EResultOK };
            });
            return true;
        }

        // ---- queries ----

        static UGCQueryHandle_t NewQuery(Query query)
        {
            ulong handle = nextQuery++;
            queries[handle] = query;
            return new UGCQueryHandle_t(handle);
        }

        static Query Get(UGCQueryHandle_t handle)
        {
            return queries.TryGetValue(handle.m_UGCQueryHandle, out Query query) ? query : null;
        }

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
        {
            return NewQuery(new Query { Kind = QueryKind.Details, Ids = (pvecPublishedFileID ?? new PublishedFileId_t[0]).Take((int)unNumPublishedFileIDs).ToArray() });
        }

        /// <summary>The items that <paramref name="unAccountID"/> published (the one list kind src asks for), newest first; another account's only if public.</summary>
        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            // Any other list kind or sort order throws here. eMatchingUGCType and both app ids are
            // ignored, while Steam uses them to filter the results.
            if (eListType != EUserUGCList.k_EUserUGCList_Published || eSortOrder != EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc) throw new NotImplementedException();
            return NewQuery(new Query { Kind = QueryKind.User, Account = unAccountID, Page = unPage });
        }

        public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            // This stub throws, while Steam returns a query handle for browsing all of the app's
            // items.
            throw new NotImplementedException();
        }

        public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata)
        {
            Query query = Get(handle);
            if (query == null) return false;
            query.ReturnMetadata = bReturnMetadata;
            return true;
        }

        public static bool SetReturnLongDescription(UGCQueryHandle_t handle, bool bReturnLongDescription)
        {
            Query query = Get(handle);
            if (query == null) return false;
            query.ReturnLongDescription = bReturnLongDescription;
            return true;
        }

        /// <summary>
        /// These search-text, tag and trend setters throw here, while Steam applies them to the
        /// query and returns whether the handle was valid.
        /// </summary>
        public static bool SetSearchText(UGCQueryHandle_t handle, string pSearchText) { throw new NotImplementedException(); }
        public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName) { throw new NotImplementedException(); }
        public static bool SetMatchAnyTag(UGCQueryHandle_t handle, bool bMatchAnyTag) { throw new NotImplementedException(); }
        public static bool SetRankedByTrendDays(UGCQueryHandle_t handle, uint unDays) { throw new NotImplementedException(); }

        /// <summary>Runs the query now; its SteamUGCQueryCompleted_t comes on the next RunCallbacks.</summary>
        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
        {
            Query query = Get(handle);
            if (query == null) return new SteamAPICall_t(0);
            List<LocalWorkshop.Item> matches;
            List<(SteamUGCDetails_t, string, string)> results = new List<(SteamUGCDetails_t, string, string)>();
            uint total;
            if (query.Kind == QueryKind.Details)
            {
                foreach (PublishedFileId_t id in query.Ids)
                {
                    LocalWorkshop.Item item = LocalWorkshop.LoadVisible(id.m_PublishedFileId);
                    if (item != null) results.Add(Row(query, item));
                    else results.Add((new SteamUGCDetails_t { m_nPublishedFileId = id, m_eResult = EResult.k_EResultFileNotFound, m_rgchTitle = "", m_rgchDescription = "", m_rgchTags = "" }, "", ""));
                }
                total = (uint)results.Count;
            }
            else
            {
                matches = LocalWorkshop.All().Where(i => new CSteamID(i.Owner).GetAccountID() == query.Account && LocalWorkshop.Visible(i))
                                 .OrderByDescending(i => i.Created).ThenByDescending(i => i.Id).ToList();
                total = (uint)matches.Count;
                int page = (int)Math.Max(1u, query.Page);
                results.AddRange(matches.Skip((page - 1) * ResultsPerPage).Take(ResultsPerPage).Select(i => Row(query, i)));
            }
            query.Results = results;
            return Dispatcher.Queue(new SteamUGCQueryCompleted_t
            {
                m_handle = handle,
                m_eResult = EResult.k_EResultOK,
                m_unNumResultsReturned = (uint)results.Count,
                m_unTotalMatchingResults = total,
            });
        }

        static (SteamUGCDetails_t, string, string) Row(Query query, LocalWorkshop.Item item)
        {
            string preview = string.IsNullOrEmpty(item.PreviewFile) ? "" : new Uri(Path.Combine(LocalWorkshop.ItemDir(item.Id), item.PreviewFile)).AbsoluteUri;
            return (LocalWorkshop.Details(item, query.ReturnLongDescription), item.Metadata ?? "", preview);
        }

        static bool Result(UGCQueryHandle_t handle, uint index, out (SteamUGCDetails_t details, string metadata, string previewUrl) row)
        {
            Query query = Get(handle);
            if (query == null || query.Results == null || index >= query.Results.Count) { row = default; return false; }
            row = query.Results[(int)index];
            return true;
        }

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            bool found = Result(handle, index, out var row);
            pDetails = row.details;
            return found;
        }

        public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
        {
            pchMetadata = string.Empty;
            if (!Result(handle, index, out var row) || !Get(handle).ReturnMetadata || row.details.m_eResult != EResult.k_EResultOK) return false;
            pchMetadata = Fit(row.metadata, cchMetadatasize);
            return true;
        }

        /// <summary>A file:// URL of the item's preview; false when the item has none.</summary>
        public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
        {
            pchURL = string.Empty;
            if (!Result(handle, index, out var row) || string.IsNullOrEmpty(row.previewUrl)) return false;
            pchURL = Fit(row.previewUrl, cchURLSize);
            return true;
        }

        /// <summary>Cuts text to what a buffer of that many bytes, ending in a NUL, holds.</summary>
        static string Fit(string text, uint bufferBytes)
        {
            if (bufferBytes == 0) return string.Empty;
            if (Encoding.UTF8.GetByteCount(text) < bufferBytes) return text;
            int length = text.Length;
            while (length > 0 && Encoding.UTF8.GetByteCount(text.Substring(0, length)) >= bufferBytes) length--;
            return text.Substring(0, length);
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) { return queries.Remove(handle.m_UGCQueryHandle); }

        // ---- subscriptions ----

        static IEnumerable<ulong> SubscribedIds()
        {
            return LocalWorkshop.LoadUser().Subscribed.Where(id => LocalWorkshop.Load(id) != null);
        }

        public static uint GetNumSubscribedItems() { return (uint)SubscribedIds().Count(); }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            ulong[] ids = SubscribedIds().Take((int)Math.Min(cMaxEntries, (uint)(pvecPublishedFileID?.Length ?? 0))).ToArray();
            for (int i = 0; i < ids.Length; i++) pvecPublishedFileID[i] = new PublishedFileId_t(ids[i]);
            return (uint)ids.Length;
        }

        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            EResult result = EResult.k_EResultFileNotFound;
            if (LocalWorkshop.LoadVisible(id) != null)
            {
                LocalWorkshop.User user = LocalWorkshop.LoadUser();
                if (!user.Subscribed.Contains(id)) user.Subscribed.Add(id);
                LocalWorkshop.SaveUser(user);
                result = EResult.k_EResultOK;
            }
            return Dispatcher.Queue(new RemoteStorageSubscribePublishedFileResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID });
        }

        /// <summary>Unsubscribing keeps the installed copy.</summary>
        public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            ulong id = nPublishedFileID.m_PublishedFileId;
            EResult result = EResult.k_EResultFileNotFound;
            if (LocalWorkshop.LoadVisible(id) != null)
            {
                LocalWorkshop.User user = LocalWorkshop.LoadUser();
                user.Subscribed.Remove(id);
                LocalWorkshop.SaveUser(user);
                result = EResult.k_EResultOK;
            }
            return Dispatcher.Queue(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = result, m_nPublishedFileId = nPublishedFileID });
        }

        /// <summary>
        /// Voting throws in this stub, while Steam queues a call whose callback reports the result.
        /// </summary>
        public static SteamAPICall_t SetUserItemVote(PublishedFileId_t nPublishedFileID, bool bVoteUp) { throw new NotImplementedException(); }
        public static SteamAPICall_t GetUserItemVote(PublishedFileId_t nPublishedFileID) { throw new NotImplementedException(); }

        // ---- creating and updating items ----

        /// <summary>Creates an empty private item owned by the local user; the workshop legal agreement counts as accepted. When the workshop folder cannot be written, the result is k_EResultIOFailure.</summary>
        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            uint now = LocalWorkshop.Now();
            try
            {
                // eFileType is ignored, so every item is stored the same way. Steam creates an
                // item of the requested file type.
                LocalWorkshop.Item item = new LocalWorkshop.Item { Id = LocalWorkshop.NewItemId(), Owner = SteamUser.LocalSteamId, App = nConsumerAppId.m_AppId, Created = now, Updated = now };
                LocalWorkshop.Save(item);
                return Dispatcher.Queue(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(item.Id) });
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return Dispatcher.Queue(new CreateItemResult_t { m_eResult = EResult.k_EResultIOFailure });
            }
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            ulong handle = nextUpdate++;
            updates[handle] = new Update { Id = nPublishedFileID.m_PublishedFileId };
            return new UGCUpdateHandle_t(handle);
        }

        static Update Pending(UGCUpdateHandle_t handle)
        {
            return updates.TryGetValue(handle.m_UGCUpdateHandle, out Update update) && !update.Submitted ? update : null;
        }

        static bool Change(UGCUpdateHandle_t handle, Action<Update> change)
        {
            Update update = Pending(handle);
            if (update == null) return false;
            change(update);
            return true;
        }

        static bool Within(string text, int maxBytes) { return text != null && Encoding.UTF8.GetByteCount(text) <= maxBytes; }

        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder)
        {
            return pszContentFolder != null && Change(handle, u => u.Content = pszContentFolder);
        }

        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile)
        {
            return pszPreviewFile != null && Change(handle, u => u.Preview = pszPreviewFile);
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle)
        {
            return Within(pchTitle, TitleMaxBytes) && Change(handle, u => u.Title = pchTitle);
        }

        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription)
        {
            return Within(pchDescription, DescriptionMaxBytes) && Change(handle, u => u.Description = pchDescription);
        }

        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility)
        {
            return Enum.IsDefined(typeof(ERemoteStoragePublishedFileVisibility), eVisibility) && Change(handle, u => u.Visibility = eVisibility);
        }

        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags)
        {
            return pTags != null && pTags.All(t => t != null && t.IndexOf(',') < 0) && Change(updateHandle, u => u.Tags = pTags.ToList());
        }

        public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData)
        {
            return Within(pchMetaData, MetadataMaxBytes) && Change(handle, u => u.Metadata = pchMetaData);
        }

        /// <summary>
        /// Applies the update to the item at once (copying the content folder and the preview);
        /// the SubmitItemUpdateResult_t comes on the next RunCallbacks. A missing item, content
        /// folder or preview file gives k_EResultFileNotFound and changes nothing.
        /// </summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            Update update = Pending(handle);
            if (update == null) return new SteamAPICall_t(0);
            // pchChangeNote is ignored here. Steam records it as the change note in the item's
            // update history.
            update.Submitted = true;
            LocalWorkshop.Item item = LocalWorkshop.Load(update.Id);
            string content = update.Content == null ? null : update.Content.TrimEnd('/', Path.DirectorySeparatorChar);
            if (item == null || item.Owner != SteamUser.LocalSteamId
                || (content != null && !Directory.Exists(content))
                || (update.Preview != null && !File.Exists(update.Preview)))
            {
                return Dispatcher.Queue(Finish(handle, EResult.k_EResultFileNotFound));
            }
            if (content != null)
            {
                LocalWorkshop.CopyDirectory(content, LocalWorkshop.ContentDir(item.Id));
                item.ContentHandle = LocalWorkshop.NewHandle();
                item.ContentRevision++;
                update.Bytes += LocalWorkshop.DirectorySize(LocalWorkshop.ContentDir(item.Id));
            }
            if (update.Preview != null)
            {
                string itemDir = LocalWorkshop.ItemDir(item.Id);
                foreach (string old in Directory.GetFiles(itemDir, "preview*")) File.Delete(old);
                item.PreviewFile = "preview" + Path.GetExtension(update.Preview);
                File.Copy(update.Preview, Path.Combine(itemDir, item.PreviewFile), true);
                item.PreviewHandle = LocalWorkshop.NewHandle();
                update.Bytes += (ulong)new FileInfo(update.Preview).Length;
            }
            if (update.Title != null) item.Title = update.Title;
            if (update.Description != null) item.Description = update.Description;
            if (update.Metadata != null) item.Metadata = update.Metadata;
            if (update.Tags != null) item.Tags = update.Tags.ToList();
            if (update.Visibility.HasValue) item.Visibility = update.Visibility.Value;
            item.Updated = Math.Max(item.Updated, LocalWorkshop.Now());
            LocalWorkshop.Save(item);
            return Dispatcher.Queue(() => Finish(handle, EResult.k_EResultOK));
        }

        static SubmitItemUpdateResult_t Finish(UGCUpdateHandle_t handle, EResult result)
        {
            updates.Remove(handle.m_UGCUpdateHandle);
            return new SubmitItemUpdateResult_t { m_eResult = result, m_bUserNeedsToAcceptWorkshopLegalAgreement = false };
        }

        /// <summary>Committing (all bytes processed) between SubmitItemUpdate and its result; otherwise invalid.</summary>
        public static EItemUpdateStatus GetItemUpdateProgress(UGCUpdateHandle_t handle, out ulong punBytesProcessed, out ulong punBytesTotal)
        {
            if (updates.TryGetValue(handle.m_UGCUpdateHandle, out Update update) && update.Submitted)
            {
                punBytesProcessed = punBytesTotal = update.Bytes;
                return EItemUpdateStatus.k_EItemUpdateStatusCommittingChanges;
            }
            punBytesProcessed = punBytesTotal = 0;
            return EItemUpdateStatus.k_EItemUpdateStatusInvalid;
        }
    }

    public static class SteamRemoteStorage
    {
        public static SteamAPICall_t GetPublishedFileDetails(PublishedFileId_t unPublishedFileId, uint unMaxSecondsOld)
        {
            // This stub throws, while Steam queues a call that returns the item's details.
            throw new NotImplementedException();
        }

        /// <summary>Deletes one of the local user's items with its content, installed copy and subscription; RemoteStoragePublishedFileDeleted_t follows too.</summary>
        public static SteamAPICall_t DeletePublishedFile(PublishedFileId_t unPublishedFileId)
        {
            LocalWorkshop.Item item = LocalWorkshop.Load(unPublishedFileId.m_PublishedFileId);
            if (item == null || item.Owner != SteamUser.LocalSteamId)
                return Dispatcher.Queue(new RemoteStorageDeletePublishedFileResult_t { m_eResult = EResult.k_EResultFileNotFound, m_nPublishedFileId = unPublishedFileId });
            LocalWorkshop.Delete(item.Id);
            SteamAPICall_t call = Dispatcher.Queue(new RemoteStorageDeletePublishedFileResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = unPublishedFileId });
            Dispatcher.Post(new RemoteStoragePublishedFileDeleted_t { m_nPublishedFileId = unPublishedFileId, m_nAppID = new AppId_t(item.App) });
            return call;
        }
    }
}
