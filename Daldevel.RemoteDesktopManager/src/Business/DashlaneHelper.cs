using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static partial class DashlaneHelper
    {
        /// <summary>
        /// The device ID (UKI) of this machine for a Dashlane account: a SHA-256 hash of the
        /// username and password, so the same account always gets the same ID.
        /// </summary>
        public static string GetDeviceID(string username, string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes((username ?? string.Empty) + "\n" + (password ?? string.Empty)));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
