using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The engines in use: the current data source's and the private vault's.
    /// </summary>
    public static partial class EngineCurrencyManager
    {
        private static ConnectionEngine privateVaultEngine;

        public static ConnectionEngine DataSourceEngine => ConnectionManager.DataSource?.Engine;

        /// <summary>
        /// Shared by every private vault data source of the current data source.
        /// </summary>
        public static ConnectionEngine PrivateVaultEngine => privateVaultEngine ??= new ConnectionEngine(ConnectionManager.DataSource);

        /// <summary>
        /// The engine of the view shown.
        /// </summary>
        public static ConnectionEngine CurrentUIEngine => UIService.ViewMode == ViewMode.PrivateVault ? PrivateVaultEngine : DataSourceEngine;

        internal static void ResetPrivateVaultEngine()
        {
            privateVaultEngine = null;
        }
    }
}
