using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Gtk;

namespace Client.Views.DataSources
{
    /// <summary>
    /// Tab editing where a data source's backups go. SaveDataSource writes into the data source given.
    /// </summary>
    public class BackupDataSourceView : Grid
    {
        private const int STORE_OBJECT_COLUMN = 1;

        [Builder.Object] private readonly ComboBox cbBackupConnectionType;
        [Builder.Object] private readonly ListStore storeBackupConnectionType;
        [Builder.Object] private readonly Entry txtBackupName;

        public BackupDataSourceView(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder("Views.DataSources.BackupDataSourceView")) {}

        private BackupDataSourceView(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetRawOwnedObject("BackupDataSourceView"))
        {
            builder.Autoconnect(this);

            txtBackupName.Text = dataSource.OnlineBackupDataSourceName;
            EnumHelper.PopulateLocalized<BackupConnectionType>(cbBackupConnectionType, value => value == dataSource.BackupConnectionType, null);
        }

        /// <summary>
        /// Returns false only when no backup type is selected, and the target is then left untouched.
        /// </summary>
        public bool SaveDataSource(BaseConnectionDataSource dataSource)
        {
            if (!cbBackupConnectionType.GetActiveIter(out var iter)) {
                return false;
            }

            dataSource.BackupConnectionType = (BackupConnectionType)storeBackupConnectionType.GetValue(iter, STORE_OBJECT_COLUMN);
            dataSource.OnlineBackupDataSourceName = txtBackupName.Text;
            return true;
        }
    }
}
