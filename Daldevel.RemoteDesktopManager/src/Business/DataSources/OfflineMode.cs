namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// How a data source keeps an offline copy. <see cref="Cache"/> stands for any mode that keeps one.
    /// </summary>
    public enum OfflineMode
    {
        Undefined = 0,
        DoNotUseOfflineMode,
        Cache,
        Manually,
        AutomaticSnapshotOnSave,
        OfflineCache,
        /// <summary>The offline copy never expires.</summary>
        NoExpiration
    }
}
