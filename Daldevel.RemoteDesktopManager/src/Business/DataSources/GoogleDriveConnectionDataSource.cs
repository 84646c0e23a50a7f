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

        protected override System.Security.SecureString MasterKey => this.GetMasterKey(this.MasterKeyPassword, this.PromptForMasterKeyPassword);

        /// <summary>
        /// Logged with the refresh token the account was validated with.
        /// </summary>
        public override void Login() => this.LoginAs(!string.IsNullOrEmpty(this.GoogleDriveConnection.RefreshToken), this.Username);
    }
}
