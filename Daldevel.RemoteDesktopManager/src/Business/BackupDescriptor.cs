namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A kind of backup a data source can use.
    /// </summary>
    public partial class BackupDescriptor
    {
        public BackupDescriptor(BackupConnectionType backupConnectionType)
        {
            this.BackupConnectionType = backupConnectionType;
        }

        public BackupConnectionType BackupConnectionType { get; }
    }
}
