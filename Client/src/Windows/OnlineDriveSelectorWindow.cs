/*
 * Lets the user pick a drive file from a list or type a new name, with the name entry as the
 * single source of the answer. Selecting a row copies its name into the entry, and
 * DataSourceInfoName reads the entry back. OnOk answers Accept, not Ok, so callers have to test
 * for ResponseType.Accept.
 */
using System;
using Client.Helpers;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// Lists the files of the online drive. OK answers Accept with DataSourceInfoName holding the file
    /// picked or a new name typed.
    /// </summary>
    public class OnlineDriveSelectorWindow : BaseModalDialog
    {
        [Builder.Object] private readonly TreeView tvDataSources;
        [Builder.Object] private readonly ListStore storeDataSources;
        [Builder.Object] private readonly Entry txtName;

        public OnlineDriveSelectorWindow(string[] dataSourceNames) : this(dataSourceNames, BuilderHelper.CreateBuilder("Windows." + nameof(OnlineDriveSelectorWindow)))
        {
        }

        private OnlineDriveSelectorWindow(string[] dataSourceNames, Builder builder) : base(builder.GetObject(nameof(OnlineDriveSelectorWindow)).Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            foreach (string name in dataSourceNames)
            {
                // The store has one column, which OnSelectionChanged reads as column 0.
                this.storeDataSources.AppendValues(name);
            }
        }

        public string DataSourceInfoName => this.txtName.Text;

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            // Clearing the selection leaves the entry's text as it was.
            if (this.tvDataSources.Selection.GetSelected(out TreeIter iter))
            {
                // Overwrites anything typed; an edit made after selecting is kept.
                this.txtName.Text = (string)this.storeDataSources.GetValue(iter, 0);
            }
        }

        private void OnOk(object sender, EventArgs args)
        {
            // With no name, OK does nothing.
            if (string.IsNullOrWhiteSpace(this.txtName.Text))
            {
                return;
            }

            // Text of only spaces also counts as no name; any other text, listed or not, is
            // returned as typed, without trimming.
            this.Respond(ResponseType.Accept);
        }
    }
}
