namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Gets the user name and password a credential entry stands for.
    /// </summary>
    public abstract partial class CredentialResolver
    {
        public string UserName { get; protected set; }

        public string Password { get; protected set; }

        /// <summary>
        /// False when the entry yields no credentials.
        /// </summary>
        public abstract bool Execute(Connection connection);
    }

    /// <summary>
    /// A CyberArk credential entry (AAM or RSA SecurID) holding its own user name and password
    /// (for RSA SecurID, the passcode).
    /// </summary>
    public partial class CyberArkStoredCredentialResolver : CredentialResolver
    {
        public override bool Execute(Connection connection)
        {
            this.UserName = connection.Credentials.CyberArkUsername;
            this.Password = connection.Credentials.CyberArkPassword;
            return !string.IsNullOrEmpty(this.Password);
        }
    }
}
