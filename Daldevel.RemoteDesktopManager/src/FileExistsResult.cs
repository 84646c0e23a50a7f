namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What to do with a file that already exists at the destination.
    /// </summary>
    public enum FileExistsResult
    {
        Cancel = 0,
        Overwrite,
        OverwriteAll,
        OverwriteAllOlders,
        OverwriteIfSizeDiffers,
        Skip,
        SkipAll,
        Rename,
        Retry
    }
}
