using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// GoogleDrive data source; its entries are kept in the data folder's DataSources folder.
    /// </summary>
    public partial class GoogleDriveConnectionDataSource : BaseConnectionDataSource
    {
        protected override string StoragePath => Path.Combine(ApplicationManager.DataFolder, "DataSources", this.ID + ".xml");
    }
}
