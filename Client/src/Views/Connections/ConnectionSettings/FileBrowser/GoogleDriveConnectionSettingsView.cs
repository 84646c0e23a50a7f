/*
 * Lets a user edit a connection's Google Drive settings on a GTK notebook page built from a
 * Builder definition. The constructor copies the connection's stored values into the widgets and
 * keeps the stored refresh token in a field. The event handlers change that token or the local
 * path, and each one ends by calling SetControlStates to refresh labels, visibility and
 * sensitivity. Save writes the widget values and the token back to the connection; the "use my
 * account settings" option is off whenever policy disables it.
 */
using Client.Helpers;
using Client.Interfaces;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;
using System;

namespace Client.Views.Connections.ConnectionSettings.FileBrowser
{
    [EditorForTypeDescriptor(typeof(GoogleDriveConnectionTypeDescriptor))]
    public class GoogleDriveConnectionSettingsView : Notebook, ISettingPage
    {
        #region Builder Widget

        [Builder.Object] private readonly Label lblAccountStatus;
        [Builder.Object] private readonly Label lblAccountStatusDescription;
        [Builder.Object] private readonly Entry txtGoogleUsername;
        [Builder.Object] private readonly CheckButton chkUseMyAccountSettings;
        [Builder.Object] private readonly CheckButton chkShowFilesInTreeView;
        [Builder.Object] private readonly Button butValidateGoogleDrive;
        [Builder.Object] private readonly Button butClearValidation;
        [Builder.Object] private readonly Entry txtLocalPath;
        [Builder.Object] private readonly CheckButton chkShowLocalFiles;

        #endregion

        private readonly Connection connection;
        private RemoteDesktopManager.GoogleDrive.GoogleDriveClient client = null;
        private string refreshToken;


        public GoogleDriveConnectionSettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder("Views.Connections.ConnectionSettings.FileBrowser.GoogleDriveConnectionSettingsView"))
        {
        }

        /// <summary>
        /// Autoconnect has to run before LoadSettings and SetControlStates, because it fills the
        /// Builder.Object fields those methods read. The connection is also stored before
        /// LoadSettings reads it.
        /// </summary>
        private GoogleDriveConnectionSettingsView(Connection connection, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            this.connection = connection;

            LoadSettings();
            SetControlStates();
        }

        /// <summary>
        /// Always returns true. Choosing account settings blanks the per-connection username and
        /// token, so a validated token is not kept alongside them.
        /// </summary>
        public bool Save()
        {
            connection.GoogleDrive.UseMyAccountSettings = chkUseMyAccountSettings.Active && !PolicyManager.Policy.DisableMyAccountSettings;

            if (connection.GoogleDrive.UseMyAccountSettings)
            {
                connection.GoogleDrive.UserName = string.Empty;
                connection.GoogleDrive.RefreshToken = string.Empty;
            }
            else
            {
                connection.GoogleDrive.UserName = txtGoogleUsername.Text;
                connection.GoogleDrive.RefreshToken = refreshToken;
            }

            connection.GoogleDrive.ShowLocalFiles = chkShowLocalFiles.Active;
            connection.GoogleDrive.LocalPath = txtLocalPath.Text;
            connection.GoogleDrive.ShowFilesInTreeView = chkShowFilesInTreeView.Active;
            // Once any save has run, the connection no longer counts as a first save.
            connection.GoogleDrive.FirstSave = false;

            return true;
        }

        /// <summary>
        /// The token goes into a field and not into a widget, so it carries through to Save
        /// unchanged unless validate or clear replaces it.
        /// </summary>
        private void LoadSettings()
        {
            chkUseMyAccountSettings.Active = connection.GoogleDrive.UseMyAccountSettings && !PolicyManager.Policy.DisableMyAccountSettings;

            // When the connection uses the credential repository, the username box is left as the
            // Builder created it.
            if (!connection.GoogleDrive.UseCredentialRepository)
            {
                txtGoogleUsername.Text = connection.GoogleDrive.UserName;
            }
            chkShowFilesInTreeView.Active = connection.GoogleDrive.ShowFilesInTreeView;
            chkShowLocalFiles.Active = connection.GoogleDrive.ShowLocalFiles;
            txtLocalPath.Text = connection.GoogleDrive.LocalPath;
            refreshToken = connection.GoogleDrive.RefreshToken;
        }

        private void OnBrowse(object sender, EventArgs args)
        {
            FileChooserDialog fileDialog = new FileChooserDialog(string.Empty, UIManager.GetCurrentModalWindow(), FileChooserAction.SelectFolder, UIResources.lblCancel, ResponseType.Cancel, UIResources.lblOpen, ResponseType.Ok);
            fileDialog.SetCurrentFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            // The path is updated only when OK is pressed with a non-blank folder name. Cancelling
            // or closing the dialog leaves the old path in place.
            if (fileDialog.Run() == (int)ResponseType.Ok && !string.IsNullOrWhiteSpace(fileDialog.Filename))
            {
                txtLocalPath.Text = fileDialog.Filename;
            }
            // Destroy runs on every exit from the dialog, so it is never left open after Run
            // returns.
            fileDialog.Destroy();

            SetControlStates();
        }

        private void OnShowLocalFiles(object sender, EventArgs args)
        {
            SetControlStates();
        }

        private void OnValidateGoogleDrive(object sender, EventArgs args)
        {
            // The returned value replaces the token as it stands. If it is null or empty, the page
            // goes back to its not-validated state.
            refreshToken = GoogleDriveManager.ValidateGoogleDriveAccount();
            SetControlStates();
        }

        private void OnClearValidation(object sender, EventArgs args)
        {
            // Save will then store null as the token unless account settings are chosen.
            refreshToken = null;
            SetControlStates();
        }

        private void OnUseMyAccountSettings(object sender, EventArgs args)
        {
            SetControlStates();
        }

        /// <summary>
        /// The token decides most of the state. With no token, the page shows "not validated" and
        /// the validate button. With a token, it shows the validated message with the username and
        /// the clear button.
        /// </summary>
        private void SetControlStates()
        {
            if (string.IsNullOrEmpty(refreshToken))
            {
                lblAccountStatusDescription.Text = MsgResources.TheAccountNotValidatedYet;
                butValidateGoogleDrive.Visible = true;
            }
            else
            {
                lblAccountStatusDescription.Text = string.Format(MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, txtGoogleUsername.Text);
                butValidateGoogleDrive.Visible = false;
            }

            butClearValidation.Visible = !butValidateGoogleDrive.Visible;

            chkUseMyAccountSettings.Visible = !PolicyManager.Policy.DisableMyAccountSettings;
            // A validated token locks the account-settings option off. For example, a token of
            // "abc" with the box checked makes the box unchecked and insensitive, so the token is
            // not blanked on save.
            chkUseMyAccountSettings.Sensitive = string.IsNullOrEmpty(refreshToken);
            if (!chkUseMyAccountSettings.Sensitive)
            {
                chkUseMyAccountSettings.Active = false;
            }

            // The username cannot be edited while a token exists, so the validated message keeps
            // naming the account that was validated.
            txtGoogleUsername.Sensitive = !chkUseMyAccountSettings.Active && string.IsNullOrEmpty(refreshToken);
            lblAccountStatus.Sensitive = !chkUseMyAccountSettings.Active;
            lblAccountStatusDescription.Sensitive = !chkUseMyAccountSettings.Active;
            butClearValidation.Sensitive = !chkUseMyAccountSettings.Active;
            butValidateGoogleDrive.Sensitive = !chkUseMyAccountSettings.Active;
        }
    }
}
