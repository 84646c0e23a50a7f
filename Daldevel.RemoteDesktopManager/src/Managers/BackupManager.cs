using System;
using System.IO;
using System.Linq;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Online backups of data sources, kept by the cloud service under the signed-in account.
    /// </summary>
    public static partial class BackupManager
    {
        public static BackupDescriptor OnlineBackupDescriptor { get; } = new BackupDescriptor(BackupConnectionType.OnlineBackup);

        /// <summary>
        /// The online backup subscription is not paid.
        /// </summary>
        public static bool IsExpired => !OnlineBackupSubscription.IsPaid;

        /// <summary>
        /// The backup data source the current data source backs up to.
        /// </summary>
        public static string DestinationName => ConnectionManager.DataSource?.OnlineBackupDataSourceName ?? string.Empty;

        public static string[] GetDataSourceNames() => OnlineBackupService.GetDataSourceNames(RDMOManager.LoggedUserName);

        public static RDMOBackupHistory[] GetHistory(string destinationName) => OnlineBackupService.GetHistory(RDMOManager.LoggedUserName, destinationName);

        /// <summary>
        /// Stores a manual backup of <paramref name="connections"/> in the data source's backup data source.
        /// </summary>
        public static void BackupForce(BaseConnectionDataSource dataSource, Connection[] connections, int entryCount)
        {
            var history = new RDMOBackupHistory
            {
                UtcDate = DateTime.UtcNow,
                UserName = RDMOManager.LoggedUserName,
                MachineName = Environment.MachineName,
                EntryCount = entryCount,
                ItemCount = connections.Length,
                ManualBackup = true
            };
            OnlineBackupService.Store(RDMOManager.LoggedUserName, dataSource.OnlineBackupDataSourceName, history, connections);
        }

        /// <summary>
        /// Replaces the entries of the current data source with those of the backup.
        /// </summary>
        public static bool Restore(string id)
        {
            var connections = GetEntries(DestinationName, id);
            if (connections == null)
                return false;

            ConnectionManager.DataSource.SaveConnections(connections);
            ConnectionManager.LoadConnections(ConnectionManager.DataSource);
            return true;
        }

        /// <summary>
        /// Defines a new local data source named <paramref name="name"/> holding the entries of the backup.
        /// </summary>
        public static bool RestoreToNewDatasource(string destinationName, string id, string name)
        {
            var connections = GetEntries(destinationName, id);
            if (connections == null)
                return false;

            var dataSource = new XmlConnectionDataSource { Name = name };
            dataSource.FileName = dataSource.ID + ".xml";
            dataSource.SaveConnections(connections);
            DataSourceManager.DataSources.Add(dataSource);
            DataSourceManager.SaveDataSources();
            return true;
        }

        /// <summary>
        /// Writes the entries of the backup to <see cref="GetSecureRdmFileName"/>, encrypted with the master key.
        /// </summary>
        public static bool RestoreToSecureRdmFile(string destinationName, string id, SecureString masterKey)
        {
            var connections = GetEntries(destinationName, id);
            if (connections == null)
                return false;

            SecureRdmFile.Save(GetSecureRdmFileName(destinationName, id), connections, masterKey);
            return true;
        }

        /// <summary>
        /// The data folder's Restore/&lt;destination&gt; &lt;id&gt;.rdm.
        /// </summary>
        public static string GetSecureRdmFileName(string destinationName, string id) => Path.Combine(ApplicationManager.DataFolder, "Restore", destinationName + " " + id + ".rdm");

        /// <summary>
        /// The entries of a backup without the root entry; null when there is no such backup.
        /// </summary>
        private static Connection[] GetEntries(string destinationName, string id)
        {
            return OnlineBackupService.Load(RDMOManager.LoggedUserName, destinationName, id)?.Where(c => c.ID != RootConnectionManager.RootConnection.ID).ToArray();
        }
    }
}
