using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Stubs;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Cloud account data source: its entries are a file on the account's online drive and its private
    /// vault the account's PrivateVault.dod there.
    /// </summary>
    public partial class RDMOConnectionDataSource : BaseConnectionDataSource
    {
        public override bool IsLogged => RDMOManager.IsLogged;

        protected override string StoragePath => CloudDrive.GetFilePath(RDMOManager.LoggedUserName, this.ID + ".rdmo");

        public override void Login()
        {
            if (RDMOManager.Login())
                SecurityManager.UserInfoID = SecurityManager.ToUserInfoID(RDMOManager.LoggedUserName);
        }

        protected override BaseConnectionDataSource CreateDefaultPrivateVaultDataSource() => new DaldevelOnlineDriveConnectionDataSource { FileName = "PrivateVault.dod" };
    }
}
