using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A .dod file on the online drive of the signed-in cloud account.
    /// </summary>
    public partial class DaldevelOnlineDriveConnectionDataSource : BaseConnectionDataSource
    {
        public string FileName { get; set; } = string.Empty;

        public string MasterKeyPassword { get; set; } = string.Empty;

        public override bool IsLogged => RDMOManager.IsLogged;

        public override bool IsPrivateVaultMigrationSupported => this.PrivateVaultMode;

        protected override string StoragePath => CloudDrive.GetFilePath(RDMOManager.LoggedUserName, this.FileName);

        protected override System.Security.SecureString MasterKey => this.GetMasterKey(this.MasterKeyPassword, this.PromptForMasterKeyPassword);

        public override void Login() => this.LoginAs(RDMOManager.Login(), RDMOManager.LoggedUserName);

        /// <summary>
        /// The old-style vault is the data folder's PrivateVault.xml, shared by the users of this machine.
        /// </summary>
        public override void ClearOldStyleUserVault(System.Guid? userInfoID)
        {
            File.Delete(new PrivateVaultXmlConnectionDataSource().ContentPath);
        }
    }
}
