using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Holds the entries loaded from a data source.
    /// </summary>
    public partial class ConnectionEngine
    {
        public ConnectionEngine(BaseConnectionDataSource dataSource)
        {
            this.DataSource = dataSource;
        }

        #region Properties

        public BaseConnectionDataSource DataSource { get; }

        public ConnectionList InternalConnectionList { get; } = new ConnectionList();

        /// <summary>
        /// A copy of the loaded entries.
        /// </summary>
        public Connection[] ConnectionsCache => this.InternalConnectionList.ToArray();

        public bool IsLoaded { get; set; }

        public DataSourceSettings DataSourceSettings => this.DataSource?.GetDataSourceSettings();

        public ConnectionEngineStats Stats => new ConnectionEngineStats(this.InternalConnectionList.Count + this.InternalConnectionList.Sum(c => c.Children.Length));

        #endregion

        #region Methods

        /// <summary>
        /// Finds an entry or a child of an entry by id; null when the id is not a guid or not found.
        /// </summary>
        public Connection FindConnection(string id)
        {
            if (!Guid.TryParse(id, out Guid guid))
                return null;

            foreach (Connection connection in this.InternalConnectionList)
            {
                if (connection.ID == guid)
                    return connection;

                Connection child = connection.Children.FirstOrDefault(c => c.ID == guid);

                if (child != null)
                    return child;
            }

            return null;
        }

        #endregion
    }

    public partial class ConnectionEngineStats
    {
        public ConnectionEngineStats(int entryCount)
        {
            this.EntryCount = entryCount;
        }

        public int EntryCount { get; }
    }
}
