using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Server data source; its entries are kept in the data folder's DataSources folder. Its users'
    /// private vaults are kept beside them (the default private vault is the data source itself).
    /// </summary>
    public partial class RDMSConnectionDataSource : BaseConnectionDataSource
    {
        protected override string StoragePath => Path.Combine(ApplicationManager.DataFolder, "DataSources", this.ID + ".xml");

        public override PrivateVaultConnectionType PrivateVaultConnectionTypeResolved =>
            this.PrivateVaultConnectionType == PrivateVaultConnectionType.Default ? PrivateVaultConnectionType.ParentDataSource : this.PrivateVaultConnectionType;
    }
}
