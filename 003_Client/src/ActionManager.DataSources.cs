using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
    public static partial class ActionManager
    {
        /// <summary>
        /// Where a new cloud account is created.
        /// </summary>
        private const string CreateRDMOAccountUrl = "https://vendor.example/cloud/account/create";

        /// <summary>
        /// Deletes the local copy of the online drive file, so it is read again from the drive.
        /// </summary>
        public static void DeleteOnlineDriveFile(DaldevelOnlineDriveConnectionDataSource dataSource)
        {
            OfflineManager.ClearCache(dataSource);
        }

        public static void CreateRDMOAccount()
        {
            WebBrowserService.OpenBrowser(CreateRDMOAccountUrl);
        }
    }
}
