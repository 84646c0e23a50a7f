/*
 * A modal list of the signed-in account's backup data sources. The caller runs LoadDataSources
 * before showing the dialog and drops it on false. Selecting a row enables OK, activating a row
 * answers Ok, and SelectedDataSource gives the chosen name.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;
using System;
using BuilderHelper = Client.Helpers.BuilderHelper;

namespace Client.Windows.Select
{
    /// <summary>
    /// Modal dialog listing the online backup data sources of the signed-in account.
    /// </summary>
    public class SelectRDMOBackupDataSourceWindow : BaseModalDialog
    {
        [Builder.Object] private readonly TreeView listDataSources;
        [Builder.Object] private readonly ListStore storeDataSources;
        [Builder.Object] private readonly Button butOk;

        public SelectRDMOBackupDataSourceWindow() : this(BuilderHelper.CreateBuilder("Windows.Select.SelectRDMOBackupDataSourceWindow"))
        {

        }

        private SelectRDMOBackupDataSourceWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
        }

        /// <summary>
        /// This returns an empty string rather than null when nothing is selected;
        /// OnSelectionChanged relies on that.
        /// </summary>
        public string SelectedDataSource => listDataSources.Selection.GetSelected(out TreeIter iter) ? (string)storeDataSources.GetValue(iter, 0) : string.Empty;

        /// <summary>
        /// Fills the list from the account's backup data sources; false when signed out.
        /// </summary>
        public bool LoadDataSources()
        {
            // Returning here leaves the store untouched, so the list stays empty.
            if (!RDMOManager.IsLogged)
            {
                return false;
            }
            // Rows are appended without clearing, so a second call lists every name twice.
            foreach (var name in BackupManager.GetDataSourceNames())
            {
                storeDataSources.AppendValues(name);
            }
            return true;
        }

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            butOk.Sensitive = !string.IsNullOrEmpty(SelectedDataSource);
        }

        private void OnRowActivated(object sender, RowActivatedArgs args)
        {
            // Activation always comes from a row, so a selection exists when this answers Ok.
            Respond(ResponseType.Ok);
        }
    }
}
