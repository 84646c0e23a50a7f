namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Where a data source keeps its private vault.
    /// </summary>
    public enum PrivateVaultConnectionType
    {
        /// <summary>The store the data source kind uses (see <see cref="BaseConnectionDataSource.PrivateVaultConnectionTypeResolved"/>).</summary>
        Default = 0,
        /// <summary>In the data source itself.</summary>
        ParentDataSource,
        /// <summary>In a .dod file on the online drive (<see cref="BaseConnectionDataSource.PrivateVaultFileName"/>).</summary>
        ExistingFile
    }
}
