/*
 * A key carrier that TerminalConnectionTypeDescriptor copies to and from an entry's terminal
 * settings. Its connection ID is read from the entry but never written back by SetPrivateKey.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A private key as read from or written to an entry.
    /// </summary>
    public partial class DataPrivateKey
    {
        public string PrivateKeyConnectionID { get; set; } = string.Empty;

        public PrivateKeyType PrivateKeyType { get; set; }

        public string PrivateKeyFileName { get; set; } = string.Empty;

        public string PrivateKeyData { get; set; } = string.Empty;

        public string PrivateKeyPassPhrase { get; set; } = string.Empty;

        public bool PrivateKeyPromptForPassPhrase { get; set; }
    }

    public enum PrivateKeyType
    {
        /// <summary>
        /// A new DataPrivateKey has this value, so SetPrivateKey with null resets an entry's key
        /// type to Default.
        /// </summary>
        Default = 0,
        File,
        Data,
        AgentPrivateKeyData,
        CloudKeyVault,
        FileSecurityWarning
    }
}
