/*
 * Holds the server data source's sign-in and behaviour settings and the enums they use.
 * DefaultServerName reads its environment variable on every access. Only a missing variable falls
 * back to the local address; a variable set to an empty string is returned as it is. Each enum's
 * Default member is 0, so a new settings object starts there, except session caching.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class RDMSConnectionDataSource
    {
        /// <summary>
        /// The server a new data source points at: the DALDEVEL_RDMS_SERVER setting, else this machine.
        /// </summary>
        public static string DefaultServerName => Environment.GetEnvironmentVariable("DALDEVEL_RDMS_SERVER") ?? "https://localhost/";

        public string Server { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public bool UseAzureADAuthentication { get; set; }

        public AzureInteractiveMode AzureInteractiveMode { get; set; }

        public bool PromptForUserName { get; set; }

        public bool PromptForPassword { get; set; }

        public bool PromptForOfflineMode { get; set; }

        public bool AutoGoOffline { get; set; }

        /// <summary>
        /// Unlike the other enum settings, this does not start at Default: new data sources cache
        /// on connection.
        /// </summary>
        public SessionCachingType SessionCachingType { get; set; } = SessionCachingType.CacheOnConnection;

        public PingOnlineMethod PingOnlineMethod { get; set; }

        public RemoteCommandMode RemoteCommandMode { get; set; }

        /// <summary>
        /// This data source reports support for disabling default template editing.
        /// </summary>
        public override bool SupportDisablingDefaultTemplateEditing => true;
    }

    public enum SessionCachingType
    {
        Default = 0,
        DoNotCache,
        CacheOnConnection
    }

    public enum PingOnlineMethod
    {
        Default = 0,
        DoNotPingRDMS,
        /// <summary>
        /// Default is the zero value and the starting value of PingOnlineMethod.
        /// </summary>
        PingUsingRDMSServiceParameters
    }

    /// <summary>
    /// Where the remote tools of the entries may be run from.
    /// </summary>
    public enum RemoteCommandMode
    {
        /// <summary>
        /// Default is the zero value and the starting value of RemoteCommandMode.
        /// </summary>
        Default = 0,
        OnlyDesktopManager,
        DesktopManagerAndDataSource,
        OnlyDataSource
    }

    public enum AzureInteractiveMode
    {
        Default = 0,
        ApplicationSetting,
        SystemBrowser
    }
}
