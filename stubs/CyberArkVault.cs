// Stand-in for a CyberArk password vault web service. Its users, safes and accounts come from the data
// folder's CyberArkVault.xml; a logon checks the URL and the user's password against that file and
// opens a session whose token the other calls need.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.Stubs
{
    public class CyberArkVaultUser
    {
        [XmlAttribute] public string UserName { get; set; }
        [XmlAttribute] public string Password { get; set; }
    }

    public class CyberArkVaultSafe
    {
        [XmlAttribute] public string Name { get; set; }
        public List<CyberArkAccount> Accounts { get; set; } = new List<CyberArkAccount>();
    }

    public class CyberArkVault
    {
        private static readonly HashSet<string> sessions = new HashSet<string>();

        public string Url { get; set; }
        public List<CyberArkVaultUser> Users { get; set; } = new List<CyberArkVaultUser>();
        public List<CyberArkVaultSafe> Safes { get; set; } = new List<CyberArkVaultSafe>();

        private static CyberArkVault Load() => XmlFileHelper.Load<CyberArkVault>("CyberArkVault.xml");

        /// <summary>
        /// Returns a session token, or null when the URL or the credentials do not match.
        /// </summary>
        public static string Logon(string url, string userName, string password)
        {
            var vault = Load();
            if (!string.Equals(vault.Url?.TrimEnd('/'), url?.TrimEnd('/'), StringComparison.OrdinalIgnoreCase)
                || !vault.Users.Any(u => u.UserName == userName && u.Password == password))
                return null;

            var token = Guid.NewGuid().ToString("N");
            sessions.Add(token);
            return token;
        }

        public static string[] GetSafes(string token)
        {
            CheckSession(token);
            return Load().Safes.Select(s => s.Name).ToArray();
        }

        public static CyberArkAccount[] GetAccounts(string token, string safe)
        {
            CheckSession(token);
            return Load().Safes.FirstOrDefault(s => s.Name == safe)?.Accounts.ToArray() ?? new CyberArkAccount[0];
        }

        public static void Logoff(string token)
        {
            sessions.Remove(token);
        }

        private static void CheckSession(string token)
        {
            if (token == null || !sessions.Contains(token))
                throw new UnauthorizedAccessException("The vault session is not open.");
        }
    }
}
