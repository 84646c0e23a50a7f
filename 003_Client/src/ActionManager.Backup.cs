using Client.Windows;
using Gtk;

namespace Client
{
    public static partial class ActionManager
    {
        /// <summary>
        /// Lists the stored online backups; in Restore mode the chosen one opens in the restore wizard.
        /// </summary>
        public static void ShowBackupHistory(RDMOBackupHistoryWindow.BackupHistoryMode mode)
        {
            var window = new RDMOBackupHistoryWindow(mode);
            try
            {
                window.Run();
            }
            finally
            {
                window.Destroy();
            }
        }
    }
}
