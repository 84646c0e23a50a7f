/*
 * Hosts the editing view that matches the data source's concrete type and commits it on OK. The
 * constructor picks the view by pattern matching and packs it into boxView to fill the space. OnOk
 * asks the view to save, and only on success stores all data source definitions and answers Ok.
 * Any other data source type throws NotSupportedException while the dialog is being built, before
 * it is shown.
 */
using System;
using Client.Helpers;
using Client.Views.DataSources;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// The data source editor: shows the view of the data source's kind, read-only when the data source
    /// is. OK saves the view into the data source and stores the definitions.
    /// </summary>
    public class DataSourceEditorWindow : BaseModalDialog
    {
        [Builder.Object] private readonly Box boxView;

        private readonly BaseDataSourceView view;

        public DataSourceEditorWindow(BaseConnectionDataSource dataSource) : this(dataSource, BuilderHelper.CreateBuilder("Windows." + nameof(DataSourceEditorWindow)))
        {
        }

        private DataSourceEditorWindow(BaseConnectionDataSource dataSource, Builder builder) : base(builder.GetObject(nameof(DataSourceEditorWindow)).Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // The data source's own read-only flag is passed through, so the view alone decides
            // what can be edited.
            this.view = CreateView(dataSource, dataSource.IsReadOnly);
            this.boxView.PackStart(this.view, true, true, 0);
        }

        private static BaseDataSourceView CreateView(BaseConnectionDataSource dataSource, bool isReadOnly)
        {
            // Cases are tested in order, so a type that derives from one listed earlier gets that
            // earlier view.
            switch (dataSource)
            {
                case DaldevelOnlineDriveConnectionDataSource _:
                    return new DODConnectionView(dataSource, isReadOnly);
                case GoogleDriveConnectionDataSource _:
                    return new GoogleDriveConnectionView(dataSource, isReadOnly);
                case HubConnectionDataSource _:
                    return new HubConnectionView(dataSource, isReadOnly);
                case HubPersonalConnectionDataSource _:
                    return new HubPersonalConnectionView(dataSource, isReadOnly);
                case RDMSConnectionDataSource _:
                    return new RDMSConnectionView(dataSource, isReadOnly);
                default:
                    // Thrown from the constructor, so the caller never receives a window for an
                    // unsupported type.
                    throw new NotSupportedException("No editor for a " + dataSource.GetType().Name + ".");
            }
        }

        /// <summary>
        /// A view that does not save keeps the editor open.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            // When Save returns false, nothing is stored and the dialog stays open for another
            // try.
            if (!this.view.Save())
            {
                return;
            }

            // Definitions are stored before the Ok response, so a caller that sees Ok can rely on
            // them being saved.
            DataSourceManager.SaveDataSources();
            this.Respond(ResponseType.Ok);
        }
    }
}
