/*
 * Edits the CyberArk credentials in the user settings: username, password, whether an RSA SecurID
 * code is appended to the password, and which RSA SecurID connection supplies that code. The
 * constructor adds masking and strength widgets to the password entry, loads the stored values and
 * lists eligible connections in a combo. The RSASecurIDConnection property reads the combo's
 * choice, which OnOk validates and saves. The toggle handler enables the combo only while
 * appending is checked.
 */
using System;
using System.Linq;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
	public class CyberArkMyAccountSettingsWindow : BaseModalDialog
	{
		/// <summary>
		/// Column indices of storeRSASecurID: the connection name shown and the Connection object
		/// itself.
		/// </summary>
		private const int COMBOBOX_COLUMN_NAME = 0;
		
        private const int COMBOBOX_COLUMN_VALUE = 1;
		
        [Builder.ObjectAttribute]
		private readonly Entry txtUsername;
		
        [Builder.ObjectAttribute]
		private readonly Entry txtPassword;
		
        [Builder.ObjectAttribute]
		private readonly CheckButton chkAppendRSACodeToPassword;
		
        [Builder.ObjectAttribute]
		private readonly ComboBox cbRSASecurID;
		
        [Builder.ObjectAttribute]
		private readonly ListStore storeRSASecurID;
		
        public CyberArkMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.CyberArkMyAccountSettingsWindow"))
		{
		}

		private CyberArkMyAccountSettingsWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
			BuilderHelper.Translate(this);
			new PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), new Entry[] { this.txtPassword });
			new PasswordStrengthEntry(builder.GetRawObject("txtPasswordStrength"), this.txtPassword);
			this.txtUsername.Text = DataSourceService.UserSettings.CyberArkUsername;
			this.txtPassword.Text = DataSourceService.UserSettings.CyberArkPassword;
			this.chkAppendRSACodeToPassword.Active = DataSourceService.UserSettings.CyberArkAppendRSASecurIDCodeToPassword;
            // Only RSA SecurID connections whose credentials resolve from the local data source
            // are offered. A row becomes active when its ID text equals the stored connection ID,
            // so a stored ID with no matching connection leaves the combo unselected.
            foreach (Connection connection in ConnectionManager.Connections.Where(conn => conn.ConnectionType == ConnectionType.RSASecurID && conn.Credentials.CredentialType == CredentialResolverConnectionType.LocalDatasource))
            {
                TreeIter iter = this.storeRSASecurID.AppendValues(new object[] { connection.Name, connection });
                if (connection.ID.ToString() == DataSourceService.UserSettings.CyberArkRSASecurIDConnectionID)
                {
                    this.cbRSASecurID.SetActiveIter(iter);
                }
            }			
		}

		private Connection RSASecurIDConnection
		{
			get
			{
				TreeIter iter;
				// Returns the Connection in the value column of the active row, or null when no
				// row is active, as after OnClear sets Active to -1.
				return this.cbRSASecurID.GetActiveIter(out iter) ? this.storeRSASecurID.GetValue(iter, COMBOBOX_COLUMN_VALUE) as Connection : null;
			}
		}

		private void OnOk(object sender, EventArgs args)
		{
            // Validation runs when a username or password is entered, or when appending is on with
            // no connection chosen. Empty fields with appending off save empty credentials. The
            // checks run in order (username, password, connection), and the first failure returns
            // without saving. For example, empty fields with appending on and no connection report
            // the missing username first.
            if (!string.IsNullOrEmpty(this.txtUsername.Text) || !string.IsNullOrEmpty(this.txtPassword.Text) || this.chkAppendRSACodeToPassword.Active && this.RSASecurIDConnection == null)
            {
                if (string.IsNullOrEmpty(this.txtUsername.Text))
                {
                    UIService.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.txtPassword.Text))
                    {
                        UIService.ShowValidationMessage(MsgResources.ThePasswordIsRequired);
                        return;
                    }
                    else
                    {
                        if (this.chkAppendRSACodeToPassword.Active && this.RSASecurIDConnection == null)
                        {
                            UIService.ShowValidationMessage(MsgResources.TheRSASecurIDCredentialIsRequired);
                            return;
                        }
                    }
                }
            }			
			DataSourceService.UserSettings.CyberArkUsername = this.txtUsername.Text;
			DataSourceService.UserSettings.CyberArkPassword = this.txtPassword.Text;
			DataSourceService.UserSettings.CyberArkAppendRSASecurIDCodeToPassword = this.chkAppendRSACodeToPassword.Active;
			// The connection ID is stored only while appending is on; turning appending off clears
			// any saved ID.
			if (this.chkAppendRSACodeToPassword.Active)
			{
				DataSourceService.UserSettings.CyberArkRSASecurIDConnectionID = (this.RSASecurIDConnection == null) ? string.Empty : this.RSASecurIDConnection.ID.ToString();
			}
			else
			{
				DataSourceService.UserSettings.CyberArkRSASecurIDConnectionID = string.Empty;
			}
			DataSourceService.SaveUserSettings();
			this.Respond(ResponseType.Ok);
		}

		private void OnClear(object sender, EventArgs args)
		{
			this.txtUsername.Text = string.Empty;
			this.txtPassword.Text = string.Empty;
			this.chkAppendRSACodeToPassword.Active = false;
			this.cbRSASecurID.Active = -1;
		}

		private void OnAppendRSASecurIDToggle(object sender, EventArgs args)
		{
			this.cbRSASecurID.Sensitive = this.chkAppendRSACodeToPassword.Active;
		}
	}
}
