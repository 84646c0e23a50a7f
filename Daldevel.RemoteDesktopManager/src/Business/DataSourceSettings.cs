namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Settings shared by every user of a data source; saved with <see cref="Managers.DataSourceManager.SaveDataSourceSettings"/>.
    /// </summary>
    public partial class DataSourceSettings
    {
        public bool DisablePrivateVault { get; set; }

        public DataSourceSettings Clone()
        {
            return (DataSourceSettings)this.MemberwiseClone();
        }
    }
}
