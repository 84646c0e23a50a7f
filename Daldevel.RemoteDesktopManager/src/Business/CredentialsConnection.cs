namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Credential settings of an entry; an entry's <see cref="ConnectionCredentials"/> is one.
    /// The Pleasant Password Server host and account apply when the matching
    /// UseMyAccountSettings flag is off.
    /// </summary>
    public partial class CredentialsConnection
    {
        public bool UseMyAccountSettings { get; set; } = true;

        public bool UseMyAccountSettingsForHost { get; set; } = true;

        public string PleasantPasswordServerWebUrl { get; set; } = string.Empty;

        public decimal PleasantPasswordServerPort { get; set; } = 10001;

        public string PleasantPasswordServerUserName { get; set; } = string.Empty;

        public string PleasantPasswordServerPassword { get; set; } = string.Empty;
    }

    public partial class ConnectionCredentials : CredentialsConnection
    {
    }
}
