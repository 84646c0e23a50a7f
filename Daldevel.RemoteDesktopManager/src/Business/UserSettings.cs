using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Settings of the user, kept in the data folder (see <see cref="Managers.DataSourceManager.UserSettings"/>).
    /// </summary>
    public partial class UserSettings
    {
        /// <summary>
        /// Id of the data source opened at start.
        /// </summary>
        public Guid CurrentDataSourceID { get; set; }
    }
}
