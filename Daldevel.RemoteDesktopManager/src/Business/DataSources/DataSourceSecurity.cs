namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Access of a data source's user to the private vault.
    /// </summary>
    public partial class DataSourceSecurity
    {
        private readonly BaseConnectionDataSource dataSource;

        public DataSourceSecurity(BaseConnectionDataSource dataSource)
        {
            this.dataSource = dataSource;
        }

        public bool IsPrivateVaultSupported => this.dataSource.IsPrivateVaultSupported;

        /// <summary>
        /// The private vault as stored (XML of its entries); null when it holds nothing.
        /// </summary>
        public string GetPrivateConnections()
        {
            return this.dataSource.CreatePrivateVaultDataSource().ReadContent();
        }

        public void SavePersonalConnections(string content)
        {
            this.dataSource.CreatePrivateVaultDataSource().WriteContent(content);
        }

        public string GetPrivateConnectionCacheID()
        {
            return this.dataSource.CreatePrivateVaultDataSource().GetConnectionCacheID();
        }
    }
}
