namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Kinds of items whose entry types can be excluded.
    /// </summary>
    public enum ItemTypeEnum
    {
        Contact = 0,
        CredentialEntry,
        Document,
        Group,
        DataEntry,
        Tool,
        VPN,
        Sync
    }
}
