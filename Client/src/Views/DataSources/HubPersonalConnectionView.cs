/*
 * Binds a personal hub connection data source to a panel loaded from a builder file. The
 * constructor casts the source, translates and optionally locks the controls, then fills the name,
 * user and server boxes. Save validates first and writes the three boxes back to the same data
 * source only when validation passes.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.DataSources
{
    /// <summary>
    /// Settings panel for a personal hub connection, with name, user and server. The server box is
    /// saved without validation.
    /// </summary>
    public class HubPersonalConnectionView : BaseDataSourceView
    {
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtName;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtUsername;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.LinkButton lnkCreateAccount;
        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Entry txtServer;

        [Gtk.Builder.ObjectAttribute]
        private readonly Gtk.Notebook notebook;

        /// <summary>
        /// Holds the source only when it is a personal hub connection; otherwise it stays null.
        /// </summary>
        private readonly HubPersonalConnectionDataSource dataSource;


        public HubPersonalConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : this(dataSource, isReadOnly, BuilderHelper.CreateBuilder("Views.DataSources.HubPersonalConnectionView"))
        {
        }
        private HubPersonalConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly, Gtk.Builder builder) : base(builder.GetObject("MainView").Handle)
        {
            builder.Autoconnect(this);

            this.dataSource = dataSource as HubPersonalConnectionDataSource;

            // A source of any other type leaves the panel built but untranslated and unfilled.
            if (this.dataSource == null)
            {
                return;
            }

            this.Translate();

            if (isReadOnly)
            {
                this.SetReadOnly();
            }

            // The link button opens this address by itself; OnCreateAccount, connected before the
            // default handler, runs as well.
            this.lnkCreateAccount.Uri = "https://vendor.example/cloud/account/create";

            // Null values are shown as empty text and saved back as empty strings.
            this.txtName.Text = this.dataSource.Name ?? String.Empty;
            this.txtUsername.Text = this.dataSource.UserName ?? String.Empty;
            this.txtServer.Text = this.dataSource.Server ?? String.Empty;
        }

        public override bool Save()
        {
            // Validation runs before any assignment, so a rejected form leaves the data source
            // unchanged.
            if (!this.ValidateDataSource())
            {
                return false;
            }

            this.dataSource.Name = this.txtName.Text;
            this.dataSource.UserName = this.txtUsername.Text;
            this.dataSource.Server = this.txtServer.Text;

            return true;
        }

        private bool ValidateDataSource()
        {
            // Whitespace-only text fails, so a name of "  " is rejected just like an empty one.
            if (String.IsNullOrWhiteSpace(this.txtName.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheDataSourceNameIsRequired);
                return false;
            }
            // The user name gets the same whitespace check, unlike the server box.
            if (String.IsNullOrWhiteSpace(this.txtUsername.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens account creation through ActionManager, in addition to the Uri set on the link
        /// button.
        /// </summary>
        [GLib.ConnectBefore]
        private void OnCreateAccount(object sender, Gtk.ActivateLinkArgs args)
        {
            // Runs alongside the link button's own navigation to the Uri set in the constructor.
            ActionManager.CreateRDMOAccount();
        }
    }
}
