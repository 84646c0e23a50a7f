namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Which part of an entry a search descriptor looks at.
    /// </summary>
    public enum SearchItemType
    {
        Version
    }
}
