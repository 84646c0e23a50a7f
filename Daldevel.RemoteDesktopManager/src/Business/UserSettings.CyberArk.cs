namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// CyberArk account of the user; entries using My Account Settings read it.
    /// </summary>
    public partial class UserSettings
    {
        public string CyberArkUsername { get; set; } = string.Empty;

        public string CyberArkPassword { get; set; } = string.Empty;

        /// <summary>
        /// When set, the code of the RSA SecurID entry CyberArkRSASecurIDConnectionID is appended
        /// to the password.
        /// </summary>
        public bool CyberArkAppendRSASecurIDCodeToPassword { get; set; }

        public string CyberArkRSASecurIDConnectionID { get; set; } = string.Empty;
    }
}
