using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Service name of <see cref="DataSourceManager"/>; forwards to it.
    /// </summary>
    public static partial class DataSourceService
    {
        public static UserSettings UserSettings => DataSourceManager.UserSettings;

        public static void SaveUserSettings() => DataSourceManager.SaveUserSettings();
    }
}
