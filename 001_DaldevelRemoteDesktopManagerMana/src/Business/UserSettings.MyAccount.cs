namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Accounts of the outside password managers and vaults, set in the My Account Settings windows.
    /// </summary>
    public partial class UserSettings
    {
        public string AzureKeyVaultClientID { get; set; }

        public string AzureKeyVaultClientSecret { get; set; }

        public string BitwardenUsername { get; set; }

        public string BitwardenPassword { get; set; }

        public string CyberArkAimApplicationID { get; set; }

        public CyberArkAimCertificateMode CyberArkAimCertificateMode { get; set; }

        public string CyberArkAimCertificateThumbprint { get; set; }

        public string DPSUsername { get; set; }

        public string DPSPassword { get; set; }

        public string DashlaneUsername { get; set; }

        public string DashlanePassword { get; set; }

        /// <summary>
        /// Dashlane device ID, see <see cref="DashlaneHelper.GetDeviceID"/>.
        /// </summary>
        public string DashlaneUki { get; set; }

        public string GoogleDriveUsername { get; set; }

        public string GoogleDriveRefreshToken { get; set; }

        public string KeeperUsername { get; set; }

        public string KeeperPassword { get; set; }

        public string OnePasswordUsername { get; set; }

        public string OnePasswordPassword { get; set; }

        public string OnePasswordSecretKey { get; set; }

        public PMProToken[] PMProTokenArray { get; set; } = new PMProToken[0];

        public CredentialMode PasswordstateCredentialMode { get; set; }

        public string PasswordstateUsername { get; set; }

        public string PasswordstateDomain { get; set; }

        public string PasswordstatePassword { get; set; }

        /// <summary>
        /// ID of the linked credential entry in Linked mode.
        /// </summary>
        public string PasswordstateCredentialID { get; set; }

        public string PleasantPasswordServerWebUrl { get; set; }

        public decimal PleasantPasswordServerPort { get; set; } = 10001;

        public string PleasantPasswordServerUserName { get; set; }

        public string PleasantPasswordServerPassword { get; set; }
    }
}
