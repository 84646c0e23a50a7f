/*
 * Edits the OnePassword username, password and secret key kept in the user settings. Three private
 * properties map straight onto the entry texts, so reading or setting them reads or writes the
 * widgets. The constructor fills the entries from the settings, and two buttons can fill the
 * password or the secret key from the password generator. OnOk requires all three values before
 * saving them and answering Ok.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    public class OnePasswordMyAccountSettingWindow : BaseModalDialog
    {

        #region Controls

        [Builder.Object] private readonly Entry txtUsername;
        [Builder.Object] private readonly Entry txtPassword;
        [Builder.Object] private readonly Entry txtSecretKey;

        #endregion
        #region Properties

        /// <summary>
        /// These wrappers read the builder fields, so they work only after Autoconnect has run in
        /// the constructor.
        /// </summary>
        private string Username
        {
            get => txtUsername.Text;
            set => txtUsername.Text = value;
        }

        private string Password
        {
            get => txtPassword.Text;
            set => txtPassword.Text = value;
        }

        private string SecretKey
        {
            get => txtSecretKey.Text;
            set => txtSecretKey.Text = value;
        }

        #endregion

        #region Constructors

        public OnePasswordMyAccountSettingWindow()
            : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.OnePasswordMyAccountSettingWindow"))
        {
        }

        private OnePasswordMyAccountSettingWindow(Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // Stored values may be null; they become empty text, which OnOk's checks treat as
            // missing.
            Username = DataSourceManager.UserSettings.OnePasswordUsername ?? String.Empty;
            Password = DataSourceManager.UserSettings.OnePasswordPassword ?? String.Empty;
            SecretKey = DataSourceManager.UserSettings.OnePasswordSecretKey ?? String.Empty;
        }

        #endregion

        #region Events

        private void OnPasswordGenerator(object sender, EventArgs args)
        {
            // A null or empty result leaves the current password untouched.
            string password = UIManager.ShowPasswordGenerator(true);
            if (!String.IsNullOrEmpty(password))
            {
                txtPassword.Text = password;
            }
        }

        private void OnSecretKeyGenerator(object sender, EventArgs args)
        {
            // The same generator fills the secret key, and again only a non-empty result replaces
            // the text.
            string secretKey = UIManager.ShowPasswordGenerator(true);
            if (!String.IsNullOrEmpty(secretKey))
            {
                txtSecretKey.Text = secretKey;
            }
        }

        private void OnClear(object sender, EventArgs args)
        {
            // Only the entries are emptied here; the stored settings change only through OnOk.
            txtUsername.Text = txtPassword.Text = txtSecretKey.Text = String.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Unlike the other account dialogs, empty values are never accepted. The checks run in
            // the order username, password, secret key and stop at the first missing value.
            if (String.IsNullOrEmpty(Username))
            {
                UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                return;
            }

            if (String.IsNullOrEmpty(Password))
            {
                UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                return;
            }

            if (String.IsNullOrEmpty(SecretKey))
            {
                UIManager.ShowErrorMessage(MsgResources.SecretKeyIsRequired);
                return;
            }

            DataSourceManager.UserSettings.OnePasswordUsername = Username;
            DataSourceManager.UserSettings.OnePasswordPassword = Password;
            DataSourceManager.UserSettings.OnePasswordSecretKey = SecretKey;
            DataSourceManager.SaveUserSettings();

            Respond(ResponseType.Ok);
            Hide();
        }

        #endregion
    }
}
