namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class DataSourceSecurity
    {
        /// <summary>
        /// Only a server checks credentials and two-factor and holds many vaults; other data sources are
        /// files opened as they are.
        /// </summary>
        private bool IsServer => this.dataSource is RDMSConnectionDataSource;

        public bool IsOfflinePasswordValidationSupported => this.IsServer;

        /// <summary>
        /// Shown beside the credentials option; empty when there is nothing to warn of.
        /// </summary>
        public string OfflinePasswordValidationWarning => string.Empty;

        public bool IsOfflineTwoFactorSupported => this.IsServer;

        public bool IsTwoFactorServerSideSupported => this.IsServer;

        public bool IsPromptRefreshAllVaultsOnStartupSupported => this.IsServer;
    }
}
