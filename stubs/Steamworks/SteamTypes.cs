// Stand-in for Steamworks.NET (Steam client and workshop): the id and handle structs, the enums and the result structs that src uses.
using System;
using System.Globalization;

namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET's CSteamID, this one has no == or != operators and none of the
    /// validity or account-type helpers, so compare ids with Equals or m_SteamID.
    /// </summary>
    public struct CSteamID : IEquatable<CSteamID>
    {
        public ulong m_SteamID;
        public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }
        // The account id is the low 32 bits of a 64-bit Steam id.
        public AccountID_t GetAccountID() { return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFul)); }
        public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
        public override bool Equals(object other) { return other is CSteamID o && Equals(o); }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public override string ToString() { return m_SteamID.ToString(CultureInfo.InvariantCulture); }
    }

    public struct AccountID_t : IEquatable<AccountID_t>
    {
        public uint m_AccountID;
        public AccountID_t(uint value) { m_AccountID = value; }
        public static bool operator ==(AccountID_t x, AccountID_t y) { return x.m_AccountID == y.m_AccountID; }
        public static bool operator !=(AccountID_t x, AccountID_t y) { return !(x == y); }
        public bool Equals(AccountID_t other) { return m_AccountID == other.m_AccountID; }
        public override bool Equals(object other) { return other is AccountID_t o && Equals(o); }
        public override int GetHashCode() { return m_AccountID.GetHashCode(); }
        public override string ToString() { return m_AccountID.ToString(CultureInfo.InvariantCulture); }
    }

    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
        public override bool Equals(object other) { return other is AppId_t o && Equals(o); }
        public override int GetHashCode() { return m_AppId.GetHashCode(); }
        public override string ToString() { return m_AppId.ToString(CultureInfo.InvariantCulture); }
    }

    public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
    {
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
        public static explicit operator PublishedFileId_t(ulong value) { return new PublishedFileId_t(value); }
        public static explicit operator ulong(PublishedFileId_t that) { return that.m_PublishedFileId; }
        public static bool operator ==(PublishedFileId_t x, PublishedFileId_t y) { return x.m_PublishedFileId == y.m_PublishedFileId; }
        public static bool operator !=(PublishedFileId_t x, PublishedFileId_t y) { return !(x == y); }
        public bool Equals(PublishedFileId_t other) { return m_PublishedFileId == other.m_PublishedFileId; }
        public override bool Equals(object other) { return other is PublishedFileId_t o && Equals(o); }
        public override int GetHashCode() { return m_PublishedFileId.GetHashCode(); }
        public override string ToString() { return m_PublishedFileId.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Unlike Steamworks.NET, where each of these handle structs, down to HAuthTicket, has an
    /// Invalid constant and == and != operators, these hold only the number, so code must test the
    /// m_ field itself.
    /// </summary>
    public struct UGCHandle_t
    {
        public ulong m_UGCHandle;
        public UGCHandle_t(ulong value) { m_UGCHandle = value; }
        public override string ToString() { return m_UGCHandle.ToString(CultureInfo.InvariantCulture); }
    }

    public struct UGCQueryHandle_t
    {
        public ulong m_UGCQueryHandle;
        public UGCQueryHandle_t(ulong value) { m_UGCQueryHandle = value; }
        public override string ToString() { return m_UGCQueryHandle.ToString(CultureInfo.InvariantCulture); }
    }

    public struct UGCUpdateHandle_t
    {
        public ulong m_UGCUpdateHandle;
        public UGCUpdateHandle_t(ulong value) { m_UGCUpdateHandle = value; }
        public override string ToString() { return m_UGCUpdateHandle.ToString(CultureInfo.InvariantCulture); }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public override string ToString() { return m_SteamAPICall.ToString(CultureInfo.InvariantCulture); }
    }

    public struct HAuthTicket
    {
        public uint m_HAuthTicket;
        public HAuthTicket(uint value) { m_HAuthTicket = value; }
        public override string ToString() { return m_HAuthTicket.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Steamworks.NET's EResult has many more codes. These three keep their real numbers, and any
    /// other code shows as a bare number.
    /// </summary>
    public enum EResult { k_EResultOK = 1, k_EResultFileNotFound = 9, k_EResultIOFailure = 15 }

    [Flags]
    public enum EItemState
    {
        k_EItemStateNone = 0,
        k_EItemStateSubscribed = 1,
        k_EItemStateLegacyItem = 2,
        k_EItemStateInstalled = 4,
        k_EItemStateNeedsUpdate = 8,
        k_EItemStateDownloading = 16,
        k_EItemStateDownloadPending = 32,
    }

    public enum EItemUpdateStatus { k_EItemUpdateStatusInvalid = 0, k_EItemUpdateStatusCommittingChanges = 5 }

    public enum ERemoteStoragePublishedFileVisibility
    {
        k_ERemoteStoragePublishedFileVisibilityPublic = 0,
        k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1,
        k_ERemoteStoragePublishedFileVisibilityPrivate = 2,
    }

    public enum EUserUGCList { k_EUserUGCList_Published = 0 }
    public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_SubscriptionDateDesc = 4 }
    public enum EUGCQuery { k_EUGCQuery_RankedByVote = 0 }
    public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_Items = 0 }
    public enum EWorkshopFileType { k_EWorkshopFileTypeFirst = 0 }

    /// <summary>
    /// The result structs in Steamworks.NET carry more fields and a k_iCallback constant each. Here
    /// they hold only the fields listed, and only RemoteStoragePublishedFileDeleted_t has
    /// k_iCallback.
    /// </summary>
    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public ulong m_ulSteamIDOwner;
        public uint m_rtimeCreated;
        public uint m_rtimeUpdated;
        public ERemoteStoragePublishedFileVisibility m_eVisibility;
        public bool m_bBanned;
        public string m_rgchTags;
        public UGCHandle_t m_hFile;
        public UGCHandle_t m_hPreviewFile;
        public uint m_unVotesUp;
        public uint m_unVotesDown;
        public float m_flScore;
    }

    public struct SteamUGCQueryCompleted_t
    {
        public UGCQueryHandle_t m_handle;
        public EResult m_eResult;
        public uint m_unNumResultsReturned;
        public uint m_unTotalMatchingResults;
    }

    public struct CreateItemResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct SubmitItemUpdateResult_t
    {
        public EResult m_eResult;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
    }

    public struct DownloadItemResult_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
    }

    public struct SetUserItemVoteResult_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
    }

    public struct GetUserItemVoteResult_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public bool m_bVotedUp;
        public bool m_bVotedDown;
    }

    public struct RemoteStorageSubscribePublishedFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct RemoteStorageUnsubscribePublishedFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct RemoteStorageDeletePublishedFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct RemoteStoragePublishedFileDeleted_t
    {
        public const int k_iCallback = 1323;
        public PublishedFileId_t m_nPublishedFileId;
        public AppId_t m_nAppID;
    }

    public struct RemoteStorageGetPublishedFileDetailsResult_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDOwner;
    }

    public struct RemoteStoragePublishFileProgress_t
    {
        public double m_dPercentFile;
        public bool m_bPreview;
    }

    public struct PersonaStateChange_t
    {
        public ulong m_ulSteamID;
    }
}
