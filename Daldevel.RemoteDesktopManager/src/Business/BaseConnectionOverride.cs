namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Values of an entry overridden for a user or a machine.
    /// </summary>
    public partial class BaseConnectionOverride
    {
        /// <summary>
        /// The credential entry used instead of the entry's own.
        /// </summary>
        public string CredentialConnectionID { get; set; } = string.Empty;

        /// <summary>
        /// The user's private entry used when <see cref="CredentialConnectionID"/> asks for a personal credential.
        /// </summary>
        public string PersonalCredentialConnectionID { get; set; } = string.Empty;
    }
}
