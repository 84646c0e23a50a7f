/*
 * Reads the history of the current backup destination once in the constructor and adds one row per
 * entry in the same order, so a row's position indexes the histories array. SelectedHistory maps
 * the selected row back through that position. In Restore mode Ok is visible and follows the
 * selection; its handler answers Ok, hides this dialog and runs the restore wizard for the chosen
 * backup.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;
using System;
using BuilderHelper = Client.Helpers.BuilderHelper;

namespace Client.Windows
{
    /// <summary>
    /// Modal dialog listing the stored online backups of the current data source's backup
    /// destination. In Restore mode, OK opens the restore wizard for the chosen backup.
    /// </summary>
    public class RDMOBackupHistoryWindow : BaseModalDialog
    {
        public enum BackupHistoryMode
        {
            View,
            Restore
        }

        [Builder.Object] private readonly TreeView listHistory;
        [Builder.Object] private readonly ListStore storeHistory;
        [Builder.Object] private readonly Button butOk;

        /// <summary>
        /// Kept parallel to storeHistory; reordering or removing rows in the store would break the
        /// position-to-entry mapping.
        /// </summary>
        private readonly RDMOBackupHistory[] histories;

        public RDMOBackupHistoryWindow(BackupHistoryMode mode) : this(mode, BuilderHelper.CreateBuilder("Windows.RDMOBackupHistoryWindow"))
        {

        }

        private RDMOBackupHistoryWindow(BackupHistoryMode mode, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // In View mode Ok is hidden, so the dialog closes only through its other responses.
            butOk.Visible = mode == BackupHistoryMode.Restore;
            histories = BackupManager.GetHistory(BackupManager.DestinationName);
            foreach (var history in histories)
            {
                // Entries carry UTC times and are shown in local time, as the configured date
                // format followed by the short time.
                var date = history.UtcDate.ToLocalTime();
                storeHistory.AppendValues(history.ID, date.ToString(FormatManager.GetDateFormat(false)) + " " + date.ToShortTimeString(), history.UserName, history.EntryCount, history.Note);
            }
        }

        /// <summary>
        /// Indices[0] is the row number in the flat list store and therefore the index into
        /// histories.
        /// </summary>
        public RDMOBackupHistory? SelectedHistory => listHistory.Selection.GetSelected(out TreeIter iter) ? histories[storeHistory.GetPath(iter).Indices[0]] : null;

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            butOk.Sensitive = SelectedHistory != null;
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Hidden first so only the wizard is on screen while it runs; the wizard is destroyed
            // even if Run throws.
            Respond(ResponseType.Ok);
            Hide();
            var wizard = new RDMOBackupRestoreWizardWindow(SelectedHistory);
            try
            {
                wizard.Run();
            }
            finally
            {
                wizard.Destroy();
            }
        }
    }
}
