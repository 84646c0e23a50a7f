using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Private vault kept as an XML file in the data folder, one per data source and user. Without a parent
    /// data source it is the old-style vault (PrivateVault.xml) private entries were kept in before.
    /// </summary>
    public partial class PrivateVaultXmlConnectionDataSource : BaseConnectionDataSource
    {
        protected override string StoragePath => this.PrivateVaultParentDataSource == null
            ? Path.Combine(ApplicationManager.DataFolder, "PrivateVault.xml")
            : Path.Combine(ApplicationManager.DataFolder, "PrivateVault", this.PrivateVaultParentDataSource.ID + "_" + this.RepositoryID + ".xml");

        /// <summary>
        /// A local file needs no session.
        /// </summary>
        public override void Login()
        {
            this.IsLogged = true;
        }
    }
}
