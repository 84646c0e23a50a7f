namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How the CyberArk AIM client certificate is chosen; only Manual uses a stored thumbprint.
    /// </summary>
    public enum CyberArkAimCertificateMode
    {
        None = 0,
        Manual
    }
}
