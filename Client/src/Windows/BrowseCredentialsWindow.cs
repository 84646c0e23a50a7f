/*
 * Shows the given connections as rows and exposes the highlighted one as SelectedConnection, which
 * the caller reads once the dialog closes. Ok starts insensitive and follows the selection, and
 * activating a row answers Ok directly.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager.Business;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// Lists entries (name and folder) for the user to pick one; Ok needs a selected row.
    /// </summary>
    public class BrowseCredentialsWindow : BaseModalDialog
    {
        /// <summary>
        /// The third store column holds the Connection object itself, so a selected row maps
        /// straight back to it without a lookup.
        /// </summary>
        private const int MODEL_COLUMN_VALUE = 2;

        [Builder.Object] private readonly TreeView listConnections;
        [Builder.Object] private readonly ListStore storeConnections;
        [Builder.Object] private readonly Button butOk;

        public BrowseCredentialsWindow(Connection[] connections) : this(connections, BuilderHelper.CreateBuilder("Windows." + nameof(BrowseCredentialsWindow)))
        {
        }

        private BrowseCredentialsWindow(Connection[] connections, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            foreach (var connection in connections)
            {
                // Null array items are skipped, so no row ever holds a null connection.
                if (connection != null)
                    this.storeConnections.AppendValues(connection.Name, connection.Group, connection);
            }

            this.butOk.Sensitive = false;
        }

        /// <summary>
        /// Null when no row is selected, or when the stored value is not a Connection.
        /// </summary>
        public Connection SelectedConnection => this.listConnections.Selection.GetSelected(out TreeIter iter) ? this.storeConnections.GetValue(iter, MODEL_COLUMN_VALUE) as Connection : null;

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            this.butOk.Sensitive = this.SelectedConnection != null;
        }

        private void OnRowActivated(object sender, RowActivatedArgs args)
        {
            Respond(ResponseType.Ok);
        }
    }
}
