using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Offline copies of data sources, kept in the data folder's Offline folder: the entries with their
    /// cache id, and the private vault content of the current data source with its cache id.
    /// </summary>
    public static partial class OfflineManager
    {
        /// <summary>
        /// Raised when a data source was saved offline.
        /// </summary>
        public static event Action<BaseConnectionDataSource> Saving;

        public static bool IsOffline => ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsOffline;

        public static string PrivateConnectionCacheID => LoadPrivateCopy(ConnectionManager.DataSource).CacheID;

        public static string PrivateConnections => LoadPrivateCopy(ConnectionManager.DataSource).Content;

        /// <summary>
        /// Whether the current data source keeps offline copies in <paramref name="mode"/>;
        /// <see cref="OfflineMode.Cache"/> asks for any mode that keeps one.
        /// </summary>
        public static bool AllowOffline(OfflineMode mode)
        {
            var dataSource = ConnectionManager.DataSource;

            if (dataSource == null || dataSource.OfflineMode == OfflineMode.DoNotUseOfflineMode)
                return false;

            return mode == OfflineMode.Cache || dataSource.OfflineMode == mode;
        }

        /// <summary>
        /// Same id, not empty.
        /// </summary>
        public static bool CompareCacheID(string cacheID, string otherCacheID)
        {
            return !string.IsNullOrEmpty(cacheID) && string.Equals(cacheID, otherCacheID, StringComparison.Ordinal);
        }

        /// <summary>
        /// Keeps the private vault content under its cache id, for the current data source or the one given
        /// (a private vault keeps it under its parent).
        /// </summary>
        public static void SetPrivateConnections(string content, string cacheID, BaseConnectionDataSource dataSource = null)
        {
            dataSource = dataSource?.PrivateVaultParentDataSource ?? dataSource ?? ConnectionManager.DataSource;
            XmlFileHelper.Save(PrivateCopyFileName(dataSource), new OfflinePrivateCopy { CacheID = cacheID, Content = content });
        }

        /// <summary>
        /// Saves the data source's loaded entries and cache id offline, then raises <see cref="Saving"/>.
        /// </summary>
        public static void Save(BaseConnectionDataSource dataSource)
        {
            XmlFileHelper.Save(CopyFileName(dataSource), new OfflineCopy { CacheID = dataSource.ConnectionCacheID, Connections = dataSource.Engine.ConnectionsCache });
            Saving?.Invoke(dataSource);
        }

        /// <summary>
        /// The entries saved offline; null when none were saved.
        /// </summary>
        public static Connection[] LoadConnections(BaseConnectionDataSource dataSource)
        {
            var copy = XmlFileHelper.Load<OfflineCopy>(CopyFileName(dataSource));
            dataSource.ConnectionCacheID = copy.CacheID;
            return copy.Connections;
        }

        public static void ClearCache(BaseConnectionDataSource dataSource)
        {
            File.Delete(XmlFileHelper.PathOf(CopyFileName(dataSource)));
            File.Delete(XmlFileHelper.PathOf(PrivateCopyFileName(dataSource)));
            File.Delete(XmlFileHelper.PathOf(Path.Combine("Offline", dataSource.ID + ".private.xml")));
        }

        private static OfflinePrivateCopy LoadPrivateCopy(BaseConnectionDataSource dataSource)
        {
            return dataSource == null ? new OfflinePrivateCopy() : XmlFileHelper.Load<OfflinePrivateCopy>(PrivateCopyFileName(dataSource));
        }

        private static string CopyFileName(BaseConnectionDataSource dataSource) => Path.Combine("Offline", dataSource.OfflineKey + ".xml");

        private static string PrivateCopyFileName(BaseConnectionDataSource dataSource) => Path.Combine("Offline", dataSource.ID + ".vault.xml");

        public class OfflineCopy
        {
            public string CacheID { get; set; }

            public Connection[] Connections { get; set; }
        }

        public class OfflinePrivateCopy
        {
            public string CacheID { get; set; }

            public string Content { get; set; }
        }
    }
}
