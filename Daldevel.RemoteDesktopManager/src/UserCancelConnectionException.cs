using System;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The user did not complete the sign-in a connection needed.
    /// </summary>
    public class UserCancelConnectionException : Exception
    {
        public UserCancelConnectionException() : base("The sign-in was cancelled.")
        {
        }
    }
}
