using System;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The server refused the user's login.
    /// </summary>
    public class RDMSLoginException : Exception
    {
        public RDMSLoginException(string userName) : base("The server refused the login of " + userName + ".")
        {
        }
    }
}
