namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How a password manager account's second factor is given.
    /// </summary>
    public enum PasswordManagerAccessTwoFactorMode
    {
        GoogleAuthenticator = 0,
        YubiKey,
        MicrosoftAuthenticator,
        Duo,
        Email
    }
}
