using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Calls to a CyberArk vault's web service; safeName is the service's virtual directory.
    /// </summary>
    public static partial class CyberArkManager
    {
        /// <summary>
        /// Returns the session token, empty when the vault refuses the credentials.
        /// </summary>
        public static string Login(string url, string safeName, CyberArkApiVersion apiVersion, CyberArkAuthenticationMode mode, string username, string password)
        {
            return CyberArkVault.Logon(url, username, password) ?? string.Empty;
        }

        public static string[] GetSafes(string url, string safeName, string token)
        {
            return CyberArkVault.GetSafes(token);
        }

        public static CyberArkAccount[] GetAccounts(string url, string safeName, string token, string safe)
        {
            return CyberArkVault.GetAccounts(token, safe);
        }

        public static void Logoff(string url, string safeName, CyberArkApiVersion apiVersion, string token)
        {
            CyberArkVault.Logoff(token);
        }
    }
}
