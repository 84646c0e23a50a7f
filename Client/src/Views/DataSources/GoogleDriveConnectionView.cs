/*
 * Edits a Google Drive connection data source: the constructor loads the stored values into the
 * form, and Save checks the name and filename before writing them back. The refresh token is held
 * in a field rather than in the data source. Validating or clearing the account therefore changes
 * only that field and the status display, and the token reaches the connection only when Save
 * succeeds. SetControlStates derives the status text, button visibility and master-key sensitivity
 * from that field and the prompt box, and each handler calls it after a change.
 */
using System;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client.Views.DataSources
{
    public class GoogleDriveConnectionView : BaseDataSourceView
    {
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.Entry txtName;
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.Entry txtGoogleUsername;
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.Entry txtMasterKey;
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.Entry txtFilename;
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.Button butValidateGoogleDrive;
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.Button butClearValidation;
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.CheckButton chkAlwaysAskMasterKey;
        [Gtk.Builder.ObjectAttribute] private readonly Gtk.Label lblAccountStatus;

        private readonly GoogleDriveConnectionDataSource dataSource;
        /// <summary>
        /// Working copy of the account's refresh token. Null or empty means the account is shown as
        /// not validated.
        /// </summary>
        private string refreshToken;

        public GoogleDriveConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly) : this(dataSource, isReadOnly, BuilderHelper.CreateBuilder("Views.DataSources.GoogleDriveConnectionView"))
        {
        }
        private GoogleDriveConnectionView(BaseConnectionDataSource dataSource, bool isReadOnly, Gtk.Builder builder) : base(builder.GetObject("MainView").Handle)
        {
            builder.Autoconnect(this);

            this.dataSource = dataSource as GoogleDriveConnectionDataSource;

            // For any other data source type nothing is loaded and no control state is set.
            if (this.dataSource == null)
            {
                return;
            }

            this.LoadSettings();
            this.Translate();

            if (isReadOnly)
            {
                this.SetReadOnly();
            }
            this.SetControlStates();
        }

        public override bool Save()
        {
            if (String.IsNullOrWhiteSpace(this.txtName.Text))
            {
                UIManager.ShowValidationMessage(MsgResources.TheDataSourceNameIsRequired);
                return false;
            }
            if (String.IsNullOrWhiteSpace(this.txtFilename.Text))
            {
                UIService.ShowValidationMessage(MsgResources.TheDataSourceFilenameIsRequired);
                return false;
            }

            // Written first, so clearing the validation and then saving stores a null token. Until
            // Save runs, the stored token is untouched.
            this.dataSource.GoogleDriveConnection.RefreshToken = this.refreshToken;

            this.dataSource.Name = this.txtName.Text;
            this.dataSource.Filename = this.txtFilename.Text;
            this.dataSource.Username = this.txtGoogleUsername.Text;
            this.dataSource.PromptForMasterKeyPassword = this.chkAlwaysAskMasterKey.Active;
            // When the prompt box is checked, an empty master key password is stored instead of
            // the box's text.
            this.dataSource.MasterKeyPassword = this.chkAlwaysAskMasterKey.Active ? String.Empty : this.txtMasterKey.Text;

            return true;
        }
        private void LoadSettings()
        {
            this.refreshToken = this.dataSource.GoogleDriveConnection.RefreshToken;

            this.txtName.Text = this.dataSource.Name;
            this.txtFilename.Text = this.dataSource.Filename;
            this.txtGoogleUsername.Text = this.dataSource.Username;
            this.chkAlwaysAskMasterKey.Active = this.dataSource.PromptForMasterKeyPassword;
            this.txtMasterKey.Text = this.dataSource.MasterKeyPassword;
        }

        private void OnValidateGoogleDrive(object sender, EventArgs args)
        {
            // Whatever the validation returns becomes the token. An empty result leaves the
            // account shown as not validated.
            this.refreshToken = GoogleDriveManager.ValidateGoogleDriveAccount();
            this.SetControlStates();
        }
        private void OnClearValidation(object sender, EventArgs args)
        {
            this.refreshToken = null;
            this.SetControlStates();
        }
        private void OnAlwaysAskMasterKey(object sender, EventArgs args)
        {
            this.SetControlStates();
        }

        private void SetControlStates()
        {
            // Exactly one of the validate and clear buttons is visible. The validated status names
            // the user currently in the username box, not the stored username.
            if (String.IsNullOrEmpty(this.refreshToken))
            {
                this.lblAccountStatus.Text = MsgResources.TheAccountNotValidatedYet;
                this.butValidateGoogleDrive.Visible = true;
            }
            else
            {
                this.lblAccountStatus.Text = String.Format(MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, this.txtGoogleUsername.Text);
                this.butValidateGoogleDrive.Visible = false;
            }

            this.butClearValidation.Visible = !this.butValidateGoogleDrive.Visible;
            // The master key box is editable only while the prompt box is unchecked.
            this.txtMasterKey.Sensitive = !this.chkAlwaysAskMasterKey.Active;
        }
    }
}
