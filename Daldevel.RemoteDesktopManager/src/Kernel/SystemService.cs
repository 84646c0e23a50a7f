using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static partial class SystemService
    {
        /// <summary>
        /// The program runs under a developer's debugger.
        /// </summary>
        public static bool IsDevelopmentComputer => Debugger.IsAttached;
    }
}
