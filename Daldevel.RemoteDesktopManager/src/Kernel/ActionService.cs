using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// User actions the library asks for; the client registers the handlers at start.
    /// </summary>
    public static partial class ActionService
    {
        /// <summary>
        /// Lets the user pick one of the entries; returns null when none is picked.
        /// </summary>
        public static Func<Connection[], Connection> BrowseCredentialsHandler { get; set; }

        public static Connection BrowseCredentials(Connection[] connections)
        {
            return BrowseCredentialsHandler?.Invoke(connections);
        }
    }
}
