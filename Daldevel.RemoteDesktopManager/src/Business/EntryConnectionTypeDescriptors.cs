using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// FTP entry; its private key is in the entry's FTP settings.
    /// </summary>
    public partial class NativeFtpConnectionTypeDescriptor : TerminalConnectionTypeDescriptor
    {
        public NativeFtpConnectionTypeDescriptor() : this(ConnectionType.NativeFtp)
        {
        }

        protected NativeFtpConnectionTypeDescriptor(ConnectionType connectionType) : base(connectionType)
        {
        }

        public override string Name => "FTP";

        protected override TerminalSettings GetKeySettings(Connection connection) => connection.Ftp;
    }

    /// <summary>
    /// An FTP entry edited on the same page as native FTP entries.
    /// </summary>
    public partial class FtpRDMConnectionTypeDescriptor : NativeFtpConnectionTypeDescriptor
    {
        public FtpRDMConnectionTypeDescriptor() : base(ConnectionType.FtpRDM)
        {
        }
    }

    /// <summary>
    /// The older FTP entry: its key is kept as native FTP keeps it, but it is used only with SSH key
    /// credentials (PrivateKeyManager.SupportPrivateKey).
    /// </summary>
    public partial class FtpConnectionTypeDescriptor : NativeFtpConnectionTypeDescriptor
    {
        public FtpConnectionTypeDescriptor() : base(ConnectionType.FTP)
        {
        }

        public override bool SupportPrivateKey => false;
    }

    public partial class GoogleDriveConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public GoogleDriveConnectionTypeDescriptor() : base(ConnectionType.GoogleDrive)
        {
        }

        public override string Name => "Google Drive";
    }

    /// <summary>
    /// CyberArk credential entry; found by credential type (CredentialTypeManager), not by entry type.
    /// </summary>
    public partial class CyberArkCredentialResolverConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        internal CyberArkCredentialResolverConnectionTypeDescriptor() : base(ConnectionType.CredentialResolver)
        {
        }

        public override string Name => "CyberArk";
    }

    /// <summary>
    /// A kind of data entry; found through DataEntryConnectionTypeManager.
    /// </summary>
    public partial class DataEntryConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        internal DataEntryConnectionTypeDescriptor(DataEntryConnectionType dataEntryConnectionType) : base(ConnectionType.DataEntry)
        {
            this.DataEntryConnectionType = dataEntryConnectionType;
        }

        public DataEntryConnectionType DataEntryConnectionType { get; }

        public override string Name => this.DataEntryConnectionType.ToString();

        /// <summary>
        /// The entry can open outside the application: only web entries, in the browser.
        /// </summary>
        public virtual bool SupportExternal => this.DataEntryConnectionType == DataEntryConnectionType.Web;
    }

    public partial class DataEntryCreditCardConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        internal DataEntryCreditCardConnectionTypeDescriptor() : base(DataEntryConnectionType.CreditCard)
        {
        }
    }

    public partial class DataEntryCryptoColdStorageConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        internal DataEntryCryptoColdStorageConnectionTypeDescriptor() : base(DataEntryConnectionType.CryptocurrencyColdStorage)
        {
        }
    }

    public partial class DataEntryDoorCodeConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        internal DataEntryDoorCodeConnectionTypeDescriptor() : base(DataEntryConnectionType.DoorCode)
        {
        }
    }
}
