// Stand-in for Steamworks.NET (Steam client): app ownership, the app id, one local user, persona names and achievements.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Steamworks
{
    public static class SteamApps
    {
        static bool subscribed;

        /// <summary>False (app not owned) unless a test has called SetSubscribedForTests(true).</summary>
        public static bool BIsSubscribedApp(AppId_t appID) { return subscribed; }

        /// <summary>For tests only: what BIsSubscribedApp answers from now on.</summary>
        public static void SetSubscribedForTests(bool isSubscribed) { subscribed = isSubscribed; }
    }

    public static class SteamUtils
    {
        /// <summary>The stand-in's app id; the same placeholder 0 that Main passes to BIsSubscribedApp.</summary>
        public const uint StandInAppId = 0;

        public static AppId_t GetAppID() { return new AppId_t(StandInAppId); }
    }

    public static class SteamUser
    {
        /// <summary>The one local user: an individual public-universe Steam id with account id 1000001.</summary>
        public const ulong LocalSteamId = 76561197960265728ul + 1000001ul;

        static uint nextTicket = 1;

        public static CSteamID GetSteamID() { return new CSteamID(LocalSteamId); }

        public static bool BLoggedOn() { return true; }

        /// <summary>Fills <paramref name="pTicket"/> with "scenario-creator-local-ticket:&lt;steam id&gt;:&lt;ticket number&gt;" (UTF-8); an empty ticket and handle 0 if it does not fit.</summary>
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            uint number = nextTicket++;
            byte[] ticket = Encoding.UTF8.GetBytes("scenario-creator-local-ticket:" + LocalSteamId.ToString(CultureInfo.InvariantCulture) + ":" + number.ToString(CultureInfo.InvariantCulture));
            if (pTicket == null || ticket.Length > Math.Min(cbMaxTicket, pTicket.Length))
            {
                pcbTicket = 0;
                return new HAuthTicket(0);
            }
            Array.Copy(ticket, pTicket, ticket.Length);
            pcbTicket = (uint)ticket.Length;
            return new HAuthTicket(number);
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }

        /// <summary>False: the local user's name is known at once and no PersonaStateChange_t follows; no other user exists here.</summary>
        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly) { return false; }

        /// <summary>The local user's persona name; "[unknown]" (Steam's answer for a user it does not know) for anyone else.</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend.m_SteamID == SteamUser.LocalSteamId ? GetPersonaName() : "[unknown]";
        }
    }

    public static class SteamUserStats
    {
        /// <summary>Achievements of the local user, one name a line, kept under the home folder.</summary>
        static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".scenario-creator", "steam-user", "achievements.txt"); }
        }

        static HashSet<string> Load()
        {
            return File.Exists(FilePath) ? new HashSet<string>(File.ReadAllLines(FilePath).Where(l => l.Length > 0)) : new HashSet<string>();
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && Load().Contains(pchName);
            return pchName != null;
        }

        public static bool SetAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName)) return false;
            HashSet<string> achieved = Load();
            if (achieved.Add(pchName))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, achieved.OrderBy(a => a, StringComparer.Ordinal));
            }
            return true;
        }
    }
}
