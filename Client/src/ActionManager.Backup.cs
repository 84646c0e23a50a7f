using System;
using Client.Windows;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client
{
    public static partial class ActionManager
    {
        /// <summary>
        /// Lists the stored online backups; in Restore mode the chosen one opens in the restore wizard.
        /// </summary>
        public static void ShowBackupHistory(RDMOBackupHistoryWindow.BackupHistoryMode mode) => WithOnlineBackups(() =>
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
        });

        /// <summary>
        /// Signs in to the cloud account first, as the subscription window's Log In does, then does
        /// <paramref name="action"/> on the online backups; shows the error message when that fails.
        /// </summary>
        public static void WithOnlineBackups(System.Action action)
        {
            try
            {
                RDMOManager.Login(true);
                action();
            }
            catch (InvalidOperationException e)
            {
                UIManager.ShowErrorMessage(e.Message);
            }
        }
    }
}
