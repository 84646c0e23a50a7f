namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class DataSourceSettings
    {
        /// <summary>
        /// Entries of the data source may not hold a password of their own.
        /// </summary>
        public bool DisableSharedPassword { get; set; }
    }
}
