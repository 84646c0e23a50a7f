/*
 * The base descriptor reports no private key support: GetPrivateKey gives null and SetPrivateKey
 * does nothing. TerminalConnectionTypeDescriptor maps a DataPrivateKey to and from the
 * TerminalSettings chosen by GetKeySettings, which is the entry's Terminal unless a subclass
 * overrides it. The SSH shell and SFTP descriptors use that default. A get followed by a set is
 * not a full round trip: the key connection ID is read from the entry but never written back.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Base of the descriptors; as such it describes a type holding no private key.
    /// </summary>
    public partial class ConnectionTypeDescriptor : IConnectionTypeDescriptor
    {
        public ConnectionTypeDescriptor(ConnectionType connectionType)
        {
            this.ConnectionType = connectionType;
        }

        public ConnectionType ConnectionType { get; }

        /// <summary>
        /// Name and TypeID both default to the enum member's name, for example "SSHShell".
        /// </summary>
        public virtual string Name => this.ConnectionType.ToString();

        public virtual string TypeID => this.ConnectionType.ToString();

        public virtual bool SupportPrivateKey => false;

        /// <summary>
        /// Callers get null here, so they must check SupportPrivateKey or test the result for null.
        /// </summary>
        public virtual DataPrivateKey GetPrivateKey(Connection connection) => null;

        public virtual void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
        {
        }
    }

    /// <summary>
    /// Types whose private key is in the entry's terminal settings (or settings derived from them).
    /// </summary>
    public abstract partial class TerminalConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        protected TerminalConnectionTypeDescriptor(ConnectionType connectionType) : base(connectionType)
        {
        }

        public override bool SupportPrivateKey => true;

        /// <summary>
        /// Subclasses override this for types whose key lives in other settings. The result must
        /// not be null, because both methods below dereference it.
        /// </summary>
        protected virtual TerminalSettings GetKeySettings(Connection connection) => connection.Terminal;

        public override DataPrivateKey GetPrivateKey(Connection connection)
        {
            // Each call builds a new object, so editing it changes nothing on the entry until
            // SetPrivateKey is called.
            var terminal = GetKeySettings(connection);

            return new DataPrivateKey
            {
                PrivateKeyConnectionID = connection.PrivateKeyConnectionID,
                PrivateKeyType = terminal.PrivateKeyType,
                PrivateKeyFileName = terminal.PrivateKeyFileName,
                PrivateKeyData = terminal.PrivateKeyData,
                PrivateKeyPassPhrase = terminal.PrivateKeyPassPhrase,
                PrivateKeyPromptForPassPhrase = terminal.PrivateKeyPromptForPassPhrase
            };
        }

        /// <summary>
        /// A null key clears the entry's key.
        /// </summary>
        public override void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
        {
            // With null, the new object's defaults clear the key: empty strings, the Default type
            // and no passphrase prompt.
            privateKey ??= new DataPrivateKey();
            // Only the five terminal fields are written; PrivateKeyConnectionID on the entry is
            // left as it was.
            var terminal = GetKeySettings(connection);
            terminal.PrivateKeyType = privateKey.PrivateKeyType;
            terminal.PrivateKeyFileName = privateKey.PrivateKeyFileName;
            terminal.PrivateKeyData = privateKey.PrivateKeyData;
            terminal.PrivateKeyPassPhrase = privateKey.PrivateKeyPassPhrase;
            terminal.PrivateKeyPromptForPassPhrase = privateKey.PrivateKeyPromptForPassPhrase;
        }
    }

    public partial class SshShellConnectionTypeDescriptor : TerminalConnectionTypeDescriptor
    {
        public SshShellConnectionTypeDescriptor() : base(ConnectionType.SSHShell)
        {
        }
    }

    public partial class SftpConnectionTypeDescriptor : TerminalConnectionTypeDescriptor
    {
        public SftpConnectionTypeDescriptor() : base(ConnectionType.SFTP)
        {
        }
    }
}
