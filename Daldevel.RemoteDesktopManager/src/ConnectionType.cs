namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Kind of an entry; each kind has its descriptor in <see cref="Managers.ConnectionTypeManager"/>.
    /// </summary>
    public enum ConnectionType
    {
        None = 0,
        Group,
        RDPConfigured,
        SSHShell,
        FTP,
        NativeFtp,
        FtpRDM,
        SFTP,
        Browser,
        DataEntry,
        Credential,
        CredentialResolver,
        RSASecurID,
        GoogleDrive
    }
}
