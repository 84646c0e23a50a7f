/*
 * Edits the Bitwarden email and password kept in the shared user settings. The constructor fills
 * the entries, showing null stored values as empty, and adds a masking toggle to the password
 * entry. The generator and clear handlers change only the entries. OnOk validates them, writes
 * both back, saves, responds Ok and hides the dialog.
 */
using System;
using Client.Helpers;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Gtk;

namespace Client.Windows.MyAccountSettings
{
	public class BitWardenMyAccountSettingsWindow : BaseModalDialog
	{
		[Builder.ObjectAttribute]
		private readonly Entry txtEmail;

		[Builder.ObjectAttribute]
		private readonly Entry txtPassword;

		public BitWardenMyAccountSettingsWindow() : this(BuilderHelper.CreateBuilder("Windows.MyAccountSettings.BitWardenMyAccountSettingsWindow"))
		{
		}

		private BitWardenMyAccountSettingsWindow(Builder builder) : base(builder.GetObject("MainWidget").Handle)
		{
			builder.Autoconnect(this);
			BuilderHelper.Translate(this);
			new PasswordVisibilityButton(builder.GetRawObject("butPasswordVisibility"), new Entry[] { this.txtPassword });
			this.txtEmail.Text = DataSourceManager.UserSettings.BitwardenUsername ?? string.Empty;
			this.txtPassword.Text = DataSourceManager.UserSettings.BitwardenPassword ?? string.Empty;
		}

		private void OnPasswordGenerator(object sender, EventArgs args)
		{
			string password = UIManager.ShowPasswordGenerator(true, null);
			// A null or empty result from the generator keeps the current password.
			if (!string.IsNullOrEmpty(password))
			{
				this.txtPassword.Text = password;
			}
		}

		private void OnClear(object sender, EventArgs args)
		{
			this.txtEmail.Text = this.txtPassword.Text = string.Empty;
		}

		private void OnOk(object sender, EventArgs args)
		{
			// Both fields empty is accepted and saves empty credentials, which is how OnClear
			// followed by OK removes them. Once either field is filled, both are required. For
			// example, an email with an empty password shows the password error and saves nothing.
			if (!string.IsNullOrEmpty(this.txtEmail.Text) || !string.IsNullOrEmpty(this.txtPassword.Text))
			{
				if (string.IsNullOrEmpty(this.txtEmail.Text))
				{
					UIManager.ShowErrorMessage(MsgResources.TheUserNameIsRequired, null, null);
					return;
				}
				if (string.IsNullOrEmpty(this.txtPassword.Text))
				{
					UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired, null, null);
					return;
				}
			}
			DataSourceManager.UserSettings.BitwardenUsername = this.txtEmail.Text;
			DataSourceManager.UserSettings.BitwardenPassword = this.txtPassword.Text;
			DataSourceManager.SaveUserSettings();
			this.Respond(ResponseType.Ok);
			this.Hide();
		}
	}
}
