using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class DataSourceSettings
    {
        public OfflineMode OfflineMode { get; set; } = OfflineMode.Cache;

        /// <summary>
        /// Days the offline copy stays usable.
        /// </summary>
        public int OfflineModeExpiration { get; set; }

        public bool PromptRefreshAllVaultsOnStartup { get; set; }

        public PromptForOfflinePassword PromptForOfflinePassword { get; set; }

        public bool PromptForTwoFactorBeforeGoingOffline { get; set; }
    }

    /// <summary>
    /// Whether the user's credentials are asked for before going offline.
    /// </summary>
    public enum PromptForOfflinePassword
    {
        Default = 0,
        Yes,
        No
    }
}
