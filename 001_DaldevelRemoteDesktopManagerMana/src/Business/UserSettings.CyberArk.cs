namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// CyberArk account of the user; entries using My Account Settings read it.
    /// </summary>
    public partial class UserSettings
    {
        public string CyberArkUsername { get; set; }

        public string CyberArkPassword { get; set; }

        /// <summary>
        /// When set, the code of the RSA SecurID entry CyberArkRSASecurIDConnectionID is appended
        /// to the password.
        /// </summary>
        public bool CyberArkAppendRSASecurIDCodeToPassword { get; set; }

        public string CyberArkRSASecurIDConnectionID { get; set; }
    }
}
