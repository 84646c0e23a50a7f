/*
 * Edits the Keeper email and password kept in the user settings, in a modal dialog loaded from a
 * builder UI definition. The constructor binds the builder fields, attaches strength and
 * visibility helpers to the password entry and fills both entries, showing null settings as empty
 * text. OnOk checks the pair, stores the email as the Keeper username together with the password,
 * saves the settings and answers Ok.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    public class KeeperMyAccountSettingsWindow : BaseModalDialog
    {
        #region Controls

        [Builder.Object] private readonly Entry txtEmail;
        [Builder.Object] private readonly Entry txtPassword;

        #endregion

        #region Constructors

        public KeeperMyAccountSettingsWindow()
            : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.KeeperMyAccountSettingsWindow"))
        {
        }

        private KeeperMyAccountSettingsWindow(Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // The helpers are not kept in fields; both attach to txtPassword, which Autoconnect
            // bound just before.
            new PasswordStrengthEntry(builder.GetRawObject("txtPasswordStrength"), txtPassword);
            new PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), txtPassword);

            txtEmail.Text = DataSourceManager.UserSettings.KeeperUsername ?? String.Empty;
            txtPassword.Text = DataSourceManager.UserSettings.KeeperPassword ?? String.Empty;
        }
        #endregion

        #region Events

        private void OnClear(object sender, EventArgs args)
        {
            txtEmail.Text = txtPassword.Text = String.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Leaving both entries empty saves empty credentials. Filling only one is refused: an
            // email with no password shows the password error, and the username message is used
            // when the email is missing.
            if (!String.IsNullOrEmpty(txtEmail.Text) || !String.IsNullOrEmpty(txtPassword.Text))
            {
                if (String.IsNullOrEmpty(txtEmail.Text))
                {
                    UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired);
                    return;
                }

                if (String.IsNullOrEmpty(txtPassword.Text))
                {
                    UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                    return;
                }
            }

            DataSourceManager.UserSettings.KeeperUsername = txtEmail.Text;
            DataSourceManager.UserSettings.KeeperPassword = txtPassword.Text;

            DataSourceManager.SaveUserSettings();

            Respond(ResponseType.Ok);
            Hide();
        }

        #endregion
    }
}
