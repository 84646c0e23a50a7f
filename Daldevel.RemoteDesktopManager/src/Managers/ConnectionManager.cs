using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The current data source and its entries.
    /// </summary>
    public static partial class ConnectionManager
    {
        private static BaseConnectionDataSource dataSource;

        /// <summary>
        /// The current data source; changing it drops the private vault engine of the previous one.
        /// </summary>
        public static BaseConnectionDataSource DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                EngineCurrencyManager.ResetPrivateVaultEngine();
            }
        }

        /// <summary>
        /// A data source is open, offline or with its session.
        /// </summary>
        public static bool IsReady => DataSource != null && (DataSource.IsOffline || DataSource.IsLogged);

        /// <summary>
        /// The entries of the current data source, without private entries.
        /// </summary>
        public static Connection[] Connections => DataSource == null ? new Connection[0] : DataSource.Engine.ConnectionsCache;

        public static DataSourceSettings DataSourceSettings => DataSource?.GetDataSourceSettings();

        /// <summary>
        /// Fills the data source's engine from its store, or from its offline copy when offline.
        /// </summary>
        public static void LoadConnections(BaseConnectionDataSource dataSource)
        {
            Connection[] connections = dataSource.IsOffline ? OfflineManager.LoadConnections(dataSource) : dataSource.GetConnections();

            dataSource.Engine.InternalConnectionList.Clear(true);

            if (connections != null)
                dataSource.Engine.InternalConnectionList.AddRange(connections);
        }

        /// <summary>
        /// One copy of each entry per group it is in, the copy's group being that group.
        /// </summary>
        public static Connection[] GetProcessedMultiGroups(Connection[] connections)
        {
            var list = new List<Connection>();

            foreach (Connection connection in connections)
            {
                string[] groups = connection.Groups;

                if (groups.Length <= 1)
                {
                    list.Add(connection);
                    continue;
                }

                foreach (string group in groups)
                {
                    Connection copy = connection.ShallowClone();
                    copy.Group = group;
                    list.Add(copy);
                }
            }

            return list.ToArray();
        }
    }
}
