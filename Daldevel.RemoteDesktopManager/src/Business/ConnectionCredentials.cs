namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credentials part of an entry.
    /// </summary>
    public partial class ConnectionCredentials
    {
        public CredentialResolverConnectionType CredentialType { get; set; }
    }
}
