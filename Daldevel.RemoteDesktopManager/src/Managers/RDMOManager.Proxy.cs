using System;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class RDMOManager
    {
        /// <summary>
        /// The online drive of the signed-in account.
        /// </summary>
        public static RDMOWebProxy WebProxy => new RDMOWebProxy(LoggedUserName);

        /// <summary>
        /// The account session as the cloud service clients use it.
        /// </summary>
        public class CloudManagerWrapper
        {
            /// <summary>
            /// Signs <paramref name="userName"/> in, signing another account out first; false when the
            /// sign-in is not completed or ends in another account.
            /// </summary>
            public bool Login(string userName)
            {
                if (IsLogged && !string.Equals(LoggedUserName, userName, StringComparison.OrdinalIgnoreCase))
                    Logout();

                return RDMOManager.Login() && string.Equals(LoggedUserName, userName, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
