namespace RemoteDesktopManager.GoogleDrive
{
    /// <summary>
    /// Client of the cloud drive for one account; the entry page only holds a reference to it.
    /// </summary>
    public partial class GoogleDriveClient
    {
    }
}
