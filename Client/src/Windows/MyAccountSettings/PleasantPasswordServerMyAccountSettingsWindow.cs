/*
 * Edits the Pleasant Password Server address, port, username and password, either for the user
 * settings alone or on behalf of a given credentials connection. With a connection, its two flags
 * decide for each group whether the host fields and the account fields show and edit the user
 * settings or show the connection's own values disabled. OnOk writes back only the groups that use
 * the user settings and saves only when at least one of them did. OnValueChange enables Ok only
 * for accepted combinations of filled fields.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
    public class PleasantPasswordServerMyAccountSettingsWindow : BaseModalDialog
    {
        #region Controls

        [Builder.Object] private readonly Entry txtServiceUrl;
        [Builder.Object] private readonly SpinButton spinPort;
        [Builder.Object] private readonly Entry txtUsername;
        [Builder.Object] private readonly Entry txtPassword;

        [Builder.Object] private readonly Button butClear;
        [Builder.Object] private readonly Button butOk;

        [Builder.Object] private readonly SizeGroup sgHost;
        [Builder.Object] private readonly SizeGroup sgAccount;

        #endregion

      

        /// <summary>
        /// Null means the dialog edits the user settings with no connection, and both flags then
        /// count as true.
        /// </summary>
        private readonly CredentialsConnection connection;

        #region Contructors

        public PleasantPasswordServerMyAccountSettingsWindow(CredentialsConnection connection) :
            this(connection, BuilderHelper.CreateBuilder("Windows.MyAccountSettings.PleasantPasswordServerMyAccountSettingsWindow"))
        {
        }

        private PleasantPasswordServerMyAccountSettingsWindow(CredentialsConnection connection, Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            new PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), txtPassword);

            butClear.Sensitive = connection == null;

            // A size group's widgets are enabled only when that group comes from the user
            // settings; with no connection both groups are enabled.
            sgHost.Widgets.ForEach(widget =>
            {
                widget.Sensitive = connection?.UseMyAccountSettingsForHost ?? true;
            });

            if (connection?.UseMyAccountSettingsForHost ?? true)
            {
                txtServiceUrl.Text = DataSourceService.UserSettings.PleasantPasswordServerWebUrl;
                // The stored port is a decimal and is cast to int for the spin button.
                spinPort.Value = (int)DataSourceService.UserSettings.PleasantPasswordServerPort;
            }
            else
            {
                // This branch runs only with a connection, since a null one makes the condition
                // above true.
                txtServiceUrl.Text = connection.PleasantPasswordServerWebUrl;
                spinPort.Value = (int)connection.PleasantPasswordServerPort;
            }

            sgAccount.Widgets.ForEach(widget =>
            {
                widget.Sensitive = connection?.UseMyAccountSettings ?? true;
            });

            if (connection?.UseMyAccountSettings ?? true)
            {
                txtUsername.Text = DataSourceService.UserSettings.PleasantPasswordServerUserName;
                txtPassword.Text = DataSourceService.UserSettings.PleasantPasswordServerPassword;
            }
            else
            {
                txtUsername.Text = connection.PleasantPasswordServerUserName;
                txtPassword.Text = connection.PleasantPasswordServerPassword;
            }
        }

        #endregion

        #region Events

        private void OnBrowse(object sender, EventArgs args)
        {
            if (String.IsNullOrEmpty(txtServiceUrl.Text))
            {
                UIService.ShowErrorMessage(MsgResources.TheServerUrlIsRequired);
                return;
            }

            // A temporary connection carries just the typed URL and port for the reader; nothing
            // here is saved.
            CredentialsConnection credConnection = new CredentialsConnection();
            credConnection.PleasantPasswordServerWebUrl = txtServiceUrl.Text;
            credConnection.PleasantPasswordServerPort = (decimal)spinPort.Value;

            using (var pleasantReader = new PleasantPasswordServerReader(credConnection))
            {
                // A missing or empty Uri ends the handler without any message.
                if (pleasantReader.Uri == null ||
                    String.IsNullOrEmpty(pleasantReader.Uri.ToString()))
                {
                    return;
                }
                WebBrowserService.OpenBrowser(pleasantReader.Uri.ToString());
            }
        }

        private void OnClear(object sender, EventArgs args)
        {
            txtServiceUrl.Text = String.Empty;
            // The port is reset to 10001 rather than to zero.
            spinPort.Value = 10001;
            txtUsername.Text = String.Empty;
            txtPassword.Text = String.Empty;
        }

        private void OnOk(object sender, EventArgs args)
        {
            if ((connection == null) || connection.UseMyAccountSettingsForHost)
            {
                DataSourceService.UserSettings.PleasantPasswordServerWebUrl = txtServiceUrl.Text;
                DataSourceService.UserSettings.PleasantPasswordServerPort = (decimal)spinPort.Value;
            }

            if ((connection == null) || connection.UseMyAccountSettings)
            {
                DataSourceService.UserSettings.PleasantPasswordServerUserName = txtUsername.Text;
                DataSourceService.UserSettings.PleasantPasswordServerPassword = txtPassword.Text;
            }

            // Saving is skipped when a connection uses neither flag, because nothing was written
            // to the settings then.
            if ((connection == null) || connection.UseMyAccountSettings || connection.UseMyAccountSettingsForHost)
            {
                DataSourceService.SaveUserSettings();
            }
        }

        private void OnValueChange(object sender, EventArgs args)
        {
            // Ok is enabled when username, password and URL are all set. Without a connection it
            // is also enabled when username and password are both empty or both set, or when a URL
            // is given: a URL with only a username still enables Ok, while only a username and no
            // URL disables it.
            butOk.Sensitive = (!String.IsNullOrEmpty(txtUsername.Text) && !String.IsNullOrEmpty(txtPassword.Text) && !String.IsNullOrEmpty(txtServiceUrl.Text)) ||
                              ((connection == null) &&
                              ((String.IsNullOrEmpty(txtUsername.Text) == String.IsNullOrEmpty(txtPassword.Text)) || !String.IsNullOrEmpty(txtServiceUrl.Text)));
        }

        #endregion
    }
}
