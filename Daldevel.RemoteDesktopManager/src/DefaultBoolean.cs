namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// A yes/no setting that can also be left to its default.
    /// </summary>
    public enum DefaultBoolean
    {
        Default = 0,
        True,
        False
    }
}
