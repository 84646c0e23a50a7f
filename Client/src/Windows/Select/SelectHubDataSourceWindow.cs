using System;
using Client.Helpers;
using Daldevel.Cloud.ApiWrapper.Models;
using Gtk;

namespace Client.Windows.Select
{
    /// <summary>
    /// Lists the hubs of the cloud account; SelectedHub holds the one picked with OK.
    /// </summary>
    public class SelectHubDataSourceWindow : BaseModalDialog
    {
        private const int COLUMN_HUB = 2;

        [Builder.Object] private readonly TreeView tvHubs;
        [Builder.Object] private readonly ListStore storeHubs;

        public SelectHubDataSourceWindow(UserService[] hubs) : this(hubs, BuilderHelper.CreateBuilder("Windows.Select." + nameof(SelectHubDataSourceWindow)))
        {
        }

        private SelectHubDataSourceWindow(UserService[] hubs, Builder builder) : base(builder.GetObject(nameof(SelectHubDataSourceWindow)).Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // No hubs returned leaves the list empty.
            foreach (UserService hub in hubs ?? new UserService[0])
            {
                this.storeHubs.AppendValues(hub.Name, hub.Url, hub);
            }
        }

        public UserService SelectedHub { get; private set; }

        private void OnOk(object sender, EventArgs args)
        {
            // With no hub selected, OK does nothing.
            if (!this.tvHubs.Selection.GetSelected(out TreeIter iter))
            {
                return;
            }

            this.SelectedHub = (UserService)this.storeHubs.GetValue(iter, COLUMN_HUB);
            this.Respond(ResponseType.Ok);
        }
    }
}
