/*
 * A dialog for online backup settings: it handles account login and logout, lets the user pick a
 * cloud backup data source name, and saves that name on the current data source. SetControlStates
 * recomputes visibility, sensitivity and the status icons from RDMOManager and the name entry. It
 * runs at construction and after each action that can change login state or the name. OnOk writes
 * the name back, gives the local backup type a default if it has none, and saves the options.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;
using System;
using BuilderHelper = Client.Helpers.BuilderHelper;

namespace Client.Windows
{
    public class RDMOBackupSubscriptionWindow : BaseModalDialog
    {
        #pragma warning disable CS0649, CS0169
        #pragma warning disable CS8618
        [Builder.Object] private readonly Button butLogout;
        [Builder.Object] private readonly Button butLogin;
        [Builder.Object] private readonly LinkButton lnkCreateAccount;
        [Builder.Object] private readonly Label lblAccount;
        [Builder.Object] private readonly Image imgCloudCheck;
        [Builder.Object] private readonly Entry txtBackupName;
        [Builder.Object] private readonly Button butSelectBackupName;
        [Builder.Object] private readonly Image imgSettingsCheck;
        #pragma warning restore CS8618
        #pragma warning restore CS0649, CS0169

        public RDMOBackupSubscriptionWindow() : this(BuilderHelper.CreateBuilder("Windows.RDMOBackupSubscriptionWindow"))
        {

        }

        private RDMOBackupSubscriptionWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            lnkCreateAccount.Uri = "https://accounts.example/cloud/account/create";
            // Starts from the name currently stored on the data source, which may be empty.
            txtBackupName.Text = ConnectionManager.DataSource.OnlineBackupDataSourceName;
            SetControlStates();
        }

        private void SetControlStates()
        {
            // Login and create-account show only while logged out, and logout shows in exactly the
            // opposite case.
            butLogin.Visible = lnkCreateAccount.Visible = !RDMOManager.IsLogged;
            butLogout.Visible = !butLogin.Visible;
            lblAccount.Visible = RDMOManager.IsLogged;
            lblAccount.Text = RDMOManager.LoggedUserName ?? string.Empty;

            imgCloudCheck.Pixbuf = RDMOManager.IsLogged ? ImageResources.StatusSuccessSmall : ImageResources.StatusFailSmall;
            // Choosing a name requires a login and a backup state that is not expired.
            butSelectBackupName.Sensitive = RDMOManager.IsLogged && !BackupManager.IsExpired;
            // The settings icon shows success for any non-empty name; the text itself is not
            // checked.
            imgSettingsCheck.Pixbuf = !string.IsNullOrEmpty(txtBackupName.Text) ? ImageResources.StatusSuccessSmall : ImageResources.StatusFailSmall;
        }

        private void OnLogin(object sender, EventArgs args)
        {
            // A failed or cancelled login leaves the controls as they were.
            if (!RDMOManager.Login(true))
            {
                return;
            }
            SetControlStates();
        }

        private void OnLogout(object sender, EventArgs args)
        {
            RDMOManager.Logout(true);
            SetControlStates();
        }

        private void OnSelectName(object sender, EventArgs args)
        {
            // If loading the data sources fails or the user does not press OK, the name is left
            // unchanged; the finally block destroys the picker on every path.
            var dlg = new Select.SelectRDMOBackupDataSourceWindow();
            try
            {
                if (!dlg.LoadDataSources() || dlg.Run() != (int)ResponseType.Ok)
                {
                    return;
                }
                txtBackupName.Text = dlg.SelectedDataSource;
            }
            finally
            {
                dlg.Destroy();
            }
            SetControlStates();
        }

        /// <summary>
        /// ConnectBefore runs this handler ahead of the link button's default handler for the
        /// signal.
        /// </summary>
        [GLib.ConnectBefore]
        private void OnCreateAccount(object sender, ActivateLinkArgs args)
        {
            ActionManager.CreateRDMOAccount();
        }

        private void OnOk(object sender, EventArgs args)
        {
            // The entry text is stored even when empty, which clears the online backup name.
            ConnectionManager.DataSource.OnlineBackupDataSourceName = txtBackupName.Text;

            // If local backup type is not defined we make it the same as the cloud backup
            if (!string.IsNullOrEmpty(ConnectionManager.DataSource.OnlineBackupDataSourceName) && ConnectionManager.DataSource.BackupConnectionType == BackupConnectionType.None)
            {
                ConnectionManager.DataSource.BackupConnectionType = BackupManager.OnlineBackupDescriptor.BackupConnectionType;
            }

            // Options are saved before responding, so the caller sees OK only after the change is
            // persisted.
            OptionManager.SaveOptions(false);
            Respond(ResponseType.Ok);
            Hide();
        }
    }
}
