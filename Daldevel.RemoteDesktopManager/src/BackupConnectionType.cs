namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where a data source's backups go; <see cref="None"/> keeps none.
    /// </summary>
    public enum BackupConnectionType
    {
        None = 0,
        OnlineBackup
    }
}
