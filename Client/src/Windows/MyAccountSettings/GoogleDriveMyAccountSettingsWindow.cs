/*
 * Holds a Google Drive username and a refresh token for the user settings. The token is loaded
 * from the settings, replaced by GoogleDriveManager.ValidateGoogleDriveAccount when the validate
 * button is pressed, or emptied by OnClear. The username entry is the only visible input. After
 * each of these changes SetControlStates recomputes the status text and which controls are
 * enabled, so the token field is the state these handlers share. OnOk writes the username and
 * token back and saves the settings.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    public class GoogleDriveMyAccountSettingsWindow : BaseModalDialog
    {
        #region Controls

        [Builder.Object] private readonly Entry txtGoogleUsername;
        [Builder.Object] private readonly Label lblAccountStatusDescription;
        [Builder.Object] private readonly Button butValidateGoogleDrive;

        #endregion

        #region Properties

        /// <summary>
        /// Null or empty means not validated; any other value locks the username entry.
        /// </summary>
        private string refreshToken;

        #endregion

        #region Constructors

        public GoogleDriveMyAccountSettingsWindow()
            : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.GoogleDriveMyAccountSettingsWindow"))
        {
        }

        private GoogleDriveMyAccountSettingsWindow(Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);
            LoadSettings();    
        }

        #endregion

        #region Functions

        private void LoadSettings()
        {
            txtGoogleUsername.Text = DataSourceManager.UserSettings.GoogleDriveUsername;
            // The token must be read before SetControlStates, which chooses the status text from
            // it.
            refreshToken = DataSourceManager.UserSettings.GoogleDriveRefreshToken;
            SetControlStates();

        }

        private void ValidateGoogleAccount()
        {
            // Whatever the manager returns replaces the token, so an empty result puts the dialog
            // back into the not-validated state.
            refreshToken = GoogleDriveManager.ValidateGoogleDriveAccount();
            SetControlStates();
        }

        #endregion

        #region Events

        private void OnClear(object sender, EventArgs args)
        {
            txtGoogleUsername.Text = string.Empty;
            // Emptying the token also re-enables the username entry through SetControlStates.
            refreshToken = string.Empty;
            SetControlStates();
        }

        private void OnOk(object sender, EventArgs args)
        {
            DataSourceManager.UserSettings.GoogleDriveUsername = txtGoogleUsername.Text;
            DataSourceManager.UserSettings.GoogleDriveRefreshToken = refreshToken;
            DataSourceManager.SaveUserSettings();
        }

        private void OnValidateGoogleDrive(object sender, EventArgs args)
        {
            ValidateGoogleAccount();
        }

        private void OnGoogleUsernameChanged(object sender, EventArgs args)
        {
            SetControlStates();
        }

        #endregion

        #region Functions

        private void SetControlStates()
        {

            // When validated, the username appears inside the status message and the entry becomes
            // insensitive, so the name cannot change while a token is held.
            if (String.IsNullOrEmpty(refreshToken))
            {
                lblAccountStatusDescription.Text = MsgResources.TheAccountNotValidatedYet;
                txtGoogleUsername.Sensitive = true;

            }
            else
            {
                lblAccountStatusDescription.Text =
                    String.Format(MsgResources.TheAccountHasBeenValidatedShouldWorkProperly, txtGoogleUsername.Text);
                txtGoogleUsername.Sensitive = false;
            }

            // Validation is offered only for a username with visible characters; whitespace-only
            // text such as "  " disables the button.
            butValidateGoogleDrive.Sensitive = !String.IsNullOrWhiteSpace(txtGoogleUsername.Text);
        }

        #endregion

    }
}
