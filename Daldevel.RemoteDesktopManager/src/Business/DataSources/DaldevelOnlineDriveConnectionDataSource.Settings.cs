namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class DaldevelOnlineDriveConnectionDataSource
    {
        public string UserName { get; set; } = string.Empty;

        public string Server { get; set; } = string.Empty;

        public RDMOConnectionMode ConnectionMode { get; set; }

        public string ApplicationPassword { get; set; } = string.Empty;

        public bool AlwaysAskForPassword { get; set; }

        public bool UseDefaultDaldevelOnlineCredentials { get; set; }

        public bool PromptForMasterKeyPassword { get; set; }

        public bool DisableRevealPassword { get; set; }

        /// <summary>
        /// Seconds between refreshes; 0 when off.
        /// </summary>
        public int AutoRefreshInterval { get; set; }

        /// <summary>
        /// The offline copy no longer matches the file or the offline option.
        /// </summary>
        public bool IsOfflineCacheDirty { get; set; }
    }
}
