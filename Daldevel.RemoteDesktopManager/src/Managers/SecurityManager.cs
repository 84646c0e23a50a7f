using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The logged user of the current data source.
    /// </summary>
    public static partial class SecurityManager
    {
        /// <summary>
        /// Id of the logged user; null until a data source logs in.
        /// </summary>
        public static Guid? UserInfoID { get; set; }

        /// <summary>
        /// The fixed id of a user name.
        /// </summary>
        public static Guid ToUserInfoID(string userName)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes((userName ?? string.Empty).ToLowerInvariant())));
        }
    }
}
