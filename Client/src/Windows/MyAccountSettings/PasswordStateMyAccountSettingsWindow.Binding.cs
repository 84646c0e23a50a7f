using System;
using System.Linq;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    /// <summary>
    /// Binds the window: the credential modes, the credential entries of the data source and the
    /// stored Passwordstate settings.
    /// </summary>
    public partial class PasswordStateMyAccountSettingsWindow
    {
        #region Constructors

        private PasswordStateMyAccountSettingsWindow(Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            new PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), txtPassword);

            // Credential entries of the data source can be linked; the stored ID preselects one.
            foreach (Connection connection in ConnectionManager.Connections.Where(conn => conn.ConnectionType == ConnectionType.Credential))
            {
                TreeIter itr = storeCredential.AppendValues(connection.Name, connection);
                if (connection.ID.ToString() == DataSourceManager.UserSettings.PasswordstateCredentialID)
                {
                    cbCredential.SetActiveIter(itr);
                }
            }

            txtUsername.Text = DataSourceManager.UserSettings.PasswordstateUsername ?? String.Empty;
            txtDomain.Text = DataSourceManager.UserSettings.PasswordstateDomain ?? String.Empty;
            txtPassword.Text = DataSourceManager.UserSettings.PasswordstatePassword ?? String.Empty;
            EnumHelper.PopulateLocalized<CredentialMode>(cbCredentialsMode, mode => mode == DataSourceManager.UserSettings.PasswordstateCredentialMode, null);
        }

        #endregion

        #region Events

        /// <summary>
        /// Shows the manual fields (sgCustom) or the linked credential (sgLinked) for the mode.
        /// </summary>
        private void OnCredentialsModeChanged(object sender, EventArgs args)
        {
            bool linked = cbCredentialsMode.GetActiveIter(out TreeIter itr) && (CredentialMode)storeCredentialsMode.GetValue(itr, COMBO_BOX_VALUE) == CredentialMode.Linked;

            foreach (Widget widget in sgCustom.Widgets)
            {
                widget.Visible = !linked;
            }

            foreach (Widget widget in sgLinked.Widgets)
            {
                widget.Visible = linked;
            }
        }

        #endregion
    }
}
