/*
 * Settings of an FTP entry in flat groups of properties. The class derives from TerminalSettings,
 * so it also carries the inherited private key fields. That means a
 * TerminalConnectionTypeDescriptor whose GetKeySettings returns this object can read and write its
 * key. Strings start empty, enums start at their first member (None, NoProxy, Off, Binary, All),
 * and every port starts at its usual value except the proxy's.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Settings of an FTP entry: server, security, proxy, SSH tunnel, private key, logs and transfers.
    /// </summary>
    public partial class FtpSettings : TerminalSettings
    {
        public string Host { get; set; } = string.Empty;
        /// <summary>
        /// Port 21 is the default for plain FTP.
        /// </summary>
        public int Port { get; set; } = 21;
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public bool AlwaysAskForPassword { get; set; }
        public string Directory { get; set; } = string.Empty;
        public bool ShowFilesInTreeView { get; set; }
        public bool PassiveMode { get; set; }
        public string OtherParams { get; set; } = string.Empty;

        /// <summary>
        /// The security type defaults to None. The TLS and SSL flags below are separate switches
        /// with no link to it in this class.
        /// </summary>
        public FtpSecurityType SecurityType { get; set; }
        public bool TLS { get; set; }
        public bool SSL { get; set; }
        public bool ClearCommandChannel { get; set; }
        public bool SecureTransfers { get; set; }
        /// <summary>
        /// All is the default, so no restriction to secure suites applies unless this is set.
        /// </summary>
        public FtpAllowedSuite AllowedSuite { get; set; }
        public string CertificatePath { get; set; } = string.Empty;

        public bool UseProxy { get; set; }
        /// <summary>
        /// The proxy type defaults to NoProxy. This is separate from the UseProxy flag, so the two
        /// can disagree.
        /// </summary>
        public FtpProxyType ProxyType { get; set; }
        public string ProxyUrl { get; set; } = string.Empty;
        /// <summary>
        /// Unlike the other ports, this starts at 0.
        /// </summary>
        public int ProxyPort { get; set; }
        public bool ProxyBypassOnLocal { get; set; }
        public string ProxyUserName { get; set; } = string.Empty;
        public string ProxyDomain { get; set; } = string.Empty;
        public string ProxyPassword { get; set; } = string.Empty;

        /// <summary>
        /// The SSH tunnel has its own host, port (22 by default) and credentials, apart from the
        /// FTP server's.
        /// </summary>
        public bool UseFtpOverSsh { get; set; }
        public string FtpSshHost { get; set; } = string.Empty;
        public int FtpSshPort { get; set; } = 22;
        public string FtpSshUserName { get; set; } = string.Empty;
        public string FtpSshPassword { get; set; } = string.Empty;
        public bool FtpSshAlwaysAskForPassword { get; set; }
        public bool UseSshAuthenticationAgent { get; set; }


        public bool CommandReplyLogEnabled { get; set; }
        public int VerboseLevel { get; set; }
        public bool LogToFile { get; set; }
        public string LogPath { get; set; } = string.Empty;
        /// <summary>
        /// Logging defaults to Off; the log file path starts empty.
        /// </summary>
        public FtpLoggingLevel LoggingLevel { get; set; }

        public bool ShowLocalFiles { get; set; }
        public string LocalPath { get; set; } = string.Empty;

        /// <summary>
        /// The speed limits and Timeout are ints that start at 0.
        /// </summary>
        public int MaxDownloadSpeed { get; set; }
        public int MaxUploadSpeed { get; set; }
        public bool UseLargeBuffers { get; set; }
        public bool AllowCopy { get; set; }
        public bool ModeZ { get; set; }
        public int Timeout { get; set; }
        public bool Anonymous { get; set; }
        /// <summary>
        /// This defaults to Binary.
        /// </summary>
        public FtpTransferType TransferType { get; set; }
    }

    public enum FtpSecurityType
    {
        None,
        Explicit,
        Implicit
    }

    public enum FtpProxyType
    {
        NoProxy,
        Socks4,
        Socks4a,
        Socks5,
        HttpConnect
    }

    public enum FtpAllowedSuite
    {
        All,
        Secure
    }

    public enum FtpLoggingLevel
    {
        Off,
        Error,
        Info,
        Debug
    }

    public enum FtpTransferType
    {
        Binary,
        Ascii
    }
}
