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

        /// <summary>
        /// Asks the master key of a data source in the password prompt; null when cancelled.
        /// </summary>
        public static string PromptForMasterKey(string dataSourceName)
        {
            var window = new Windows.ExternalCredentialsPomptWindow(dataSourceName) { Title = "Master key" };
            try
            {
                return window.Run() == (int)Gtk.ResponseType.Ok ? window.Password : null;
            }
            finally
            {
                window.Destroy();
            }
        }

        public static void CreateRDMOAccount()
        {
            WebBrowserService.OpenBrowser(CreateRDMOAccountUrl);
        }
    }
}
