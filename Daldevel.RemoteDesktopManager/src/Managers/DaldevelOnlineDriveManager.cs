using Daldevel.Cloud.ApiWrapper.Models;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The online drive of an account, signed in with the settings it was created with.
    /// </summary>
    public partial class DaldevelOnlineDriveManager
    {
        public DaldevelOnlineDriveManager(string userName, string server, bool alwaysAskForPassword, string applicationPassword)
        {
            this.UserName = userName;
            this.Server = server;
            this.AlwaysAskForPassword = alwaysAskForPassword;
            this.ApplicationPassword = applicationPassword;
        }

        public string UserName { get; }

        public string Server { get; }

        public bool AlwaysAskForPassword { get; }

        public string ApplicationPassword { get; }

        public bool IsLogged { get; private set; }

        /// <summary>
        /// The drive's files; null when the sign-in is not completed.
        /// </summary>
        public DriveDataSourceInfo[] GetDriveDataSources()
        {
            if (!this.IsLogged)
                this.IsLogged = new RDMOManager.CloudManagerWrapper().Login(this.UserName);

            return this.IsLogged ? RDMOManager.WebProxy.GetDriveDataSources() : null;
        }
    }
}
