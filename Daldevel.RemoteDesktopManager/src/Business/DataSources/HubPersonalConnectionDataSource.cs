using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// HubPersonal data source; its entries are kept in the data folder's DataSources folder.
    /// </summary>
    public partial class HubPersonalConnectionDataSource : BaseConnectionDataSource
    {
        protected override string StoragePath => Path.Combine(ApplicationManager.DataFolder, "DataSources", this.ID + ".xml");

        /// <summary>
        /// Signs the data source's user in to the cloud account.
        /// </summary>
        public override void Login() => this.LoginAs(new RDMOManager.CloudManagerWrapper().Login(this.UserName), this.UserName);
    }
}
