/*
 * Edits the stored DPS username and password in a modal dialog loaded from a builder UI
 * definition. The constructor binds the builder fields, attaches password-strength and visibility
 * helpers to the password entry, then fills both entries from the shared user settings, showing
 * null values as empty text. OnOk checks the pair, writes it back, saves the settings and answers
 * Ok. OnClear only empties the entries, so nothing is stored until Ok.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    public class DPSMyAccountSettingsWindow : BaseModalDialog
    {
        #region Controls

        [Builder.Object] private readonly Entry txtUsername;
        [Builder.Object] private readonly Entry txtPassword;

        #endregion

        #region Constructors

        public DPSMyAccountSettingsWindow()
            : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.DPSMyAccountSettingsWindow"))
        {
        }

        private DPSMyAccountSettingsWindow(Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            // Autoconnect must run first: it fills the readonly entry fields that every later line
            // reads and connects the UI's signal handlers.
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            // Neither helper is kept in a field; each works on txtPassword, which must already be
            // bound.
            new PasswordStrengthEntry(builder.GetRawObject("txtPasswordStrength"), txtPassword);
            new PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), txtPassword);

            txtUsername.Text = DataSourceManager.UserSettings.DPSUsername ?? String.Empty;
            txtPassword.Text = DataSourceManager.UserSettings.DPSPassword ?? String.Empty;
        }
        #endregion

        #region Events

        private void OnClear(object sender, EventArgs args)
        {
            txtUsername.Text = txtPassword.Text = String.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            // Two empty entries pass and save empty credentials, but a half-filled pair is
            // refused: a username with no password shows the password error and saves nothing.
            if (!String.IsNullOrEmpty(txtUsername.Text) || !String.IsNullOrEmpty(txtPassword.Text))
            {
                if (String.IsNullOrEmpty(txtUsername.Text))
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

            DataSourceManager.UserSettings.DPSUsername = txtUsername.Text;
            DataSourceManager.UserSettings.DPSPassword = txtPassword.Text;

            DataSourceManager.SaveUserSettings();

            Respond(ResponseType.Ok);
            Hide();
        }

        #endregion
    }
}
