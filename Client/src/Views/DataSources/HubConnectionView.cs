/*
 * Edits a hub connection data source: the constructor copies the name, user name, host and
 * auto-refresh settings into the form, and Save validates them and writes them back. OnBrowseHost
 * logs in with the entered user name, fetches the account's hubs and lets the user pick one, whose
 * URL becomes the host. Auto refresh is stored as an interval, and 0 is written when the box is
 * unchecked.
 */
using System;
using Client.Helpers;
using Client.Windows.Select;
using Daldevel.Cloud.ApiWrapper.Models;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Client.Views.DataSources
{
    public class HubConnectionView : BaseDataSourceView
    {
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtName;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtUsername;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtHost;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.CheckButton chkAutoRefresh;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.SpinButton spinAutoRefresh;

        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Notebook notebook;

        private readonly HubConnectionDataSource dataSource;

        public HubConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : this(dataSource, isReadOnly, BuilderHelper.CreateBuilder("Views.DataSources.HubConnectionView"))
        {
        }
        private HubConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly, Gtk.Builder builder) : base(builder.GetObject("MainView").Handle)
        {
            builder.Autoconnect(this);

            this.dataSource = dataSource as HubConnectionDataSource;

            // For any other data source type the form is left unfilled.
            if (this.dataSource == null)
            {
                return;
            }

            this.Translate();

            if (isReadOnly)
            {
                this.SetReadOnly();
            }

            // Null properties are shown as empty boxes.
            this.txtName.Text = this.dataSource.Name ?? String.Empty;
            this.txtUsername.Text = this.dataSource.UserName ?? String.Empty;
            this.txtHost.Text = this.dataSource.HubHost ?? String.Empty;
            // The check box reflects whether the source supports auto refresh, not whether its
            // interval is non-zero.
            this.chkAutoRefresh.Active = this.dataSource.IsAutoRefreshSupported;
            this.spinAutoRefresh.Value = this.dataSource.AutoRefreshInterval;
        }

        public override bool Save()
        {
            if (!this.ValidateDataSource())
            {
                return false;
            }

            this.dataSource.Name = this.txtName.Text;
            this.dataSource.UserName = this.txtUsername.Text;
            this.dataSource.HubHost = this.txtHost.Text;
            // An unchecked box stores an interval of 0 whatever the spin button shows.
            this.dataSource.AutoRefreshInterval = this.chkAutoRefresh.Active ? this.spinAutoRefresh.ValueAsInt : 0;
            return true;
        }

        /// <summary>
        /// Checks run in order, and the first failure shows its message and returns false.
        /// </summary>
        private bool ValidateDataSource()
        {
            if (String.IsNullOrWhiteSpace(this.txtName.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheDataSourceNameIsRequired);
                return false;
            }
            if (String.IsNullOrWhiteSpace(this.txtUsername.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                return false;
            }
            // The host is trimmed and written back before the check. A host of only spaces becomes
            // empty and fails, and a host with surrounding spaces is saved trimmed.
            this.txtHost.Text = this.txtHost.Text.Trim();
            if (String.IsNullOrWhiteSpace(this.txtHost.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheHostIsRequired);
                return false;
            }
            return true;
        }

        private void OnBrowseHost(object sender, EventArgs args)
        {
            if (String.IsNullOrWhiteSpace(this.txtUsername.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                return;
            }

            UserService[] hubList;

            try
            {
                // The login is given only the user name, with a null password. A null hub response
                // leaves the list null.
                var rdmoClient = new RDMOWebApiClient(new RDMOManager.CloudManagerWrapper());
                rdmoClient.Login(this.txtUsername.Text, null, true, UIResources.lblApplication, "");
                hubList = rdmoClient.WebClient.GetHubs()?.Data;
            }
            catch (UserCancelConnectionException ex)
            {
                // A cancelled login is logged silently, and no selector opens.
                LogManager.LogSilentError(ex, true);
                return;
            }

            var window = new SelectHubDataSourceWindow(hubList);
            try
            {
                // Only Ok copies the selected hub's URL into the host box. The dialog is destroyed
                // in the finally block on both paths.
                if ((Gtk.ResponseType) window.Run() != Gtk.ResponseType.Ok)
                {
                    return;
                }
                this.txtHost.Text = window.SelectedHub.Url;
            }
            finally
            {
                window.Destroy();
            }
        }
        private void OnAutoRefreshToggle(object sender, EventArgs args)
        {
            // Only greys out the interval. Save decides by the check box.
            this.spinAutoRefresh.Sensitive = this.chkAutoRefresh.Active;
        }
    }
}
