/*
 * Per-user sign-in data for the outside password managers and vaults, grouped by product prefix.
 * Every string starts empty rather than null. The token list starts as an empty array, so it can
 * be enumerated without a null check. The enum modes start at their first member. The Pleasant
 * port is the only number here; it is a decimal starting at 10001.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Accounts of the outside password managers and vaults, set in the My Account Settings windows.
    /// </summary>
    public partial class UserSettings
    {
        public string AzureKeyVaultClientID { get; set; } = string.Empty;

        public string AzureKeyVaultClientSecret { get; set; } = string.Empty;

        public string BitwardenUsername { get; set; } = string.Empty;

        public string BitwardenPassword { get; set; } = string.Empty;

        public string CyberArkAimApplicationID { get; set; } = string.Empty;

        /// <summary>
        /// This starts at the enum's first member; the thumbprint below starts empty.
        /// </summary>
        public CyberArkAimCertificateMode CyberArkAimCertificateMode { get; set; }

        public string CyberArkAimCertificateThumbprint { get; set; } = string.Empty;

        public string DPSUsername { get; set; } = string.Empty;

        public string DPSPassword { get; set; } = string.Empty;

        public string DashlaneUsername { get; set; } = string.Empty;

        public string DashlanePassword { get; set; } = string.Empty;

        /// <summary>
        /// Dashlane device ID, see <see cref="DashlaneHelper.GetDeviceID"/>.
        /// </summary>
        public string DashlaneUki { get; set; } = string.Empty;

        public string GoogleDriveUsername { get; set; } = string.Empty;

        public string GoogleDriveRefreshToken { get; set; } = string.Empty;

        public string KeeperUsername { get; set; } = string.Empty;

        public string KeeperPassword { get; set; } = string.Empty;

        public string OnePasswordUsername { get; set; } = string.Empty;

        public string OnePasswordPassword { get; set; } = string.Empty;

        public string OnePasswordSecretKey { get; set; } = string.Empty;

        /// <summary>
        /// This starts as an empty array, not null.
        /// </summary>
        public PMProToken[] PMProTokenArray { get; set; } = new PMProToken[0];

        /// <summary>
        /// This mode decides between the user name, domain and password fields and the linked
        /// credential ID below.
        /// </summary>
        public CredentialMode PasswordstateCredentialMode { get; set; }

        public string PasswordstateUsername { get; set; } = string.Empty;

        public string PasswordstateDomain { get; set; } = string.Empty;

        public string PasswordstatePassword { get; set; } = string.Empty;

        /// <summary>
        /// ID of the linked credential entry in Linked mode.
        /// </summary>
        public string PasswordstateCredentialID { get; set; } = string.Empty;

        public string PleasantPasswordServerWebUrl { get; set; } = string.Empty;

        /// <summary>
        /// This is a decimal rather than an int and starts at 10001.
        /// </summary>
        public decimal PleasantPasswordServerPort { get; set; } = 10001;

        public string PleasantPasswordServerUserName { get; set; } = string.Empty;

        public string PleasantPasswordServerPassword { get; set; } = string.Empty;
    }
}
