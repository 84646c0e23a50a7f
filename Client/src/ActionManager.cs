using System.Linq;
using Client.Windows;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client
{
    /// <summary>
    /// User actions of the program; <see cref="Daldevel.RemoteDesktopManager.Kernel.ActionService"/> forwards to them.
    /// </summary>
    public static partial class ActionManager
    {
        /// <summary>
        /// Lets the user pick one of <paramref name="connections"/> (by default the credential entries of the
        /// current data source); null when the user picks none.
        /// </summary>
        public static Connection BrowseCredentials(Connection[] connections = null)
        {
            connections ??= ConnectionManager.Connections.Where(c => c.ConnectionType == ConnectionType.Credential).ToArray();

            var window = new BrowseCredentialsWindow(connections);
            try
            {
                return window.Run() == (int)ResponseType.Ok ? window.SelectedConnection : null;
            }
            finally
            {
                window.Destroy();
            }
        }
    }
}
