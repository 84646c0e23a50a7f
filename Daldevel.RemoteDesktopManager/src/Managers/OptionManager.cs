namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The application's options; the data source definitions are among them.
    /// </summary>
    public static partial class OptionManager
    {
        public static void SaveOptions(bool notify)
        {
            DataSourceManager.SaveDataSources();

            if (notify)
                OptionChangeManager.SignalChanges(null, nameof(DataSourceManager.DataSources), DataSourceManager.DataSources);
        }
    }
}
