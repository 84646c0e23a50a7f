namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the Passwordstate account comes from: typed in, or a credential entry of the data source.
    /// </summary>
    public enum CredentialMode
    {
        Manual = 0,
        Linked
    }
}
