using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The root folder of the current data source, as an entry; its ID is empty, which no stored entry has.
    /// </summary>
    public static partial class RootConnectionManager
    {
        public static Connection RootConnection => new Connection { ID = Guid.Empty, Name = ConnectionManager.DataSource?.Name ?? string.Empty, ConnectionType = ConnectionType.Group };
    }
}
