namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class BaseConnectionDataSource
    {
        public BackupConnectionType BackupConnectionType { get; set; }

        /// <summary>
        /// Name of the data source's backup on the cloud service.
        /// </summary>
        public string OnlineBackupDataSourceName { get; set; } = string.Empty;
    }
}
