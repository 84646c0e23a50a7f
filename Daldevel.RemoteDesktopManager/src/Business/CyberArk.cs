/*
 * Enumerations behind the CyberArk credential settings, plus the safe account record that
 * SelectCyberArkAccountWindow lists and returns.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum CyberArkApiVersion
    {
        Version1,
        Version2
    }

    public enum CyberArkAuthenticationMode
    {
        CyberArk,
        LDAP,
        Windows,
        Radius
    }

    public enum CyberArkAuthenticationCredentialMode
    {
        UserName,
        AAMCredentials
    }

    public enum CyberArkDomainSearchMethod
    {
        None,
        QueryByField
    }

    public enum CyberArkDomainField
    {
        Address,
        Custom
    }

    /// <summary>
    /// An account of a vault safe.
    /// </summary>
    public partial class CyberArkAccount
    {
        /// <summary>
        /// The dialog shows Name, UserName and Address in its first three columns. The ID travels
        /// only inside the stored object.
        /// </summary>
        public string ID { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string Address { get; set; }
    }
}
