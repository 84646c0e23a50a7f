namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Descriptive information of an entry (inventory fields).
    /// </summary>
    public partial class ConnectionMetaInformation
    {
        public string Version { get; set; } = string.Empty;
    }
}
