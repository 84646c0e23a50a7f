namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class HubConnectionDataSource
    {
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// Address of the hub, as listed by the cloud account.
        /// </summary>
        public string HubHost { get; set; } = string.Empty;

        /// <summary>
        /// Seconds between refreshes; 0 when off.
        /// </summary>
        public int AutoRefreshInterval { get; set; }

        public bool IsAutoRefreshSupported => true;
    }
}
