namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the credentials of an entry come from.
    /// </summary>
    public enum CredentialResolverConnectionType
    {
        None = 0,
        Default,
        LocalDatasource,
        SshPublicKey,
        CyberArkAAM,
        CyberArkRSASecurID,
        CyberArk
    }
}
