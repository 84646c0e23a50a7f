/*
 * Adds the CyberArk credential settings to the credential entry. Every string starts empty rather
 * than null, so readers need no null checks. Enum settings start at their first member, except the
 * API version, which starts at Version2. The safe name and account ID hold the same pair that
 * SelectCyberArkAccountWindow lets a user choose.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// CyberArk credential entry: the vault, how to sign in to it and which account to take.
    /// </summary>
    public partial class ConnectionCredentials
    {
        public string CyberArkUrl { get; set; } = string.Empty;
        public string CyberArkVirtualDirectoryName { get; set; } = string.Empty;
        /// <summary>
        /// This is the only setting whose default is not the enum's first member.
        /// </summary>
        public CyberArkApiVersion CyberArkApiVersion { get; set; } = CyberArkApiVersion.Version2;
        /// <summary>
        /// This defaults to the CyberArk member.
        /// </summary>
        public CyberArkAuthenticationMode CyberArkAuthenticationMode { get; set; }
        public bool CyberArkUseMyAccountSettings { get; set; }
        public string CyberArkUsername { get; set; } = string.Empty;
        public string CyberArkPassword { get; set; } = string.Empty;
        public bool CyberArkAppendRSASecurIDCodeToPassword { get; set; }
        /// <summary>
        /// Linked entries are stored as connection ID strings; an empty string means none is
        /// linked.
        /// </summary>
        public string CyberArkRSASecurIDConnectionID { get; set; } = string.Empty;
        public string CyberArkAAMConnectionID { get; set; } = string.Empty;
        public string CyberArkSafeName { get; set; } = string.Empty;
        public string CyberArkKeywords { get; set; } = string.Empty;
        /// <summary>
        /// An empty ID means no account has been chosen yet.
        /// </summary>
        public string CyberArkAccountID { get; set; } = string.Empty;
        public bool CyberArkAlwaysPromptWithList { get; set; }
        /// <summary>
        /// This defaults to None, so no domain lookup happens unless it is set.
        /// </summary>
        public CyberArkDomainSearchMethod CyberArkDomainSearchMethod { get; set; }
        /// <summary>
        /// This defaults to Address.
        /// </summary>
        public CyberArkDomainField CyberArkDomainField { get; set; }
        public string CyberArkDomainCustomField { get; set; } = string.Empty;
        public bool CyberArkAskForReason { get; set; }
        public bool CyberArkAskForTicket { get; set; }
        public string CyberArkTicketingSystem { get; set; } = string.Empty;
    }
}
