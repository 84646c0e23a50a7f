using System.Reflection;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ApplicationManager
    {
        /// <summary>
        /// The running program is the desktop manager application itself (the Client), not a tool using
        /// the library.
        /// </summary>
        public static bool IsRemoteDesktopManager => Assembly.GetEntryAssembly()?.GetName().Name == "Client";
    }
}
